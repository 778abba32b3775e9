using System;
using System.Linq.Expressions;
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Specifications
{
    /// <summary>
    /// The children that enrolment works with: current ones, not orphaned records.
    /// </summary>
    public static class EnrolChildSpecification
    {
        public static Expression<Func<ApiChild, bool>> Predicate()
        {
            return c => c.Active && !c.IsOrphanRecord;
        }
    }
}
