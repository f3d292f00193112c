/*
 * Keeps a PasswordBox and a bindable Password property in step in both directions, because
 * PasswordBox.Password itself cannot be data-bound. Typing updates the property through
 * PasswordChanged, and a new property value is pushed back into the box.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace WebCamDriver.Interactions
{
    public class PasswordBindingBehavior : Behavior<PasswordBox>
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(
                nameof(Password),
                typeof(string),
                typeof(PasswordBindingBehavior),
                new PropertyMetadata(string.Empty, PasswordPropertyChanged));

        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PasswordChanged += OnPasswordChanged;
        }

        private static void PasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var associatedPasswordBox = (d as PasswordBindingBehavior).AssociatedObject;
            // The box is written only while it is unfocused, so the echo of the user's own typing
            // does not reset its text under them; a null value becomes an empty string.
            if (!associatedPasswordBox.IsFocused)
            {
                associatedPasswordBox.Password = e.NewValue?.ToString() ?? string.Empty;
            }
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            Password = ((PasswordBox)sender).Password;
        }
    }
}
