/*
 * Code-behind for the message dialog view, paired with MessageDialogViewModel; it only loads its
 * XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     MessageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageDialog : UserControl
    {
        public MessageDialog()
        {
            InitializeComponent();
        }
    }
}
