namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// Specifies the immunisation status of a child.
    /// </summary>
    public enum ImmunisationStatus
    {
        /// <summary>
        /// Immunisation has not been scheduled.
        /// </summary>
        NotScheduled = 0,

        /// <summary>
        /// The parents declared that the child is immunised.
        /// </summary>
        DeclaredImmunised = 1,

        /// <summary>
        /// The parents declared that the child is not immunised.
        /// </summary>
        DeclaredNotImmunised = 2,

        /// <summary>
        /// The parents declared that this item is not applicable reason.
        /// </summary>
        DeclaredNotApplicable = 3,

        /// <summary>
        /// The parents have not declared an immunisation status.
        /// </summary>
        NotDeclared = 4
    }
}
