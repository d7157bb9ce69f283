namespace Update.ViewModels
{
    /// <summary>
    /// How one piece of EULA text is laid out.
    /// </summary>
    internal enum EulaBlockKind
    {
        Title,
        Meta,
        Heading,
        Bullet,
        Paragraph
    }
}
