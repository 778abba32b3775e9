// Stand-in for MvvmCross's Android binding context (written from this app's calls): a binding context that
// can inflate a layout "binding-inflate": each view of the layout that carries local:MvxBind="Target Path"
// (several separated by ';') gets those bindings on this context, so they follow its data context.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>
    /// Whatever supplies the LayoutInflater a binding context inflates with (an activity, a fragment).
    /// </summary>
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        View BindingInflate(int resourceId, ViewGroup viewGroup);

        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context _droidContext;

        static MvxAndroidBindingContext()
        {
            MvxAndroidViewTypes.Register();
        }

        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            _droidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        /// <summary>
        /// The holder's inflater, else the one of the context this binding context was made with.
        /// </summary>
        public LayoutInflater LayoutInflater =>
            LayoutInflaterHolder?.LayoutInflater
            ?? (_droidContext != null ? LayoutInflater.From(_droidContext) : null)
            ?? throw new InvalidOperationException("This binding context has neither a LayoutInflater nor an Android context.");

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingInflate(resourceId, viewGroup, viewGroup != null);
        }

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflater;
            var bindingInflater = inflater.CloneInContext(_droidContext ?? inflater.Context);
            var factory = new MvxBindingLayoutFactory(bindingInflater, inflater.Factory2, inflater.Factory);
            bindingInflater.Factory2 = factory;
            bindingInflater.Factory = null;

            View view;
            using (MvxAndroidBindingContextHelpers.Use(this))
            {
                view = bindingInflater.Inflate(resourceId, viewGroup, attachToRoot);
            }

            foreach (var found in factory.BoundViews)
            {
                foreach (var description in MvxBindParser.Parse(found.Key, found.Value))
                {
                    this.Register(new MvxFullBinding(this, description));
                }
            }

            return view;
        }

        /// <summary>
        /// Creates the views of a layout whose element carries MvxBind (any namespace prefix), keeping them with
        /// their binding text; every other view is left to the inflater (or to the factory it had).
        /// </summary>
        private sealed class MvxBindingLayoutFactory : Java.Lang.Object, LayoutInflater.IFactory2
        {
            private readonly LayoutInflater _inflater;
            private readonly LayoutInflater.IFactory2 _previousFactory2;
            private readonly LayoutInflater.IFactory _previousFactory;

            public MvxBindingLayoutFactory(LayoutInflater inflater, LayoutInflater.IFactory2 previousFactory2, LayoutInflater.IFactory previousFactory)
            {
                _inflater = inflater;
                _previousFactory2 = previousFactory2;
                _previousFactory = previousFactory;
            }

            public List<KeyValuePair<View, string>> BoundViews { get; } = new List<KeyValuePair<View, string>>();

            public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs)
            {
                var view = _previousFactory2?.OnCreateView(parent, name, context, attrs)
                           ?? _previousFactory?.OnCreateView(name, context, attrs);
                var bindingText = attrs?.GetAttributeValue(null, "MvxBind");
                if (string.IsNullOrWhiteSpace(bindingText))
                {
                    return view;
                }

                view = view ?? _inflater.CreateView(name, null, attrs);
                BoundViews.Add(new KeyValuePair<View, string>(view, bindingText));
                return view;
            }

            public View OnCreateView(string name, Context context, IAttributeSet attrs)
            {
                return OnCreateView(null, name, context, attrs);
            }
        }
    }

    /// <summary>
    /// The binding context a layout is being binding-inflated for, so that views made during inflation (a
    /// MvxRecyclerView) can find it.
    /// </summary>
    public static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> s_current;

        /// <summary>
        /// The innermost binding context inflating on this thread, or null.
        /// </summary>
        public static IMvxAndroidBindingContext Current()
        {
            return s_current != null && s_current.Count > 0 ? s_current.Peek() : null;
        }

        internal static IDisposable Use(IMvxAndroidBindingContext context)
        {
            (s_current ?? (s_current = new Stack<IMvxAndroidBindingContext>())).Push(context);
            return new Popper();
        }

        private sealed class Popper : IDisposable
        {
            public void Dispose()
            {
                s_current.Pop();
            }
        }
    }

    /// <summary>
    /// Reads MvxBind text: "Target Path" pairs separated by ';', such as "Text Title; Click ShowCommand". A
    /// missing path (or ".") binds the data context itself.
    /// </summary>
    internal static class MvxBindParser
    {
        public static IEnumerable<MvxBindingDescription> Parse(View view, string text)
        {
            foreach (var part in text.Split(';'))
            {
                var trimmed = part.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }

                var space = trimmed.IndexOfAny(new[] { ' ', '\t' });
                yield return new MvxBindingDescription
                {
                    Target = view,
                    TargetName = space < 0 ? trimmed : trimmed.Substring(0, space),
                    SourcePath = space < 0 ? "." : trimmed.Substring(space + 1).Trim(),
                };
            }
        }
    }
}
