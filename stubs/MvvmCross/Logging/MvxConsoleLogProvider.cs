// Stand-in for MvvmCross's console log provider (written from this app's calls): each entry is
// one line on standard output (errors on standard error) with its level and log name.
using System;

namespace MvvmCross.Logging
{
    public class MvxConsoleLogProvider : IMvxLogProvider
    {
        public IMvxLog GetLogFor<T>()
        {
            return GetLogFor(typeof(T).Name);
        }

        public IMvxLog GetLogFor(string name)
        {
            return new MvxConsoleLog(name);
        }

        private sealed class MvxConsoleLog : IMvxLog
        {
            private readonly string _name;

            public MvxConsoleLog(string name)
            {
                _name = name;
            }

            public void Debug(string message)
            {
                Console.Out.WriteLine($"[Debug] {_name}: {message}");
            }

            public void Error(Exception exception, string message)
            {
                Console.Error.WriteLine($"[Error] {_name}: {message}{Environment.NewLine}{exception}");
            }

            public void ErrorException(string message, Exception exception)
            {
                Error(exception, message);
            }
        }
    }

    /// <summary>
    /// Where the stand-in itself reports failures nobody awaits: the IMvxLog in IoC, else the
    /// console.
    /// </summary>
    internal static class MvxLog
    {
        public static void Error(Exception exception, string message)
        {
            var log = Mvx.IoCProvider.TryResolve<IMvxLog>(out var registered)
                ? registered
                : new MvxConsoleLogProvider().GetLogFor("MvvmCross");
            log.Error(exception, message);
        }
    }
}
