/*
 * An exception for an app version that is no longer supported, offering the usual three
 * constructor forms that pass their arguments to the base class.
 */
using System;

namespace Enhanced.Mobile.Exceptions
{
    public class MinimumAppVersionException : Exception
    {
        /// <summary>
        /// With no arguments, the message is a fixed prompt telling the user to update the app.
        /// </summary>
        public MinimumAppVersionException()
            : base("This version of the app is no longer supported. Please update the app to continue.")
        {
        }

        public MinimumAppVersionException(string message)
            : base(message)
        {
        }

        public MinimumAppVersionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
