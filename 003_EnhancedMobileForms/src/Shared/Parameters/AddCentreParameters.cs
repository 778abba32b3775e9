/*
 * Carries one centre detail, keyed by a provider and service ID pair, into a view model; the
 * public setter lets holders replace it later.
 */
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters
{
    public class AddCentreParameters : IViewModelParameters
    {
        public AddCentreParameters(CentreDetail<(int ProviderId, int ServiceId)> centreDetail)
        {
            this.CentreDetail = centreDetail;
        }

        public CentreDetail<(int ProviderId, int ServiceId)> CentreDetail { get; set; }
    }
}
