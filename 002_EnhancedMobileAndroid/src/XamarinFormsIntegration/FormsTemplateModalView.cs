/*
 * Hosts a Xamarin.Forms page inside a dialog-themed activity. The constructor resolves an
 * IViewFactory from the MvvmCross container. OnCreate sets a full-screen FrameLayout as content,
 * builds the page from the view model's ContentPageType and inner ViewModel, stores it through
 * SetContentPage, and shows the page's support fragment in that frame. It then adjusts the dialog
 * chrome. FormsTemplateModalView is the concrete, Java-registered activity for
 * FormsTemplateModalViewModel.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.XamarinFormsIntegration;
using MvvmCross;
using Xamarin.Forms.Platform.Android;

namespace Enhanced.Mobile.Android.XamarinFormsIntegration
{
    [Register("enhanced.mobile.android.views.FormsTemplateModalView")]
    [Activity(Theme = "@style/Enhanced.Theme.Dialog")]
    public class FormsTemplateModalView : FormsTemplateModalViewBase<FormsTemplateModalViewModel>
    {
    }

    [Activity(Theme = "@style/Enhanced.Theme.Dialog")]
    public abstract class FormsTemplateModalViewBase<TViewModel> : BaseDialogView<TViewModel> where TViewModel : FormsTemplateModalViewModelBase
    {
        private readonly IViewFactory _viewFactory;

        protected FormsTemplateModalViewBase()
        {
            _viewFactory = Mvx.IoCProvider.Resolve<IViewFactory>();
        }

        /// <summary>
        /// This is a fixed id for the frame created in code. The fragment transaction targets the
        /// container by this id.
        /// </summary>
        private const int ContentViewId = 901010109;

        protected override int LayoutId => Resource.Layout.FrameLayoutFullScreen;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var frameLayout = new FrameLayout(this) {Id = ContentViewId};
            SetContentView(frameLayout, new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent));

            var page = _viewFactory.Create(ViewModel.ContentPageType, ViewModel.ViewModel);

            // ContentPage is read back to build the fragment, so SetContentPage has to run before
            // CreateSupportFragment.
            ViewModel.SetContentPage(page);

            var fragment = ViewModel.ContentPage.CreateSupportFragment(this);
            var transaction = SupportFragmentManager.BeginTransaction();

            // Replace, not Add: a recreated activity has its old page fragment restored there.
            transaction.Replace(ContentViewId, fragment);
            transaction.Commit();

            RightButton.Text = ViewModel.ModalDismissButtonText;

            // The dismiss button appears only when the view model supplies non-empty text. The
            // left button is hidden in every case.
            if (string.IsNullOrEmpty(RightButton.Text))
            {
                RightButton.Visibility = ViewStates.Gone;
            }

            LeftButton.Visibility = ViewStates.Gone;

            // The title bar keeps its themed colour unless the view model gives a Forms colour,
            // which is converted to an Android colour.
            if (ViewModel.NavigationItemTitleBackground.HasValue)
            {
                TitleBar.SetBackgroundColor(ViewModel.NavigationItemTitleBackground.Value.ToAndroid());
            }
        }
    }
}
