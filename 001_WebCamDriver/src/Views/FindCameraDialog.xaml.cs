/*
 * Code-behind for the camera search dialog view, which only loads its XAML; its result's
 * "SelectedItem" supplies the camera address.
 */
#region

using System.Windows.Controls;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     FindCameraDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class FindCameraDialog : UserControl
    {
        public FindCameraDialog()
        {
            InitializeComponent();
        }
    }
}
