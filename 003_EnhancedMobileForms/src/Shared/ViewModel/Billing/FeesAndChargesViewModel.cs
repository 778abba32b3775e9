/*
 * Shows the direct-debit fees and charges carried in the parameters, opens the terms and
 * conditions, and on submit pushes the save page with the billing contact. Nothing is loaded here;
 * everything comes from Initialise, which must run before the commands.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    /// <summary>
    /// The centre's direct-debit fees, its terms and conditions, and agreeing to them, which opens
    /// the hosted direct-debit page.
    /// </summary>
    public class FeesAndChargesViewModel : IViewModel<FeesAndChargesParameters>
    {
        private readonly INavigationService _navigationService;

        private FeesAndChargesParameters _parameters;

        public FeesAndChargesViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            // Only the billing contact is passed to the save page; the ids and the config in the
            // parameters are not.
            SubmitPaymentDetailsCommand = new Command(async () =>
                await _navigationService.PushAsync<SavePaymentDetailsViewModel, SavePaymentDetailsParameters>(
                    new SavePaymentDetailsParameters { BillingContact = _parameters.BillingContact }));
        }

        /// <summary>
        /// Set once by Initialise, before the page binds it.
        /// </summary>
        public IList<FeeAndChargeDto> FeesAndCharges { get; private set; }

        public ICommand SubmitPaymentDetailsCommand { get; }

        public void Initialise(FeesAndChargesParameters parameters)
        {
            _parameters = parameters;
            // A missing config or fee list gives an empty list, so the page never binds to null.
            FeesAndCharges = parameters.DirectDebitConfig?.FeesAndCharges ?? new List<FeeAndChargeDto>();
        }

        public async Task ViewTermsConditions()
        {
            // A null config sends null terms to the terms page.
            await _navigationService.PushAsync<TermsAndConditionsViewModel, TermsAndConditionsParameters>(
                new TermsAndConditionsParameters(_parameters.DirectDebitConfig?.TermsAndConditions));
        }
    }
}
