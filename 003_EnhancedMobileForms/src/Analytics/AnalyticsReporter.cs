/*
 * Collects key/value context under a lock and attaches it to whichever report comes next. Each
 * report calls TakeContext, which swaps out the whole dictionary: the report gets the collected
 * pairs, and later WithContext calls fill a fresh empty one.
 */
using System;
using System.Collections.Generic;
using AppCenterAnalytics = Microsoft.AppCenter.Analytics.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Enhanced.Mobile.Forms.Analytics
{
    /// <summary>
    /// Reports to App Center: events and navigations to Analytics, errors to Crashes. Context given
    /// with WithContext goes with the next report as its properties and is then dropped.
    /// </summary>
    public class AnalyticsReporter : IAnalyticsReporter
    {
        private readonly object _gate = new object();
        /// <summary>
        /// Not readonly because TakeContext replaces it. It is read and written only while holding
        /// _gate.
        /// </summary>
        private Dictionary<string, string> _context = new Dictionary<string, string>();

        public IAnalyticsReporter WithContext(string key, string value)
        {
            lock (_gate)
            {
                // The indexer overwrites a repeated key instead of throwing, so the last value
                // given for a key wins.
                _context[key] = value;
            }

            // Returning this allows chaining:
            // WithContext("a","1").WithContext("b","2").ReportEvent("x") sends both pairs with
            // "x".
            return this;
        }

        public void ReportNavigation(Type viewModelType)
        {
            var properties = TakeContext();
            // This is set after taking the context, so it overrides any "ViewModel" key supplied
            // through WithContext.
            properties["ViewModel"] = viewModelType.Name;
            AppCenterAnalytics.TrackEvent("Navigation", properties);
        }

        public void ReportEvent(string eventName)
        {
            AppCenterAnalytics.TrackEvent(eventName, TakeContext());
        }

        public void ReportCrash(Exception exception)
        {
            Crashes.TrackError(exception, TakeContext());
        }

        public void ReportCrash(string errorMessage)
        {
            Crashes.TrackError(new Exception(errorMessage), TakeContext());
        }

        private Dictionary<string, string> TakeContext()
        {
            lock (_gate)
            {
                // Handing over the old dictionary instead of copying it means the caller owns it
                // outright and may add to it outside the lock.
                var context = _context;
                _context = new Dictionary<string, string>();
                return context;
            }
        }
    }
}
