namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// Values combine as bits: 1 | 2 gives 3, and MustNotCollect is 16, leaving 4 and 8 unused.
    /// With no [Flags], ToString names 3 but prints other combinations as numbers.
    /// </summary>
    public enum KioskAuthorisation
    {
        /// <summary>
        /// The contact is not authorised to sign in or out.
        /// </summary>
        None = 0,

        /// <summary>
        /// The contact is authorised to sign in or out.
        /// </summary>
        SignInAndOut = 1,

        /// <summary>
        /// The contact is authorised to confirm maths problem or security question when using kiosk sign in or out.
        /// </summary>
        ConfirmInAndOut = 2,

        /// <summary>
        /// The contact is authorised to confirm and sign in or out.
        /// </summary>
        ConfirmAndSignInAndOut = SignInAndOut | ConfirmInAndOut,

        /// <summary>
        /// The contact is must not collect and not authorised to sign in or out.
        /// </summary>
        MustNotCollect = 1 << 4,
    }
}
