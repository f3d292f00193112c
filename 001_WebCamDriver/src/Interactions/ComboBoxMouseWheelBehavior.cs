/*
 * Lets the mouse wheel pass over a closed ComboBox instead of changing its selection. Setting the
 * attached IsMouseWheelDisabled property to true hooks a static PreviewMouseWheel handler. While
 * the drop-down is closed, that handler swallows the wheel event and raises a fresh MouseWheel
 * event on the combo box's parent, so enclosing elements still react. With the drop-down open, the
 * event is left alone and the list scrolls as usual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace WebCamDriver.Interactions
{
    [Microsoft.Xaml.Behaviors.TypeConstraintAttribute(typeof(ComboBox))]
    public class ComboBoxMouseWheelBehavior : Behavior<ComboBox>
    {
        public static readonly DependencyProperty IsMouseWheelDisabledDependencyProperty =
            DependencyProperty.RegisterAttached(
                "IsMouseWheelDisabled",
                typeof(bool),
                typeof(ComboBoxMouseWheelBehavior),
                new PropertyMetadata(false, IsMouseWheelDisabledPropertyChanged));

        [System.Windows.AttachedPropertyBrowsableForTypeAttribute(typeof(ComboBox))]
        public static bool GetIsMouseWheelDisabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseWheelDisabledDependencyProperty);
        }

        [System.Windows.AttachedPropertyBrowsableForTypeAttribute(typeof(ComboBox))]
        public static void SetIsMouseWheelDisabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseWheelDisabledDependencyProperty, value);
        }

        private static void IsMouseWheelDisabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is ComboBox cb))
                return;

            // Removing first keeps at most one subscription when the property is set to true
            // repeatedly; setting it to false leaves the box unsubscribed.
            cb.PreviewMouseWheel -= new MouseWheelEventHandler(ComboBoxPreviewMouseWheel);
            if ((bool)e.NewValue)
            {
                cb.PreviewMouseWheel += new MouseWheelEventHandler(ComboBoxPreviewMouseWheel);
            }
        }

        private static void ComboBoxPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is ComboBox cb))
                return;

            if (!cb.IsDropDownOpen)
            {
                e.Handled = true;
                // A new event is raised because the original is now marked handled, and handled
                // events do not reach ordinary handlers further up.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = UIElement.MouseWheelEvent,
                    Source = sender
                };
                var parent = (FrameworkElement)cb.Parent;
                parent.RaiseEvent(eventArg);
            }
        }
    }
}
