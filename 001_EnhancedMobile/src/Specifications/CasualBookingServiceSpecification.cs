using System;
using System.Linq;
using System.Linq.Expressions;
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Specifications
{
    /// <summary>
    /// The services that take bookings through the app, i.e. those with enrolment switched on.
    /// </summary>
    public sealed class CasualBookingServiceSpecification
    {
        public Expression<Func<ApiService, bool>> Predicate { get; } = s => s.EnrolEnabled;

        public IQueryable<ApiService> SatisfiedBy(IQueryable<ApiService> services)
        {
            return services.Where(Predicate);
        }
    }
}
