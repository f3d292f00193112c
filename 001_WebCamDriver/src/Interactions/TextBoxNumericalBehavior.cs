/*
 * Restricts a TextBox to digit entry from the keyboard. Setting the attached IsNumeric property to
 * true hooks a static PreviewKeyDown handler. That handler marks every key outside an allowed set
 * as handled, which stops the key before the text box acts on it. Setting the property to false
 * unhooks the handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace WebCamDriver.Interactions
{
    public class TextBoxNumericalBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty IsNumericDependencyProperty =
            DependencyProperty.RegisterAttached(
                "IsNumeric",
                typeof(bool),
                typeof(TextBoxNumericalBehavior),
                new UIPropertyMetadata(false, IsNumericPropertyChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetIsNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericDependencyProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetIsNumeric(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericDependencyProperty, value);
        }

        private static void IsNumericPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            // Removing first keeps at most one subscription when IsNumeric is set to true more
            // than once.
            tb.PreviewKeyDown -= new KeyEventHandler(OnKeyDown);
            if ((bool)e.NewValue)
            {
                tb.PreviewKeyDown += new KeyEventHandler(OnKeyDown);
            }
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                // For example, Key.D5 or Key.NumPad5 gives Handled false and the digit is typed,
                // while Key.A, Key.Up or Key.Enter gives Handled true and the key is dropped.
                e.Handled = !IsNumericInputKey(e.Key);
            }
        }

        // 0 ... 9 Key.D0 -> Key.D9
        // NumPad 0 .... 9  Key.NumPad0 -> Key.NumPad9
        // Delete Key.Delete
        // Back Key.Back
        // Tab Key.Tab
        // Right Key.Right
        // Left Key.Left
        // Home Key.Home
        // End Key.End
        // Escape Key.Escape
        // Alt combinations Key.System
        private static bool IsNumericInputKey(Key key)
        {
            // The range checks rely on D0 to D9 and NumPad0 to NumPad9 being consecutive values in
            // the Key enum.
            return (key >= Key.D0 && key <= Key.D9)
                || (key >= Key.NumPad0 && key <= Key.NumPad9)
                || key == Key.Delete
                || key == Key.Back
                || key == Key.Tab
                || key == Key.Right
                || key == Key.Left
                || key == Key.Home
                || key == Key.End
                || key == Key.Escape
                || key == Key.System;
        }
    }
}
