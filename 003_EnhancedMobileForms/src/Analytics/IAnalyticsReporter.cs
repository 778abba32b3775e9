/*
 * Declares the analytics contract for reporting navigation by view-model type, named events, and
 * crashes given as an exception or a message.
 */
using System;

namespace Enhanced.Mobile.Forms.Analytics
{
    public interface IAnalyticsReporter
    {
        /// <summary>
        /// Returns an IAnalyticsReporter, so context pairs can be chained before a report call.
        /// </summary>
        IAnalyticsReporter WithContext(string key, string value);

        void ReportNavigation(Type viewModelType);
        void ReportEvent(string eventName);
        void ReportCrash(Exception exception);
        void ReportCrash(string errorMessage);
    }
}
