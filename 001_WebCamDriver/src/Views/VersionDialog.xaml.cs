/*
 * Code-behind for the version dialog view, paired with VersionDialogViewModel; it only loads its
 * XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : UserControl
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
