/*
 * Passes a selected service, as an int and Guid pair, and an add-centre flag.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters
{
    public class CentreDetailListingParameters: IViewModelParameters
    {
        public Tuple<int, Guid> SelectedService { get; set; }

        public bool AddCentre { get; set; }
    }
}
