namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// One line of the fees and charges list, e.g. "Bank account" and "$0.50".
    /// </summary>
    public class FeeAndChargeDto
    {
        public string FieldName { get; set; }

        public string FieldValue { get; set; }
    }
}
