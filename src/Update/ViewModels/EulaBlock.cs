/*
 * Holds one piece of EULA text and the kind of block it is.
 */
namespace Update.ViewModels
{
    internal sealed class EulaBlock
    {
        public EulaBlockKind Kind { get; set; }
        public string Text { get; set; }
    }
}
