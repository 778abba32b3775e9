namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// The solid-style counterpart of FontAwesomeRegularCodes: each property returns the single
    /// Private Use Area character of a Font Awesome icon, shown as that icon only in the Font
    /// Awesome solid-style font. The property names follow the icon names, with underscores where
    /// those names use hyphens.
    /// </summary>
    internal class FontAwesomeSolidCodes
    {
        public static FontAwesomeSolidCodes Current { get; set; } = new FontAwesomeSolidCodes();

        public string Arrow_up => "\uf062";
        public string Book => "\uf02d";
        public string Book_open => "\uf518";
        public string Calendar_alt => "\uf073";
        public string Calendar_week => "\uf784";
        public string Check_circle => "\uf058";
        public string Chevron_right => "\uf054";
        public string Cog => "\uf013";
        public string Edit => "\uf044";
        public string Envelope => "\uf0e0";
        public string Exclamation_circle => "\uf06a";
        public string Info_circle => "\uf05a";
        public string Phone => "\uf095";
        public string Plus => "\uf067";
        public string Store_alt => "\uf54f";
        public string Users => "\uf0c0";
    }
}
