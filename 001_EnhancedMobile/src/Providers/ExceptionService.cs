/*
 * Reports exceptions as handled errors to App Center Crashes. The synchronous overload also sends
 * extra properties and a text attachment named log.txt.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using Microsoft.AppCenter.Crashes;

namespace Enhanced.Mobile.Providers
{
    public sealed class ExceptionService : IExceptionService
    {
        public Task HandleExceptionAsync(Exception exception)
        {
            Crashes.TrackError(exception);
            // Tracking is fire-and-forget, so an already completed task is returned.
            return Task.FromResult<object>(null);
        }

        public void HandleException(Exception exception, string attachmentText, Dictionary<string, string> properties = null)
        {
            Crashes.TrackError(exception, properties, ErrorAttachmentLog.AttachmentWithText(attachmentText, "log.txt"));
        }
    }
}
