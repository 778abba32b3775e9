using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;

namespace Enhanced.Mobile.Android.Infrastructure
{
    public static class HelperMethods
    {
        private const string ChildIdsKey = "childIds";
        private const string ObservationIdKey = "observationId";
        private const string DailyJournalIdKey = "dailyJournalId";
        private const string RollIdKey = "rollId";
        private const string CasualBookingYearKey = "casualBookingYear";
        private const string CasualBookingMonthKey = "casualBookingMonth";
        private const string CasualBookingDayKey = "casualBookingDay";

        /// <summary>
        /// Reads a push notification's data as it arrives in a launch intent: each value is text (or a
        /// number) under its own key, and "childIds" is a comma-separated list such as "4,7" (brackets,
        /// as in "[4,7]", are allowed). A missing key leaves its value null (no child ids: an empty
        /// list). False when there are no extras at all or a value present is not a whole number.
        /// </summary>
        public static bool ParseRemoteNotificationExtras(
            Bundle extras,
            out IEnumerable<int> childIds,
            out int? observationId,
            out int? dailyJournalId,
            out int? rollId,
            out int? casualBookingYear,
            out int? casualBookingMonth,
            out int? casualBookingDay)
        {
            childIds = Array.Empty<int>();
            observationId = null;
            dailyJournalId = null;
            rollId = null;
            casualBookingYear = null;
            casualBookingMonth = null;
            casualBookingDay = null;

            if (extras == null)
            {
                return false;
            }

            return TryGetIntList(extras, ChildIdsKey, out childIds)
                   && TryGetInt(extras, ObservationIdKey, out observationId)
                   && TryGetInt(extras, DailyJournalIdKey, out dailyJournalId)
                   && TryGetInt(extras, RollIdKey, out rollId)
                   && TryGetInt(extras, CasualBookingYearKey, out casualBookingYear)
                   && TryGetInt(extras, CasualBookingMonthKey, out casualBookingMonth)
                   && TryGetInt(extras, CasualBookingDayKey, out casualBookingDay);
        }

        private static bool TryGetInt(Bundle extras, string key, out int? value)
        {
            value = null;
            var text = extras.Get(key)?.ToString();
            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }

            if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
            {
                return false;
            }

            value = number;
            return true;
        }

        private static bool TryGetIntList(Bundle extras, string key, out IEnumerable<int> values)
        {
            var list = new List<int>();
            values = list;
            var text = extras.Get(key)?.ToString().Trim('[', ']', ' ');
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            foreach (var part in text.Split(','))
            {
                if (!int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
                {
                    return false;
                }

                list.Add(number);
            }

            return true;
        }
    }
}
