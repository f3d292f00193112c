/*
 * Code-behind for the license dialog view, registered with LicenseDialogViewModel; it only loads
 * its XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     LicenseDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenseDialog : UserControl
    {
        public LicenseDialog()
        {
            InitializeComponent();
        }
    }
}
