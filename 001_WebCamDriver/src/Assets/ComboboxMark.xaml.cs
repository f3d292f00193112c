/*
 * Code-behind for a XAML user control; its constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace WebCamDriver.Assets
{
    /// <summary>
    /// ComboboxMark.xaml の相互作用ロジック
    /// </summary>
    public partial class ComboboxMark : UserControl
    {
        public ComboboxMark()
        {
            InitializeComponent();
        }
    }
}
