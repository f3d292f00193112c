/*
 * Code-behind for a XAML user control; its constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace WebCamDriver.Assets
{
    /// <summary>
    /// ApplicationIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ApplicationIcon : UserControl
    {
        public ApplicationIcon()
        {
            InitializeComponent();
        }
    }
}
