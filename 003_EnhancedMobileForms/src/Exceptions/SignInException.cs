using System;

namespace Enhanced.Mobile.Forms.Exceptions
{
    /// <summary>
    /// Reported when the identity server sends the sign-in page to its error callback.
    /// </summary>
    public class SignInException : Exception
    {
        public SignInException(string message)
            : base(message)
        {
        }
    }
}
