/*
 * Code-behind for a XAML user control; its constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace WebCamDriver.Assets
{
    /// <summary>
    /// SortArrowAscendSvg.xaml の相互作用ロジック
    /// </summary>
    public partial class SortArrowAscendSvg : UserControl
    {
        public SortArrowAscendSvg()
        {
            InitializeComponent();
        }
    }
}
