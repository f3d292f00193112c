/*
 * Code-behind whose constructor only loads this user control's XAML markup.
 */
using System.Windows.Controls;

namespace WebCamDriver.Assets
{
    public partial class Online_Skip : UserControl
    {
        public Online_Skip()
        {
            InitializeComponent();
        }
    }
}
