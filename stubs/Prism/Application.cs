// Stand-in for Prism.DryIoc.PrismApplication and Prism.Mvvm.ViewModelLocator (see Mvvm.cs). These
// are WPF classes: they are built here, and run only on Windows.
using System;
using System.Windows;
using System.Windows.Markup;
using Prism.Ioc;
using Prism.Services.Dialogs;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.DryIoc")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        /// <summary>
        /// Raises Startup first, then registers the types, then creates and shows the shell.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var extension = new DryIocContainerExtension();
            Container = extension;
            extension.RegisterSingleton<IDialogService, DialogService>();
            Prism.Mvvm.ViewModelLocator.ViewModelFactory = type => extension.Resolve(type);
            RegisterTypes(extension);

            var shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                shell.Show();
            }
        }
    }
}

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached(
                "AutoWireViewModel",
                typeof(bool?),
                typeof(ViewModelLocator),
                new PropertyMetadata(null, AutoWireViewModelChanged));

        /// <summary>Builds a view model from its type; set by the application at start.</summary>
        internal static Func<Type, object> ViewModelFactory { get; set; } = Activator.CreateInstance;

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

        /// <summary>
        /// Views.X gets ViewModels.XViewModel from the same assembly as its DataContext.
        /// </summary>
        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool wire) || !wire || !(d is FrameworkElement view))
            {
                return;
            }
            var viewType = view.GetType();
            var viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel";
            var viewModelType = viewType.Assembly.GetType(viewModelName);
            if (viewModelType != null)
            {
                view.DataContext = ViewModelFactory(viewModelType);
            }
        }
    }
}
