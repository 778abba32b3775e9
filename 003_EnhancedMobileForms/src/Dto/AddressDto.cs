namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A street address as the parents API sends it. Building is the optional unit or building.
    /// </summary>
    public class AddressDto
    {
        public string Building { get; set; }

        public string Address { get; set; }

        public string Suburb { get; set; }

        public string State { get; set; }

        public string PostCode { get; set; }
    }
}
