/*
 * Loads a family's contacts for display and opens the billing contact edit form. Initialise stores
 * the billing detail. PrepareAsync then fetches contacts from the parents service into the
 * Contacts collection. Either NavigateToContactBillingForm overload pushes the edit form carrying
 * the same provider, service, family and direct-debit values, with or without a chosen contact.
 * Load progress and failure are exposed as IsLoading and HasError for binding.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    public class SelectBillingContactViewModel :
        IViewModel<SelectBillingContactParameters>,
        IPrepareViewModel,
        INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;

        public event PropertyChangedEventHandler PropertyChanged;

        private BillingDetailViewModel _billingDetail;
        /// <summary>
        /// This private property holds the billing detail from Initialise, which PrepareAsync and
        /// both navigation methods read, so Initialise must run first.
        /// </summary>
        private BillingDetailViewModel BillingDetail
        {
            get => _billingDetail;
            set
            {
                if (Equals(_billingDetail, value))
                {
                    return;
                }
                _billingDetail = value;
                OnPropertyChanged();
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        private bool _hasError;
        public bool HasError
        {
            get => _hasError;
            set
            {
                if (_hasError == value)
                {
                    return;
                }

                _hasError = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ContactDto> _contacts;
        /// <summary>
        /// Created once in the constructor and refilled in place, so bindings keep the same
        /// collection and receive Clear and Add as collection-change notifications.
        /// </summary>
        public ObservableCollection<ContactDto> Contacts
        {
            get => _contacts;
            set
            {
                if (Equals(_contacts, value))
                {
                    return;
                }

                _contacts = value;
                OnPropertyChanged();
            }
        }

        public SelectBillingContactViewModel(IParentsService parentsService, INavigationService navigationService)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;
            Contacts = new ObservableCollection<ContactDto>();
        }

        public void Initialise(SelectBillingContactParameters parameters)
        {
            BillingDetail = parameters.BillingDetail;
        }

        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            IsLoading = true;
            // Copies the billing detail into a local before the await, so the request uses the
            // values present when loading began.
            var billing = BillingDetail;

            try
            {
                // The last argument is passed as default.
                var contactDetail = await _parentsService.GetContacts(
                    billing.ProviderId, billing.ServiceId, billing.FamilyId, default);

                // Clear runs only after the fetch succeeds. If the result's Contacts is null, the
                // foreach throws after Clear, which leaves an empty list and sets HasError.
                Contacts.Clear();
                foreach (var contactDto in contactDetail.Contacts)
                {
                    Contacts.Add(contactDto);
                }

                // Clears any error left by an earlier failed load.
                HasError = false;
            }
            catch (Exception)
            {
                // If GetContacts throws, Clear is never reached and any previously loaded contacts
                // stay listed. A later success clears HasError.
                HasError = true;
            }
            finally
            {
                // Cleared on both the success path and the error path.
                IsLoading = false;
            }
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        public async Task NavigateToContactBillingForm()
        {
            // This overload passes no contact, so the form receives only the IDs and the
            // direct-debit config.
            await _navigationService.PushAsync<EditBillingContactViewModel, EditBillingContactParameters>(
                new EditBillingContactParameters(BillingDetail.ProviderId, BillingDetail.ServiceId, BillingDetail.ServiceZalneVelId,
                BillingDetail.FamilyId, BillingDetail.DirectDebitConfig), true, true);
        }

        public async Task NavigateToContactBillingForm(ContactDto contact)
        {
            // Passes the same values plus the chosen contact, in the constructor's parameter
            // order.
            await _navigationService.PushAsync<EditBillingContactViewModel, EditBillingContactParameters>(
                new EditBillingContactParameters(BillingDetail.ProviderId, BillingDetail.ServiceId, BillingDetail.ServiceZalneVelId,
                BillingDetail.FamilyId, BillingDetail.DirectDebitConfig, contact), true, true);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
