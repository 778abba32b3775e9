using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A child of a family. ApiChild adds the lists the API expands; DefaultChild adds nothing.
    /// </summary>
    public class Child
    {
        #region Properties

        [Required] public virtual int ChildId { get; set; }
        public virtual string GivenName { get; set; }
        public virtual string Surname { get; set; }
        [Required] public virtual Gender Gender { get; set; }
        [Required] public virtual bool Active { get; set; }

        #region Disconnected

        [Required] public virtual bool IsOrphanRecord { get; set; }

        #endregion

        #endregion
    }
}
