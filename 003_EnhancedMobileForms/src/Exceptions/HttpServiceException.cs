using System;
using System.Net;

namespace Enhanced.Mobile.Forms.Exceptions
{
    /// <summary>
    /// A response whose status the caller has to tell apart (for example Gone or Unauthorized),
    /// thrown with that status so it can be read.
    /// </summary>
    public class HttpServiceException : Exception
    {
        public HttpServiceException(HttpStatusCode httpStatusCode)
            : base($"The server answered {(int)httpStatusCode} ({httpStatusCode}).")
        {
            HttpStatusCode = httpStatusCode;
        }

        public HttpStatusCode HttpStatusCode { get; }
    }
}
