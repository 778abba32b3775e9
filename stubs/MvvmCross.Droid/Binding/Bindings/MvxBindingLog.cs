// Stand-in for MvvmCross's binding trace (written from this app's bindings): a binding that fails while it
// runs is written to the log (IMvxLog in IoC, else standard error) and does not stop the app.
using System;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings
{
    internal static class MvxBindingLog
    {
        public static void Error(Exception exception, string what)
        {
            if (exception is System.Reflection.TargetInvocationException invocation && invocation.InnerException != null)
            {
                exception = invocation.InnerException;
            }

            var message = $"Binding problem {what}";
            if (Mvx.IoCProvider.TryResolve<IMvxLog>(out var log))
            {
                log.Error(exception, message);
            }
            else
            {
                Console.Error.WriteLine($"[Error] MvxBind: {message}{Environment.NewLine}{exception}");
            }
        }
    }
}
