using System;
using System.Windows.Input;

namespace DravoVel.Framework.Command
{
    /// <summary>
    /// 定义一个可执行的命令，并调用方法传递相应的操作逻辑；
    /// 继承Command接口，并实现他的几个函数
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Action类型的 委托函数，不能写 return 语句
        /// public delegate void Action();
        /// Func类型的委托函数需要写 return 语句
        /// public delegate TResult Func<out TResult>();
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action execute) : this(execute, null)
        {

        }
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // A null action is rejected up front so Execute never has to check it.
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwards to CommandManager, so WPF re-queries CanExecute on its own triggers rather
            // than on an event raised here.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command can always run.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }


    /// <summary>
    /// 定义一个泛型 的可执行的命令，并调用方法传递相应的操作逻辑；
    /// 继承Command接口，并实现他的几个函数
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute = null;
        private readonly Func<T, bool> _canExecute = null;

        /// <summary>
        /// Action类型的 委托函数，不能写 return 语句
        /// public delegate void Action();
        /// Func类型的委托函数需要写 return 语句
        /// public delegate TResult Func<out TResult>();
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<T> execute) : this(execute, p => true)
        { }
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The parameter is cast directly; a null parameter throws when T is a value type, and
            // a mismatched type throws an invalid cast.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
