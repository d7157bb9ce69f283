// Stand-in for the NeatView control library's dialog view models (the library is not served
// here): a view model that builds its view and is hosted by NeatView.Views.Dialog.
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;

namespace NeatView.ViewModels
{
    /// <summary>What the hosting Dialog window needs of any dialog view model.</summary>
    public abstract class DialogViewModel : ViewModelBase
    {
        public abstract string Title { get; }

        internal abstract FrameworkElement View { get; }
    }

    public abstract class DialogViewModel<TView> : DialogViewModel where TView : FrameworkElement
    {
        TView _dialog;

        /// <summary>The view, built on first use by TView's constructor that takes this view model.</summary>
        public TView Dialog
        {
            get
            {
                if (_dialog == null)
                {
                    _dialog = (TView)Activator.CreateInstance(typeof(TView),
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, new object[] { this }, null);
                    _dialog.Loaded += OnViewLoaded;
                }
                return _dialog;
            }
        }

        internal override FrameworkElement View => Dialog;

        async void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            _dialog.Loaded -= OnViewLoaded;
            await OnLoaded();
        }

        protected virtual Task OnLoaded()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the window that hosts the view. The plain stand-in closes it whatever the result.
        /// </summary>
        protected void CloseDialog(bool result)
        {
            Window.GetWindow(Dialog)?.Close();
        }
    }
}
