// Stand-in for Prism's dialog types (see Mvvm.cs). Everything here but DialogService is free of WPF
// types, so tests can run the dialog view models.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Prism.Ioc;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Prism's ButtonResult also has Abort, Retry and Ignore, which this stub lacks.
    /// </summary>
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    public interface IDialogParameters
    {
        void Add(string key, object value);

        T GetValue<T>(string key);
    }

    /// <summary>Named values handed to a dialog and back; a missing name gives the default.</summary>
    public class DialogParameters : IDialogParameters, IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _entries = new Dictionary<string, object>();

        public void Add(string key, object value) => _entries[key] = value;

        public T GetValue<T>(string key)
            => _entries.TryGetValue(key, out var value) && value is T typed ? typed : default;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }

        ButtonResult Result { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult(ButtonResult result)
        {
            Result = result;
        }

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public IDialogParameters Parameters { get; } = new DialogParameters();

        public ButtonResult Result { get; }
    }

    public interface IDialogAware
    {
        string Title { get; }

        event Action<IDialogResult> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>
    /// Shows the view registered under a name in a modal window, with its view model as the
    /// DataContext.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerProvider _containerProvider;

        public DialogService(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var (viewType, viewModelType) = DialogRegistry.Find(name);
            var view = (FrameworkElement)_containerProvider.Resolve(viewType);
            var viewModel = (IDialogAware)_containerProvider.Resolve(viewModelType);
            view.DataContext = viewModel;

            // Prism resolves the window as IDialogWindow from the container, so a registered
            // window type is used; this stub always builds a plain Window.
            var window = new Window
            {
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                DataContext = viewModel,
            };
            window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)));
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            IDialogResult result = null;
            Action<IDialogResult> requestClose = r =>
            {
                result = r;
                window.Dispatcher.Invoke(window.Close);
            };
            CancelEventHandler closing = (s, e) => e.Cancel = !viewModel.CanCloseDialog();
            viewModel.RequestClose += requestClose;
            window.Closing += closing;
            window.Closed += (s, e) =>
            {
                viewModel.RequestClose -= requestClose;
                window.Closing -= closing;
                viewModel.OnDialogClosed();
                callback?.Invoke(new DialogResult(result?.Result ?? ButtonResult.None,
                                                  result?.Parameters ?? new DialogParameters()));
            };

            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            window.ShowDialog();
        }
    }

    /// <summary>Names registered with RegisterDialog, each with its view and view model types.</summary>
    internal static class DialogRegistry
    {
        /// <summary>
        /// These registrations live in one static table that every container shares, whereas Prism
        /// registers dialogs in the container itself.
        /// </summary>
        private static readonly Dictionary<string, (Type View, Type ViewModel)> Entries
            = new Dictionary<string, (Type View, Type ViewModel)>();

        public static void Add(string name, Type view, Type viewModel) => Entries[name] = (view, viewModel);

        public static (Type View, Type ViewModel) Find(string name)
            => Entries.TryGetValue(name, out var entry)
                ? entry
                : throw new InvalidOperationException($"No dialog is registered under the name {name}.");
    }
}
