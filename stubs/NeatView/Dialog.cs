// Stand-in for the NeatView control library's dialog window (the library is not served here):
// hosts a dialog view model's view, titled by its Title, with the Icon resource as its icon.
using System.Windows;
using System.Windows.Data;
using NeatView.ViewModels;

namespace NeatView.Views
{
    public class Dialog : Window
    {
        public Dialog(DialogViewModel viewModel)
        {
            DataContext = viewModel;
            SetBinding(TitleProperty, new Binding(nameof(DialogViewModel.Title)));
            SetResourceReference(IconProperty, "Icon");
            Width = 560;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.CanMinimize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = viewModel.View;
        }
    }
}
