namespace Enhanced.Mobile.Forms.Messaging.Models
{
    /// <summary>
    /// Refresh defaults to false, so a sender must set it to request a reload.
    /// </summary>
    public class MarkAbsentConfirmationMessage
    {
        /// <summary>
        /// Indicates whether sessions should be refreshed after closing confirmation page
        /// </summary>
        public bool Refresh { get; set; }
    }
}
