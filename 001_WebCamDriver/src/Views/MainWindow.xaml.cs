/*
 * Code-behind for the main window. It forwards loading, closing and stream selection to view-model
 * commands and holds no logic of its own.
 */
#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WebCamDriver.ViewModels;

#endregion

namespace WebCamDriver.Views
{
    /// <summary>
    ///     MainWindow.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing runs if the DataContext is not a MainWindowViewModel.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as MainWindowViewModel)?.OnLoaded.Execute();
        }

        /// <summary>
        /// The event args are passed on, so the command is able to cancel the close by setting
        /// Cancel.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            (DataContext as MainWindowViewModel)?.OnClosing.Execute(e);
        }

        /// <summary>
        /// Hands the chosen stream to the camera's command; choosing the current one does nothing.
        /// </summary>
        private void StreamSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only when the combo box's own DataContext is an ObservableCamera and the
            // selected value is an int; otherwise the change is ignored.
            if (sender is ComboBox comboBox && comboBox.DataContext is ObservableCamera camera && comboBox.SelectedValue is int stream)
            {
                camera.OnComboBoxChanged.Execute(stream);
            }
        }
    }
}
