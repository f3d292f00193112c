using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Reflection;
using WebCamDriver.Properties;

namespace WebCamDriver.ViewModels
{
    public class VersionDialogViewModel : BindableBase, IDialogAware
    {
        private DelegateCommand _onOKClicked;
        private string _applicationVersion;
        private string _copyright;

        public VersionDialogViewModel()
        {
            // If the assembly has no version, the null-conditional yields null and only the label
            // is shown.
            ApplicationVersion = Resources.version + Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            Copyright = Resources.copyright + " 2022";
        }
        public string Title => Resources.aboutApplication;
        public string ApplicationVersion
        {
            set => SetProperty(ref _applicationVersion, value);
            get => _applicationVersion;
        }

        public string Copyright
        {
            set => SetProperty(ref _copyright, value);
            get => _copyright;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public DelegateCommand OnOKClicked => _onOKClicked ?? (_onOKClicked = new DelegateCommand(() =>
        {
            CloseDialog();
        }));
        public bool CanCloseDialog()
        {
            return true;
        }
        public void OnDialogClosed()
        {

        }
        public void OnDialogOpened(IDialogParameters parameters)
        {

        }
        public event Action<IDialogResult> RequestClose;
        private void CloseDialog(bool isOK = true)
        {
            // With no subscriber RequestClose is null and nothing is raised; the OK command calls
            // this with the default argument, so the result is OK.
            RequestClose?.Invoke(new DialogResult(isOK ? ButtonResult.OK : ButtonResult.None));
        }
    }
}
