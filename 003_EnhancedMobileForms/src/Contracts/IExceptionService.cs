/*
 * Declares async and sync exception handling. The sync form also takes attachment text and
 * optional properties that default to null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IExceptionService
    {
        Task HandleExceptionAsync(Exception exception);

        void HandleException(Exception exception, string attachmentText, Dictionary<string, string> properties = null);
    }
}
