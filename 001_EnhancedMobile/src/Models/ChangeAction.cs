namespace Enhanced.Mobile.Models
{
    /// <summary>
    /// The change a tapped calendar day offers: book it, cancel its booking or mark it absent.
    /// </summary>
    public enum ChangeAction
    {
        Create,
        Cancel,
        Absent
    }
}
