/*
 * Message keys for the messenger; each value comes from nameof, so it equals the constant's own
 * name, and renaming a constant changes the key it sends.
 */
namespace Enhanced.Mobile.Forms.Messaging
{
    public static class MessengerKeys
    {
        public const string PaymentMethodDetailsUpdated = nameof(PaymentMethodDetailsUpdated);
        public const string ContactAuthorisationsUpdated = nameof(ContactAuthorisationsUpdated);
        public const string ChildMarkedAbsent = nameof(ChildMarkedAbsent);
        public const string ContactDetailsUpdated = nameof(ContactDetailsUpdated);
    }
}
