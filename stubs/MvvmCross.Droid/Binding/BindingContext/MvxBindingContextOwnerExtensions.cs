// Stand-in for MvvmCross's binding extension methods on views (written from this app's calls):
// CreateBindingContext for a view of the app's own that carries a data context, CreateBindingSet for a set
// of bindings, CreateBinding for a single one (typed to the view model when the owner is a view of a known
// view model type).
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>
        /// Gives the owner a binding context of its own, with no data context yet.
        /// </summary>
        public static void CreateBindingContext(this IMvxBindingContextOwner owner)
        {
            owner.BindingContext = new MvxBindingContext();
        }

        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
        }

        public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this IMvxBindingContextOwner owner, TTarget target)
            where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget>(new MvxSingleBindingSet(owner), target);
        }

        /// <summary>
        /// As CreateBinding, for an activity or fragment of a known view model type: To(vm => ...) reads that
        /// view model.
        /// </summary>
        public static MvxFluentBindingDescription<TTarget, TViewModel> CreateBinding<TViewModel, TTarget>(this IMvxAndroidView<TViewModel> owner, TTarget target)
            where TViewModel : class, IMvxViewModel
            where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget, TViewModel>(new MvxSingleBindingSet(owner), target);
        }
    }
}
