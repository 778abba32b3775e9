using System;
using Simple.OData.Client;

namespace Enhanced.Mobile.Infrastructure.OData
{
    /// <summary>
    /// The app's API types carry an "Api" prefix that the service's names do not, so ApiChild
    /// (pluralised ApiChildren) goes to the Children set and ApiRoll to Rolls; other names, such as
    /// DailyJournals, are compared as they are. Case is ignored.
    /// </summary>
    public sealed class EnhancedNameMatchResolver : INameMatchResolver
    {
        private const string ApiPrefix = "Api";

        public bool IsMatch(string actualName, string requestedName)
        {
            return string.Equals(WithoutApiPrefix(actualName), WithoutApiPrefix(requestedName), StringComparison.OrdinalIgnoreCase);
        }

        private static string WithoutApiPrefix(string name)
        {
            // Only a prefix followed by the next word's capital counts, e.g. "ApiRoll" but not
            // "Apiary".
            return name != null && name.Length > ApiPrefix.Length && name.StartsWith(ApiPrefix, StringComparison.Ordinal) && char.IsUpper(name[ApiPrefix.Length])
                ? name.Substring(ApiPrefix.Length)
                : name;
        }
    }
}
