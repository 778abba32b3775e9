using System;
using System.Collections.Generic;
using Enhanced.Mobile.Contracts;
using JetBrains.Annotations;
using NodaTime;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// Services are in Australia, so the state in a service's address names its time zone. A
    /// missing or unknown state gives the device's own zone.
    /// </summary>
    [UsedImplicitly]
    internal sealed class DateTimeZoneService : IDateTimeZoneService
    {
        private static readonly IDictionary<string, string> StateZoneIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"ACT", "Australia/Sydney"},
            {"NSW", "Australia/Sydney"},
            {"NT", "Australia/Darwin"},
            {"QLD", "Australia/Brisbane"},
            {"SA", "Australia/Adelaide"},
            {"TAS", "Australia/Hobart"},
            {"VIC", "Australia/Melbourne"},
            {"WA", "Australia/Perth"},
        };

        public DateTimeZone GuessServiceDateTimeZone(string state)
        {
            if (state != null && StateZoneIds.TryGetValue(state.Trim(), out var zoneId))
            {
                return DateTimeZoneProviders.Tzdb[zoneId];
            }

            return DateTimeZoneProviders.Tzdb.GetSystemDefault();
        }
    }
}
