/*
 * Turns a left-button release on a DataGrid cell into a command call that carries the cell's
 * column header text. The behavior subscribes to MouseLeftButtonUp on attach and unsubscribes on
 * detach. Each release is hit-tested at the pointer position, and the visual tree is walked upward
 * to the enclosing DataGridCell. Releases outside any cell pass through unhandled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using Prism.Commands;
using WebCamDriver.Models.States;

namespace WebCamDriver.Interactions
{
    [TypeConstraintAttribute(typeof(DataGrid))]
    public class DataGridMouseClickBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                nameof(Command),
                typeof(DelegateCommand<DataGridClickedInfomation>),
                typeof(DataGridMouseClickBehavior));

        public DelegateCommand<DataGridClickedInfomation> Command
        {
            get => (DelegateCommand<DataGridClickedInfomation>)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseEvent)
        {
            if (!(sender is DataGrid dataGrid))
            {
                return;
            }

            var controlToIgnore = mouseEvent.GetPosition(dataGrid);
            var cell = GetDataGridCell<DataGridCell>(dataGrid, controlToIgnore);
            // If no cell is under the pointer, for example over a column header or an empty area,
            // the event is left unhandled for other handlers.
            if (cell is null)
            {
                return;
            }

            var header = cell.Column.Header;
            // A cell whose column has no header is still marked handled but triggers no command.
            if (!(header is null))
            {
                var info = new DataGridClickedInfomation { ColumnHeaderText = header.ToString() };
                Command.Execute(info);
            }

            mouseEvent.Handled = true;
        }

        /// <summary>
        /// Returns default(T), which is null for DataGridCell, when the hit test finds nothing or
        /// when neither the hit element nor any of its ancestors is a T.
        /// </summary>
        private T GetDataGridCell<T>(DataGrid dataGrid, Point point)
        {
            T result = default;
            var hit = VisualTreeHelper.HitTest(dataGrid, point);
            if (!(hit is null))
            {
                DependencyObject dep = hit.VisualHit;
                while (!(dep is null))
                {
                    if (dep is T match)
                    {
                        result = match;
                        break;
                    }

                    dep = VisualTreeHelper.GetParent(dep);
                }
            }

            return result;
        }
    }
}
