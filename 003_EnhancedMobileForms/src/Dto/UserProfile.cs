/*
 * A user's profile: display name, email and role strings, identity provider and name identifier,
 * notification flags for comments, daily journals and observations, the current roll by nullable
 * id, and a terms flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class UserProfile
    {
        #region Properties

        [Required] public virtual int UserProfileId { get; set; }
        [Required] public virtual bool CommentNotifications { get; set; }
        public virtual int? CurrentRollId { get; set; }
        public virtual string DisplayEmail { get; set; }
        public virtual string DisplayGivenName { get; set; }
        public virtual string DisplayRole { get; set; }
        public virtual string DisplaySurname { get; set; }
        public virtual string IdentityProvider { get; set; }
        public virtual string NameIdentifier { get; set; }
        [Required] public virtual bool DailyJournalNotifications { get; set; }
        [Required] public virtual bool ObservationNotifications { get; set; }
        /// <summary>
        /// Nullable, so null is kept apart from an explicit false.
        /// </summary>
        public virtual bool? TermsAndConditions { get; set; }

        #endregion
    }
}
