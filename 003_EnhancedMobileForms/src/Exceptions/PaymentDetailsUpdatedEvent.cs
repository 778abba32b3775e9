namespace Enhanced.Mobile.Forms.Exceptions
{
    /// <summary>
    /// Names of the messages sent when payment details change; each message is sent under its
    /// member's name.
    /// </summary>
    public enum PaymentDetailsUpdatedEvent
    {
        PaymentMethodDetailsUpdated
    }
}
