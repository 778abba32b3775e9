/*
 * Loads the customer's payment details and shows them as a list sorted by service name, with
 * loading and error flags for the view. Loading is split into two steps. PrepareAsync fetches DTOs
 * into a field and records any failure on the shared prepare context. Prepare then either copies
 * that error into HasError and ErrorMessage or rebuilds the list from the stored DTOs. Refresh
 * hands the whole view model to PrepareViewModelHandler, and it runs from the try-again command
 * and from a messaging center notice sent by UpdatePaymentDetailsViewModel. Dispose removes that
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Resources.Extensions;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;
using Enhanced.Mobile.Forms.Resources.Localisation;

namespace Enhanced.Mobile.Forms.Shared.ViewModel
{
    public class PaymentDetailListingViewModel : IViewModel, IPrepareViewModel, INotifyPropertyChanged, IDisposable
    {
        private readonly IPaymentDetailsService _paymentDetailsService;
        private readonly INavigationService _navigationService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        /// <summary>
        /// Holds the DTOs from the last successful fetch until Prepare turns them into models. A
        /// failed fetch leaves this field as it was.
        /// </summary>
        private IList<PaymentDetailsDto> _paymentDetailsDtos;

        private ObservableCollection<PaymentDetailModel> paymentDetailItems;
        private bool isLoading;
        private bool hasError;
        private ICommand tryAgainCommand;
        private string errorMessage;

        public PaymentDetailListingViewModel(IPaymentDetailsService paymentDetailsService, INavigationService navigationService, IXamarinFormsDevice xamarinFormsDevice)
        {
            _paymentDetailsService = paymentDetailsService;
            _navigationService = navigationService;
            _xamarinFormsDevice = xamarinFormsDevice;

            PaymentDetailItems = new ObservableCollection<PaymentDetailModel>();
            // The can-execute check lets the command run only when its bound parameter is a
            // PaymentDetailModel.
            EditPaymentMethodDetailsCommand = new Command(EditPaymentMethodDetails, CanExecuteEditPaymentMethodDetails);
            TryAgainCommand = new Command(Refresh);

            // Clears any registration for this instance and key before subscribing.
            UnsubscribeEvents();
            // Every PaymentMethodDetailsUpdated message from an UpdatePaymentDetailsViewModel
            // reloads the list.
            MessagingCenter.Subscribe<UpdatePaymentDetailsViewModel>(this, MessengerKeys.PaymentMethodDetailsUpdated, _ => 
            {
                Refresh();
            });
        }

        public ObservableCollection<PaymentDetailModel> PaymentDetailItems
        {
            get { return paymentDetailItems; }
            set
            {
                if (Equals(paymentDetailItems, value))
                {
                    return;
                }

                paymentDetailItems = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            private set
            {
                if (isLoading == value)
                {
                    return;
                }

                isLoading = value;
                OnPropertyChanged();
            }
        }

        public bool HasError
        {
            get { return hasError; }
            private set
            {
                if (hasError == value)
                {
                    return;
                }

                hasError = value;
                OnPropertyChanged();
            }
        }

        public ICommand TryAgainCommand
        {
            get { return tryAgainCommand; }
            set
            {
                if (Equals(tryAgainCommand, value))
                {
                    return;
                }

                tryAgainCommand = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                if (string.Equals(errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                errorMessage = value;
                OnPropertyChanged();
            }
        }

        public ICommand EditPaymentMethodDetailsCommand { get; }

        bool CanExecuteEditPaymentMethodDetails(object parameter) 
        {
            return parameter is PaymentDetailModel;
        }

        /// <summary>
        /// The type check is repeated because Execute can be called without CanExecute being
        /// consulted first. The update page receives only the model's GatewayAccountId.
        /// </summary>
        async void EditPaymentMethodDetails(object parameter) 
        {
            if(!CanExecuteEditPaymentMethodDetails(parameter))
            {
                return;
            }

            var model = parameter as PaymentDetailModel;
            await _navigationService.PushAsync<UpdatePaymentDetailsViewModel, UpdatePaymentDetailsParameter>(new UpdatePaymentDetailsParameter(model.GatewayAccountId));
        }

        public bool CanPrepare()
        {
            return true;
        }

        /// <summary>
        /// Clears the error flag and sets the loading flag before the fetch. Any exception is
        /// turned into a localised message on the context instead of being thrown. The finally
        /// block resets loading whether or not the fetch succeeded.
        /// </summary>
        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            try
            {
                IsLoading = true;
                HasError = false;

                _paymentDetailsDtos = await _paymentDetailsService.GetCustomerDetailsAsync(CancellationToken.None);
            }
            catch (Exception)
            {
                prepareContext.ErrorMessage = AppResources.PaymentDetails_RetrieveError;
            }
            finally
            {
                IsLoading = false;
            }
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
            // Returning here leaves the previously shown items untouched while the error is
            // displayed.
            if (prepareContext.HasError)
            {   
                HasError = prepareContext.HasError;
                ErrorMessage = prepareContext.ErrorMessage;
                return;
            }

            // The list is cleared first so that a refresh replaces the items instead of appending
            // duplicates.
            PaymentDetailItems.Clear();

            // The items are sorted by ServiceName, so services "B" and "A" are shown as A, then B.
            var billingDetails = _paymentDetailsDtos.OrderBy(dto => dto.ServiceName);
            foreach (var detail in billingDetails)
            {
                PaymentDetailItems.Add(PaymentDetailModel.FromDto(detail));
            }

            IsLoading = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Removing the subscription stops a disposed instance from refreshing on later update
        /// messages.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeEvents();
        }

        void UnsubscribeEvents()
        {
            MessagingCenter.Unsubscribe<UpdatePaymentDetailsViewModel>(this, MessengerKeys.PaymentMethodDetailsUpdated);
        }

        void Refresh()
        {
            PrepareViewModelHandler.Prepare(this, _xamarinFormsDevice);
        }
    }
}
