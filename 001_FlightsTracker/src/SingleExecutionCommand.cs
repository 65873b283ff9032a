/*
 * Wraps an async function as an ICommand that drops overlapping calls. Execute sets a flag, awaits
 * the function and then the delay, and clears the flag in finally, so a thrown exception still
 * frees the command. CanExecute always returns true and CanExecuteChanged is never raised, so a
 * bound control stays enabled and extra taps are dropped without any sign.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace FlightsTracker
{
    /// <summary>
    /// Runs its task once at a time: a tap that comes while the previous run, or the delay after
    /// it, is still going is dropped.
    /// </summary>
    public class SingleExecutionCommand : ICommand
    {
        private readonly Func<object, Task> _func;
        private readonly int _delayMillisec;
        private bool _isExecuting;

        private SingleExecutionCommand(Func<object, Task> func, int delayMillisec)
        {
            _func = func;
            _delayMillisec = delayMillisec;
        }

        public event EventHandler CanExecuteChanged;

        public static ICommand FromFunc(Func<Task> func, int delayMillisec = 0)
        {
            return new SingleExecutionCommand(o => func(), delayMillisec);
        }

        public static ICommand FromFunc(Func<object, Task> func, int delayMillisec = 0)
        {
            return new SingleExecutionCommand(func, delayMillisec);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            if (_isExecuting)
            {
                return;
            }
            _isExecuting = true;
            try
            {
                await _func(parameter);
                // With the default delay of 0 this finishes at once; a positive delay keeps the
                // command busy for that many milliseconds after the function ends.
                await Task.Delay(_delayMillisec);
            }
            finally
            {
                _isExecuting = false;
            }
        }
    }
}
