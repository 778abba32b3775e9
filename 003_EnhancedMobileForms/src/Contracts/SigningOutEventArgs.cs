using System;

namespace Enhanced.Mobile.Forms.Contracts
{
    /// <summary>
    /// Raised when the user starts signing out, before the session ends.
    /// </summary>
    public class SigningOutEventArgs : EventArgs
    {
    }
}
