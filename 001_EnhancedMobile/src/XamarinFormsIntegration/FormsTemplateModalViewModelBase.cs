/*
 * Abstract base that separates modal template view models from non-modal ones, with no members.
 */
namespace Enhanced.Mobile.XamarinFormsIntegration
{
    public abstract class FormsTemplateModalViewModelBase : FormsTemplateViewModelBaseBase
    {
    }
}
