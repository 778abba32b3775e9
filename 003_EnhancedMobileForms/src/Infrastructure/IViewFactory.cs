/*
 * Builds a ContentPage for a view model, choosing the page either from the generic view model type
 * or from an explicit page Type.
 */
using System;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    public interface IViewFactory
    {
        ContentPage Create<TViewModel>(TViewModel viewModel) where TViewModel : IViewModel;

        ContentPage Create(Type contentPageType, IViewModel viewModel);
    }
}
