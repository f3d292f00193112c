// Stand-in for Prism's commands (see Mvvm.cs). No WPF type is used here, so tests can run them.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Here the handlers run on the calling thread, whereas Prism's DelegateCommandBase posts
        /// the event to the SynchronizationContext it captured when the command was made.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool System.Windows.Input.ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);

        void System.Windows.Input.ICommand.Execute(object parameter) => ExecuteCore(parameter);

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract void ExecuteCore(object parameter);

        /// <summary>
        /// Raises CanExecuteChanged whenever the object that owns the named property reports a
        /// change of it, e.g. () => SelectedCamera on a view model.
        /// </summary>
        protected void ObservesPropertyCore<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            // This stub observes only a single property read directly from a captured object and
            // silently ignores any other expression, while Prism follows chains such as () => A.B
            // and throws when a property is observed twice.
            if (propertyExpression.Body is MemberExpression member
                && member.Expression is ConstantExpression owner
                && owner.Value is INotifyPropertyChanged source)
            {
                source.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == member.Member.Name)
                    {
                        RaiseCanExecuteChanged();
                    }
                };
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute) : this(execute, () => true)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public void Execute() => _execute();

        public bool CanExecute() => _canExecute();

        public DelegateCommand ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ObservesPropertyCore(propertyExpression);
            return this;
        }

        protected override bool CanExecuteCore(object parameter) => CanExecute();

        protected override void ExecuteCore(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, _ => true)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public void Execute(T parameter) => _execute(parameter);

        public bool CanExecute(T parameter) => _canExecute(parameter);

        public DelegateCommand<T> ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ObservesPropertyCore(propertyExpression);
            return this;
        }

        protected override bool CanExecuteCore(object parameter) => CanExecute(parameter is T value ? value : default);

        protected override void ExecuteCore(object parameter) => Execute(parameter is T value ? value : default);
    }
}
