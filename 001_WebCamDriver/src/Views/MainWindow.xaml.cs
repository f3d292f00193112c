#region

using System.Windows;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     MainWindow.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        /// <summary>
        /// Shell window resolved from the container in CreateShell.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
