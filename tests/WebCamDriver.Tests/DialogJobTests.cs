/*
 * Checks the About and licence dialog view models. Executing each OK command must raise
 * RequestClose with ButtonResult.OK. The version text must begin with the localized version label
 * and end in four dot-separated numbers, and each title must come from the resources.
 */
using Prism.Services.Dialogs;
using WebCamDriver.Properties;
using WebCamDriver.ViewModels;
using Xunit;

namespace WebCamDriver.Tests
{
    public class DialogJobTests
    {
        [Fact]
        public void AboutAndLicenceDialogsShowTheirTextAndCloseWithOk()
        {
            var version = new VersionDialogViewModel();
            var license = new LicenseDialogViewModel();
            // These stay null if RequestClose is never raised, and the last assertion then fails
            // with a null reference.
            IDialogResult versionResult = null, licenseResult = null;
            version.RequestClose += r => versionResult = r;
            license.RequestClose += r => licenseResult = r;

            version.OnOKClicked.Execute();
            license.OnOKClicked.Execute();

            Assert.StartsWith(Resources.version, version.ApplicationVersion);
            Assert.Matches(@"\d+\.\d+\.\d+\.\d+$", version.ApplicationVersion);
            Assert.Equal((Resources.aboutApplication, Resources.applicationName), (version.Title, license.Title));
            Assert.Equal((ButtonResult.OK, ButtonResult.OK), (versionResult.Result, licenseResult.Result));
        }
    }
}
