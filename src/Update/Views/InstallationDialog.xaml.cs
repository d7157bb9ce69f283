/*
 * Code-behind that builds the installation dialog around a supplied view model, which its XAML
 * bindings read through DataContext.
 */
using System.Windows.Controls;
using Update.ViewModels;

namespace Update.Views
{
    /// <summary>
    /// Interaction logic for InstallationDialog.xaml
    /// </summary>
    internal partial class InstallationDialog : UserControl
    {
        public InstallationDialog(InstallationDialogViewModel viewModel)
        {
            DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
