/*
 * Code-behind for the camera add/edit dialog view; it only loads its XAML, while
 * CameraLoginViewModel holds the logic.
 */
#region

using System.Windows.Controls;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     CameraLogin.xaml の相互作用ロジック
    /// </summary>
    public partial class CameraLogin : UserControl
    {
        public CameraLogin()
        {
            InitializeComponent();
        }
    }
}
