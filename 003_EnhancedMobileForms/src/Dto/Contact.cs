/*
 * A person attached to a family, with relationship values, a flag for collecting children, name
 * and reference fields, date of birth, email, three phone numbers, occupation and separate home
 * and work addresses. Its sync fields match BankAccount and Family: nullable DatabaseId beside a
 * Database navigation, Guid SyncId, orphan flag and long Version.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class Contact
    {
        #region Properties

        [Required] public virtual int ContactId { get; set; }
        /// <summary>
        /// FamilyId and the Family navigation are set independently.
        /// </summary>
        public virtual int? FamilyId { get; set; }
        [Required] public virtual bool Active { get; set; }
        [Required] public virtual ContactRelationship ContactRelationship { get; set; }
        public virtual AccountRelationship AccountRelationship { get; set; }
        [Required] public virtual bool CanCollectChildren { get; set; }
        public virtual string Title { get; set; }
        public virtual string GivenName { get; set; }
        public virtual string Surname { get; set; }
        public virtual string CustomerReferenceNumber { get; set; }
        /// <summary>
        /// Optional, and it carries an offset, so comparing bare dates means taking the offset into
        /// account.
        /// </summary>
        public virtual DateTimeOffset? DateOfBirth { get; set; }
        public virtual string Email { get; set; }
        public virtual string MobilePhoneNumber { get; set; }
        public virtual string HomePhoneNumber { get; set; }
        public virtual string WorkPhoneNumber { get; set; }
        /// <summary>
        /// Each address is its own Address instance and may be null, so check before reading its
        /// parts.
        /// </summary>
        public virtual Address HomeAddress { get; set; }
        public virtual Address WorkAddress { get; set; }
        public virtual string Occupation { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        public virtual Family Family { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
