using System;
using System.Collections.Concurrent;
using System.Linq;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// Builds the page of a view model: the ContentPage of this assembly that implements
    /// IViewModelPage&lt;TViewModel&gt;, made with its parameterless constructor and given the view
    /// model through its ViewModel property (which also makes it the page's BindingContext).
    /// </summary>
    public class ViewFactory : IViewFactory
    {
        private static readonly ConcurrentDictionary<Type, Type> PageTypes = new ConcurrentDictionary<Type, Type>();

        public ContentPage Create<TViewModel>(TViewModel viewModel) where TViewModel : IViewModel
        {
            return Create(typeof(IViewModelPage<TViewModel>), viewModel);
        }

        /// <summary>
        /// contentPageType is the page interface, IViewModelPage&lt;TViewModel&gt;.
        /// </summary>
        public ContentPage Create(Type contentPageType, IViewModel viewModel)
        {
            var pageType = PageTypes.GetOrAdd(contentPageType, FindPageType);
            var page = (ContentPage)Activator.CreateInstance(pageType);
            contentPageType.GetProperty(nameof(IViewModelPage<IViewModel>.ViewModel)).SetValue(page, viewModel);
            return page;
        }

        private static Type FindPageType(Type contentPageType)
        {
            var pageType = typeof(ViewFactory).Assembly.GetTypes()
                .FirstOrDefault(t => !t.IsAbstract && typeof(ContentPage).IsAssignableFrom(t) && contentPageType.IsAssignableFrom(t));

            return pageType ?? throw new InvalidOperationException($"No page implements {contentPageType}.");
        }
    }
}
