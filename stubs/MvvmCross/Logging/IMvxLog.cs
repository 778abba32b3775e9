// Stand-in for MvvmCross's logging interfaces (written from this app's calls).
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        void Debug(string message);

        void Error(Exception exception, string message);

        void ErrorException(string message, Exception exception);
    }

    public interface IMvxLogProvider
    {
        /// <summary>
        /// A log named after <typeparamref name="T"/>.
        /// </summary>
        IMvxLog GetLogFor<T>();

        IMvxLog GetLogFor(string name);
    }
}
