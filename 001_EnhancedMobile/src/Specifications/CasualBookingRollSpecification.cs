using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Specifications
{
    /// <summary>
    /// The rooms of the given services that the child holds an active booking on, as an OData
    /// filter.
    /// </summary>
    public sealed class CasualBookingRollSpecification
    {
        public CasualBookingRollSpecification(int childId, IEnumerable<int> serviceIds)
        {
            // Copied, so the filter does not depend on when the caller's sequence is read.
            var selectedServiceIds = serviceIds.ToList();
            Predicate = r => selectedServiceIds.Contains(r.Service.ServiceId)
                             && r.BookingPatterns.Any(bp => bp.Active && bp.Children.Any(c => c.ChildId == childId));
        }

        public Expression<Func<ApiRoll, bool>> Predicate { get; }
    }
}
