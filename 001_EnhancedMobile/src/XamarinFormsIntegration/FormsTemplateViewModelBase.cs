/*
 * Abstract base shared by the root and ordinary non-modal template view models, with no members.
 */
using Enhanced.Mobile.Forms.Resources;
using Xamarin.Forms;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;

namespace Enhanced.Mobile.XamarinFormsIntegration
{
    public abstract class FormsTemplateViewModelBase : FormsTemplateViewModelBaseBase
    {
    }
}
