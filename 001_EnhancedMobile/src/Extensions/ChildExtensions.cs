using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Extensions
{
    public static class ChildExtensions
    {
        /// <summary>
        /// Given name then surname, e.g. "Ava Smith"; a missing part is left out.
        /// </summary>
        public static string FullName(this Child child)
        {
            return $"{child.GivenName} {child.Surname}".Trim();
        }

        /// <summary>
        /// A current child can attend a room that is still in use; inactive or orphaned records on
        /// either side rule it out.
        /// </summary>
        public static bool CanAttendRoll(this Child child, Roll roll)
        {
            return child.Active && !child.IsOrphanRecord && roll.Active && !roll.IsOrphanRecord;
        }
    }
}
