/*
 * Five free-form address strings with no validation attributes; Contact holds one each for home
 * and work.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public class Address
    {
        #region Properties

        public virtual string Building { get; set; }
        public virtual string Street { get; set; }
        public virtual string Suburb { get; set; }
        public virtual string State { get; set; }
        public virtual string Postcode { get; set; }

        #endregion
    }
}
