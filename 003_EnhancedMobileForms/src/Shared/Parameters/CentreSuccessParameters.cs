/*
 * Hands a centre detail, keyed by provider and service IDs, to a view model; it stays fixed once
 * the constructor sets it.
 */
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters
{
    public class CentreSuccessParameters : IViewModelParameters
    {
        public CentreDetail<(int ProviderId, int ServiceId)> CentreDetail { get; }

        public CentreSuccessParameters(CentreDetail<(int ProviderId, int ServiceId)> centreDetail)
        {
            CentreDetail = centreDetail;
        }
    }
}
