/*
 * Embeds a Xamarin.Forms page as a fragment inside an MvvmCross fragment. AdditionalSetup builds
 * the page with the resolved IViewFactory from the view model's ContentPageType and ViewModel,
 * then stores it with SetContentPage. It then places the page's support fragment in the
 * main_forms_fragment container of Page_FormsTemplate. Menu access and back-stack behaviour are
 * read straight from the view model.
 */
using Android.OS;
using Android.Runtime;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.XamarinFormsIntegration;
using MvvmCross;
using Xamarin.Forms.Platform.Android;

namespace Enhanced.Mobile.Android.XamarinFormsIntegration
{
    [Register("enhanced.mobile.android.views.FormsTemplateView")]
    public class FormsTemplateView : FormsTemplateViewBase<FormsTemplateViewModel>
    {
    }

    public abstract class FormsTemplateViewBase<TViewModel> : BaseFragment<TViewModel> where TViewModel : FormsTemplateViewModelBase
    {
        private readonly IViewFactory _viewFactory;

        protected FormsTemplateViewBase()
        {
            _viewFactory = Mvx.IoCProvider.Resolve<IViewFactory>();
        }

        protected override int FragmentId => Resource.Layout.Page_FormsTemplate;

        public override bool HasAccessToMenu => ViewModel.ShowMenu;
        public override bool AddToBackStack => ViewModel.AddToBackStack;

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var page = _viewFactory.Create(ViewModel.ContentPageType, ViewModel.ViewModel);

            ViewModel.SetContentPage(page);

            var fragment = ViewModel.ContentPage.CreateSupportFragment(Context);

            // Replace leaves a single page fragment in the container even if setup runs again.
            FragmentManager.BeginTransaction().Replace(Resource.Id.main_forms_fragment, fragment).Commit();
        }
    }
}
