using System;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// What one contact may do for one child. The flags are settable so the edit screen can change
    /// them before they are sent back.
    /// </summary>
    public class ChildAuthorisationDto
    {
        public Guid ChildId { get; set; }

        public string ChildName { get; set; }

        public bool Emergency { get; set; }

        public bool Collection { get; set; }

        public bool Medical { get; set; }

        public bool Excursion { get; set; }
    }
}
