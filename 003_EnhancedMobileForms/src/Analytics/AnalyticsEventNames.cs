/*
 * Holds the event-name strings for analytics as const fields. Their values are copied into each
 * caller at compile time, so changing one means rebuilding every assembly that uses it.
 */
namespace Enhanced.Mobile.Forms.Analytics
{
    public static class AnalyticsEventNames
    {
        public const string DirectDebitPaymentDetailsUpdated = "Direct Debit Payment Details Updated";
        public const string ContactDetailsPhoneTapped = "Contact Details Phone Tapped";
        public const string ContactDetailsEmailTapped = "Contact Details Email Tapped";
        public const string CentreDetailListingsPhoneTapped = "Centre Detail Listings Phone Tapped";
        public const string CentreDetailListingsEmailTapped = "Centre Detail Listings Email Tapped";
        /// <summary>
        /// The string value here differs from the field name. Renaming the field alone leaves the
        /// event string as it is.
        /// </summary>
        public const string CentresMenuTapped = "Centres Home Menu Tapped";
        public const string ContactAuthorisationsUpdatedTapped = "Contact Authorisations Updated Tapped";
        public const string ContactDetailsUpdatedTapped = "Contact Details Updated Tapped";
        public const string TermsAndConditionsTapped = "Terms and conditions Tapped";

        public const string DirectDebitPaymentDetailsCreated = "Direct Debit Payment Details Created";

        public const string MarkAbsentTapped = "Mark Absent Tapped On New Caledar";
    }
}
