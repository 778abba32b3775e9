/*
 * Hosts a Forms ContentPage, and the view model behind it, inside an MvvmCross view model.
 * Navigation supplies FormsTemplateParameters to Prepare, which stores the page, inner view model,
 * page type, flags and dismiss text, and sets the navigation bar colour and title. Prepare then
 * subscribes to the page's PropertyChanged, so later Title changes keep NavigationItemTitle
 * current. Subclasses own the storage and defaults of ShowMenu and AddToBackStack. Each setter
 * here raises PropertyChanged only on a real change.
 */
using System;
using Enhanced.Mobile.Forms.Resources;
using Xamarin.Forms;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.ViewModels;
using MvvmCross.ViewModels;

namespace Enhanced.Mobile.XamarinFormsIntegration
{
    public abstract class FormsTemplateViewModelBaseBase : BaseCallToActionViewModel,
                                                           IMvxViewModel<FormsTemplateParameters>,
                                                           IXamarinFormsIntegrationViewModel
    {
        #region Properties

        private ContentPage _contentPage;
        private IViewModel _viewModel;
        private Type _contentPageType;
        private string _modalDismissButtonText;

        public abstract bool ShowMenu { get; protected set; }

        public abstract bool AddToBackStack { get; protected set; }

        public ContentPage ContentPage
        {
            get => _contentPage;
            private set
            {
                if(Equals(_contentPage, value))
                {
                    return;
                }

                _contentPage = value;
                RaisePropertyChanged(() => ContentPage);
            }
        }

        public IViewModel ViewModel
        {
            get => _viewModel;
            private set
            {
                if(Equals(_viewModel, value))
                {
                    return;
                }

                _viewModel = value;
                // CacheTag is derived from ViewModel, so it is announced alongside it to keep
                // bindings on CacheTag current.
                RaisePropertyChanged(() => CacheTag);
                RaisePropertyChanged(() => ViewModel);
            }
        }

        public Type ContentPageType
        {
            get => _contentPageType;
            private set
            {
                if(_contentPageType == value)
                {
                    return;
                }

                _contentPageType = value;
                RaisePropertyChanged(() => ContentPageType);
            }
        }

        public virtual string ModalDismissButtonText
        {
            get => _modalDismissButtonText;
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "OK" to "ok" still
                // counts as a change and notifies.
                if(string.Equals(_modalDismissButtonText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _modalDismissButtonText = value;
                RaisePropertyChanged(() => ModalDismissButtonText);
            }
        }
        #endregion

        /// <summary>
        /// This is the inner view model's type name; for example, SignInViewModelV2 gives
        /// "SignInViewModelV2". ViewModel must be set before this is read.
        /// </summary>
        public string CacheTag => ViewModel
            .GetType()
            .Name;

        #region Public Methods

        public void Prepare(FormsTemplateParameters parameter)
        {
            // SetContentPage reads the page's Title, so parameter.ContentPage must not be null.
            SetContentPage(parameter.ContentPage);
            NavigationItemTitleBackground = parameter.NavigationColor ?? Colors.Primary;
            ViewModel = parameter.ViewModel;
            ContentPageType = parameter.ContentPageType;
            ShowMenu = parameter.ShowMenu;
            AddToBackStack = parameter.AddToBackStack;
            ModalDismissButtonText = parameter.ModalDismissText;
            // The title is copied once in SetContentPage, and this subscription forwards any later
            // Title changes.
            ContentPage.PropertyChanged += OnContentPagePropertyChanged;
        }

        private void OnContentPagePropertyChanged(object sender,
                                                  System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Title changes are forwarded, and other page property changes are ignored.
            if(e.PropertyName == nameof(ContentPage.Title))
            {
                NavigationItemTitle = ContentPage.Title;
            }
        }

        /// <summary>
        /// Copies the title once and does not subscribe to later changes; only Prepare adds that
        /// subscription.
        /// </summary>
        public void SetContentPage(ContentPage page)
        {
            ContentPage = page;
            NavigationItemTitle = ContentPage.Title;
        }
        #endregion
    }
}
