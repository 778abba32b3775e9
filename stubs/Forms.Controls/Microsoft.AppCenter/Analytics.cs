// Stand-in for App Center's Analytics service: the app names it as a service to start, and
// TrackEvent writes the event and its properties to the log (System.Diagnostics.Trace) instead of
// sending them.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var details = properties == null || properties.Count == 0
                ? string.Empty
                : " (" + string.Join(", ", properties.Select(p => p.Key + " = " + p.Value)) + ")";
            Trace.WriteLine($"Event: {name}{details}", "Analytics");
        }
    }
}
