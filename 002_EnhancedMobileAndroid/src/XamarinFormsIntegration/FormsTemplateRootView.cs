/*
 * Gives FormsTemplateRootViewModel a concrete, Java-registered fragment built on the shared Forms
 * template view.
 */
using Android.Runtime;
using Enhanced.Mobile.XamarinFormsIntegration;

namespace Enhanced.Mobile.Android.XamarinFormsIntegration
{
    [Register("enhanced.mobile.android.views.FormsTemplateRootView")]
    public class FormsTemplateRootView : FormsTemplateViewBase<FormsTemplateRootViewModel>
    {
    }
}
