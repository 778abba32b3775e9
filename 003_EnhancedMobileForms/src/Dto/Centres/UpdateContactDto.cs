namespace Enhanced.Mobile.Forms.Dto.Centres
{
    /// <summary>
    /// The editable details of a contact, sent whole on each update.
    /// </summary>
    public class UpdateContactDto
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Relationship { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public string HomePhone { get; set; }

        public string WorkPhone { get; set; }

        public AddressDto HomeAddress { get; set; }
    }
}
