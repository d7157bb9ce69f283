// Stand-in for the NeatView control library's helpers (the library is not served here): the
// sub-dialogs, UI-thread and visual-tree helpers, the skin and the commands that Update.exe calls.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace NeatView.Misc
{
    /// <summary>What SubDialogOverlay.ShowDialog shows.</summary>
    public class SubDialog
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public MessageBoxImage Image { get; set; }
    }

    public static class DialogsUtil
    {
        public static SubDialog Error(string message, string className, string methodName)
        {
            Trace.WriteLine(className + "." + methodName + ": " + message, "ERROR");
            return new SubDialog { Title = "Error", Message = message, Image = MessageBoxImage.Error };
        }

        public static SubDialog Information(string message)
        {
            return new SubDialog { Title = "Information", Message = message, Image = MessageBoxImage.Information };
        }
    }

    public static class GuiUtils
    {
        /// <summary>Runs the action on the UI thread; with noWait it does not wait for it.</summary>
        public static void Invoke(Action action, bool noWait)
        {
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            if (noWait)
                dispatcher.BeginInvoke(action);
            else
                dispatcher.Invoke(action);
        }

        /// <summary>The nearest ancestor of type T in the visual tree, or null.</summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            for (var parent = VisualTreeHelper.GetParent(child); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T found)
                    return found;
            }
            return null;
        }
    }

    public class AppSkin
    {
        public static AppSkin Current { get; } = new AppSkin();

        /// <summary>The stand-in has no skin switcher: it starts, and stays, light.</summary>
        public bool IsDark { get; }
    }

    public class DelegateCommand : ICommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter) => _execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute((T)parameter);
    }
}
