using System;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A family at one service: the Guid used by the parents API and the int used by billing.
    /// </summary>
    public class FamilyDto
    {
        public Guid FamilyId { get; set; }

        public int FamilyQikKidsId { get; set; }

        public string Name { get; set; }
    }
}
