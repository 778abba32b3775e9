using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Exceptions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Resources;
using MvvmCross;

namespace Enhanced.Mobile.Infrastructure
{
    /// <summary>
    /// Runs an asynchronous action and refuses to run again until it has finished. A canExecute
    /// such as () => CanRefresh names a view model property that the command keeps true while it
    /// is free and false while it runs, so the view can show progress. A failure is reported to
    /// the exception service and shown to the user in the app's own words; a cancellation is not.
    /// </summary>
    public class AsyncDelegateCommand<T> : ICommand
    {
        private readonly Func<T, CancellationToken, Task> _execute;
        private readonly Func<bool> _getCanExecute;
        private readonly Action<bool> _setCanExecute;
        private bool _canExecute;

        public AsyncDelegateCommand(Func<T, CancellationToken, Task> execute, Expression<Func<bool>> canExecute = null)
        {
            _execute = execute;

            if (canExecute != null)
            {
                _getCanExecute = canExecute.Compile();

                if (canExecute.Body is MemberExpression memberExpression && memberExpression.Member is PropertyInfo propertyInfo && propertyInfo.GetSetMethod(true) != null)
                {
                    var target = memberExpression.Expression == null
                        ? null
                        : Expression.Lambda<Func<object>>(Expression.Convert(memberExpression.Expression, typeof(object))).Compile()();
                    _setCanExecute = value => propertyInfo.SetValue(target, value);
                }
            }

            SetCanExecute(true);
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _getCanExecute?.Invoke() ?? _canExecute;
        }

        public void SetCanExecute(bool canExecute)
        {
            _canExecute = canExecute;
            _setCanExecute?.Invoke(canExecute);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public async void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            SetCanExecute(false);
            try
            {
                await _execute(parameter == null ? default : (T)parameter, CancellationToken.None);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                await HandleExceptionAsync(exception);
            }
            finally
            {
                SetCanExecute(true);
            }
        }

        private static async Task HandleExceptionAsync(Exception exception)
        {
            await Mvx.IoCProvider.Resolve<IExceptionService>().HandleExceptionAsync(exception);

            // A request that never reached the server carries no status code; a forced update tells
            // the parent to update; any other failure gets the app's own words, not .NET's.
            var message = exception is HttpRequestException httpRequestException && httpRequestException.StatusCode == null
                ? AsyncDelegateCommandResources.InternetConnectionError
                : exception is MinimumAppVersionException
                    ? exception.Message
                    : AppResources.PaymentDetails_RetrieveErrorTryAgain;
            await Mvx.IoCProvider.Resolve<IUserInteraction>().AlertAsync(message, AsyncDelegateCommandResources.HandleExceptionAlertTitle);
        }
    }

    /// <summary>
    /// The parameterless form of AsyncDelegateCommand&lt;T&gt;.
    /// </summary>
    public class AsyncDelegateCommand : AsyncDelegateCommand<object>
    {
        public AsyncDelegateCommand(Func<CancellationToken, Task> execute, Expression<Func<bool>> canExecute = null)
            : base((_, cancellationToken) => execute(cancellationToken), canExecute)
        {
        }
    }
}
