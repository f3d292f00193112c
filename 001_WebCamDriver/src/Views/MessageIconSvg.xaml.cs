/*
 * Code-behind for the MessageIconSvg user control; it only loads its XAML and adds no behaviour.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     MessageIconSvg.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageIconSvg : UserControl
    {
        public MessageIconSvg()
        {
            InitializeComponent();
        }
    }
}
