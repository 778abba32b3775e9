/*
 * Holds terms-and-conditions HTML for binding. Initialise copies it from the parameters, and the
 * setter raises PropertyChanged only when the text changes under ordinal comparison. There is no
 * prepare step, so nothing else loads or alters it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    public class TermsAndConditionsViewModel :
        IViewModel<TermsAndConditionsParameters>,
        INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _termsAndConditionsHtml;
        public string TermsAndConditionsHtml
        {
            get => _termsAndConditionsHtml;
            set
            {
                if (string.Equals(_termsAndConditionsHtml, value, StringComparison.Ordinal))
                {
                    return;
                }

                _termsAndConditionsHtml = value;
                OnPropertyChanged();
            }
        }

        public void Initialise(TermsAndConditionsParameters parameters)
        {
            // A null parameters object throws here; a null HTML value on first use equals the
            // unset field, so no change is raised.
            TermsAndConditionsHtml = parameters.TermsAndConditionsHtml;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
