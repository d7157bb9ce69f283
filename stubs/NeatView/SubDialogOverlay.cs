// Stand-in for the NeatView control library's sub-dialog overlay (the library is not served
// here): a message box owned by the dialog's window is the plain stand-in for the overlay.
using System.Threading.Tasks;
using System.Windows;
using NeatView.Misc;

namespace NeatView.Controls
{
    public class SubDialogOverlay : FrameworkElement
    {
        /// <summary>Shows the sub-dialog; the task completes when the user dismisses it.</summary>
        public Task ShowDialog(SubDialog dialog)
        {
            MessageBox.Show(Window.GetWindow(this), dialog.Message, dialog.Title, MessageBoxButton.OK, dialog.Image);
            return Task.CompletedTask;
        }
    }
}
