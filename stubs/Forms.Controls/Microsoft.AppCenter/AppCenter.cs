// Stand-in for App Center's AppCenter: Start notes the app secret's use and the services started,
// in the log (System.Diagnostics.Trace); nothing is sent anywhere.
using System;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Trace.WriteLine($"Started with {string.Join(", ", services.Select(s => s.Name))}", "AppCenter");
        }
    }
}
