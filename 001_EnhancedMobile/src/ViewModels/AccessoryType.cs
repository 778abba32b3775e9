namespace Enhanced.Mobile.ViewModels
{
    /// <summary>
    /// The mark shown at the end of a table row.
    /// </summary>
    public enum AccessoryType
    {
        None,
        Checkmark,
        DisclosureIndicator
    }
}
