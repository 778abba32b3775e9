/*
 * Lays out a home menu whose items size themselves through a flex basis held on each item view
 * model. The ViewModel setter stores the model and makes it the binding context. On every size
 * allocation the page picks a relative basis from device idiom and orientation, then pushes it to
 * all menu items.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage, IViewModelPage<HomeViewModel>
    {
        private HomeViewModel _viewModel;

        public HomePage()
        {
            InitializeComponent();
        }

        public HomeViewModel ViewModel
        {
            get { return (HomeViewModel) BindingContext; }

            set
            {
                // Skips reassignment and the change notification when the same view model is set
                // again.
                if (object.Equals(_viewModel, value))
                    return;

                _viewModel = value;
                OnPropertyChanged("ViewModel");
                // The getter reads BindingContext rather than the field, so this assignment is
                // what makes the new value visible through ViewModel.
                base.BindingContext = value;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            FlexBasis basis;
            // The second FlexBasis argument marks the value as relative. Tablets always get 0.33;
            // phones get 0.33 in landscape and 0.5 in portrait, so a portrait phone fits about two
            // items per row.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                basis = new FlexBasis(0.33f, true);
            }
            else
            {
                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
                    basis = new FlexBasis(0.33f, true);
                else
                    basis = new FlexBasis(0.5f, true);
            }

            SetMenuItemBasis(basis);

            base.OnSizeAllocated(width, height);
        }

        private void SetMenuItemBasis(FlexBasis basis)
        {
            // Reads the field directly, so ViewModel must be assigned before the page's first size
            // allocation.
            foreach (HomeMenuItemViewModel itemViewModel in _viewModel.MenuItems)
            {
                itemViewModel.MenuItemBasis = basis;
            }
        }

    }
}
