// Stand-in for Android's LayoutInflater: inflates the app's own layout XML (found by its Resource.Layout id,
// see ResourceStore) into views. Element names map to view types through a registry (Android's own, the
// support libraries', any registered with RegisterViewType, else the app's types by full or [Register] name);
// each "@+id/name" gets Resource.Id.name. Factories (IFactory2) may create views first, as MvvmCross does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception cause) : base(message)
        {
            Cause = cause;
        }

        public Exception Cause { get; }

        /// <summary>
        /// Java's getMessage returns only the message given; this one appends the cause's type and
        /// message, as in "line #4: Error inflating class Foo (NullReferenceException: ...)".
        /// </summary>
        public override string Message => Cause == null ? base.Message : base.Message + " (" + Cause.GetType().Name + ": " + Cause.Message + ")";
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>
        /// Keys compare ignoring case, so an element named "textview" finds TextView here, while
        /// Android's class lookup is case sensitive.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> ViewTypes = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        static LayoutInflater()
        {
            // Only these framework views are known by bare name; Android resolves any bare name by
            // trying its android.widget., android.view. and android.webkit. packages.
            foreach (var type in new[]
            {
                typeof(View), typeof(Widget.LinearLayout), typeof(Widget.FrameLayout), typeof(Widget.RelativeLayout), typeof(Widget.TextView),
                typeof(Widget.Button), typeof(Widget.EditText), typeof(Widget.ImageView), typeof(Widget.ImageButton), typeof(Widget.ProgressBar),
                typeof(Widget.ScrollView), typeof(Widget.HorizontalScrollView), typeof(Widget.Switch), typeof(Widget.CheckBox), typeof(Widget.Space),
            })
            {
                RegisterViewType(type.Name, type);
                RegisterViewType((type.Namespace == "Android.Views" ? "android.view." : "android.widget.") + type.Name, type);
            }

            RegisterViewType("android.support.v7.widget.RecyclerView", typeof(Support.V7.Widget.RecyclerView));
            RegisterViewType("android.support.v7.widget.SwitchCompat", typeof(Support.V7.Widget.SwitchCompat));
            RegisterViewType("android.support.v7.widget.SearchView", typeof(Support.V7.Widget.SearchView));
            RegisterViewType("android.support.v7.widget.CardView", typeof(Support.V7.Widget.CardView));
            RegisterViewType("android.support.v4.view.ViewPager", typeof(Support.V4.View.ViewPager));
            RegisterViewType("android.support.v4.widget.SwipeRefreshLayout", typeof(Support.V4.Widget.SwipeRefreshLayout));
            RegisterViewType("android.support.design.widget.TabLayout", typeof(Support.Design.Widget.TabLayout));
            RegisterViewType("dk.ostebaronen.droid.viewpagerindicator.CirclePageIndicator", typeof(DK.Ostebaronen.Droid.ViewPagerIndicator.CirclePageIndicator));
        }

        protected internal LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// These are plain settable properties here; Android's setFactory and setFactory2 refuse a
        /// second factory, and setFactory2 also fills Factory with the same object.
        /// </summary>
        public IFactory Factory { get; set; }

        public IFactory2 Factory2 { get; set; }

        /// <summary>Not an Android member: lets another stand-in (MvvmCross) name its own view types for layouts.</summary>
        public static void RegisterViewType(string elementName, Type viewType)
        {
            if (!typeof(View).IsAssignableFrom(viewType))
            {
                throw new ArgumentException(viewType + " is not a View", nameof(viewType));
            }

            ViewTypes[elementName] = viewType;
        }

        public static LayoutInflater From(Context context)
        {
            // Android throws an AssertionError when the service is missing, not an
            // IllegalStateException.
            return (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)
                   ?? throw new Java.Lang.IllegalStateException("LayoutInflater not found.");
        }

        public virtual LayoutInflater CloneInContext(Context newContext)
        {
            return new LayoutInflater(newContext) { Factory = Factory, Factory2 = Factory2 };
        }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Inflates a layout; with a root, the top view gets the root's layout parameters, and is added to it when
        /// attachToRoot (the root is then returned).</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = ResourceStore.GetName("layout", resource)
                       ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
            var document = ResourceStore.LoadLayout(name)
                           ?? throw new Resources.NotFoundException("File res/layout/" + name + ".xml from layout resource ID #0x" + resource.ToString("x") + " is not in the app's resources");
            var element = document.Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }

                InflateChildren(name, element, root);
                return root;
            }

            var attrs = new XmlAttributeSet(name, element, Context);
            var view = CreateViewFromTag(name, root, element, attrs);
            ViewGroup.LayoutParams layoutParameters = null;
            if (root != null)
            {
                layoutParameters = root.LayoutParamsFrom(attrs);
                if (!attachToRoot)
                {
                    view.SetLayoutParametersQuietly(layoutParameters);
                }
            }

            // Child elements under a view that is not a ViewGroup are dropped here; Android fails
            // on them with a ClassCastException.
            if (view is ViewGroup group)
            {
                InflateChildren(name, element, group);
            }

            if (root != null && attachToRoot)
            {
                root.AddView(view, layoutParameters);
                return root;
            }

            return view;
        }

        private void InflateChildren(string layoutName, XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    // These elements are skipped here; for requestFocus Android makes the parent
                    // request focus, and for tag it sets a keyed tag on the parent.
                    case "requestFocus":
                    case "tag":
                        continue;
                    case "merge":
                        throw new InflateException("<merge /> must be the root element");
                    case "include":
                        Include(layoutName, child, parent);
                        continue;
                }

                var attrs = new XmlAttributeSet(layoutName, child, Context);
                var view = CreateViewFromTag(layoutName, parent, child, attrs);
                var layoutParameters = parent.LayoutParamsFrom(attrs);
                if (view is ViewGroup group)
                {
                    InflateChildren(layoutName, child, group);
                }

                parent.AddView(view, layoutParameters);
            }
        }

        private void Include(string layoutName, XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttributeSet(layoutName, element, Context);
            var reference = ResourceStore.ParseReference(attrs.GetAttributeValue(null, "layout"));
            var id = reference == null ? 0 : ResourceStore.GetId("layout", reference.Value.Name);
            if (id == 0)
            {
                throw new InflateException(attrs.PositionDescription + ": You must specify a valid layout reference in <include />");
            }

            var countBefore = parent.ChildCount;
            Inflate(id, parent, true);
            // The include's own id and layout size, when given, replace the included root's.
            if (parent.ChildCount == countBefore + 1)
            {
                // The include's android:visibility, which Android applies to the included view, is
                // not read here.
                var included = parent.GetChildAt(countBefore);
                var includeId = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "id");
                if (includeId != null)
                {
                    included.Id = LayoutAttributes.IdOf(includeId);
                }

                if (attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "layout_width") != null)
                {
                    included.SetLayoutParametersQuietly(parent.LayoutParamsFrom(attrs));
                }
            }
        }

        private View CreateViewFromTag(string layoutName, ViewGroup parent, XElement element, XmlAttributeSet attrs)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            try
            {
                // When Factory2 returns null, Factory is still tried here; Android asks only
                // Factory2 once one is set.
                var view = Factory2?.OnCreateView(parent, name, Context, attrs) ?? Factory?.OnCreateView(name, Context, attrs);
                return view ?? CreateView(name, null, attrs);
            }
            catch (InflateException)
            {
                throw;
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : e;
                throw new InflateException(attrs.PositionDescription + ": Error inflating class " + name, inner);
            }
        }

        /// <summary>Creates the view an element name stands for, with its (Context, IAttributeSet) or (Context) constructor.</summary>
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var type = FindViewType(prefix + name) ?? throw new InflateException((attrs?.PositionDescription ?? "layout") + ": Error inflating class " + name + " (no such view type)");
            var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttributes != null)
            {
                return (View)withAttributes.Invoke(new object[] { Context, attrs });
            }

            // Android's createView needs the (Context, IAttributeSet) constructor; the fallback to
            // a (Context)-only constructor belongs to this stub alone.
            var plain = type.GetConstructor(new[] { typeof(Context) })
                        ?? throw new InflateException((attrs?.PositionDescription ?? "layout") + ": " + type.FullName + " has no (Context, IAttributeSet) constructor");
            return (View)plain.Invoke(new object[] { Context });
        }

        private static Type FindViewType(string name)
        {
            if (ViewTypes.TryGetValue(name, out var known))
            {
                return known;
            }

            if (!name.Contains("."))
            {
                return null;
            }

            // Android loads the named class directly; here every loaded non-dynamic assembly is
            // scanned. A type matches by its full name ignoring case or by its [Register] name
            // with '/' read as '.', and a hit is cached in the registry.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                var match = types.FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract
                    && (string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(t.GetCustomAttribute<Runtime.RegisterAttribute>(false)?.Name?.Replace('/', '.'), name, StringComparison.Ordinal)));
                if (match != null)
                {
                    ViewTypes[name] = match;
                    return match;
                }
            }

            return null;
        }

        public interface IFactory
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }

        public interface IFactory2 : IFactory
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }
    }

    /// <summary>The attributes of one layout element.</summary>
    internal sealed class XmlAttributeSet : IAttributeSet
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        private readonly List<XAttribute> _attributes;
        private readonly int _line;
        private readonly string _layout;

        public XmlAttributeSet(string layoutName, XElement element, Context context)
        {
            _layout = layoutName;
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
            _line = ((IXmlLineInfo)element).HasLineInfo() ? ((IXmlLineInfo)element).LineNumber : 0;
        }

        public int AttributeCount => _attributes.Count;

        public string PositionDescription => $"Binary XML file res/layout/{_layout}.xml line #{_line}";

        public string IdAttribute => GetAttributeValue(AndroidNamespace, "id");

        public string ClassAttribute => GetAttributeValue(null, "class");

        public int StyleAttribute
        {
            get
            {
                var reference = ResourceStore.ParseReference(GetAttributeValue(string.Empty, "style"));
                return reference == null ? 0 : ResourceStore.GetId("style", reference.Value.Name);
            }
        }

        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;

        public string GetAttributeNamespace(int index) => _attributes[index].Name.NamespaceName;

        public string GetAttributeValue(int index) => _attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name)
        {
            var attribute = _attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
            return attribute?.Value;
        }

        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            var reference = ResourceStore.ParseReference(GetAttributeValue(namespaceUri, attribute));
            if (reference == null)
            {
                return defaultValue;
            }

            var id = reference.Value.Type == "id" ? ResourceStore.GetOrMakeId(reference.Value.Name) : ResourceStore.GetId(reference.Value.Type, reference.Value.Name);
            return id == 0 ? defaultValue : id;
        }
    }

    /// <summary>Reads the android: attributes views and layout parameters take from a layout.</summary>
    internal static class LayoutAttributes
    {
        public static string Get(IAttributeSet attrs, string name)
        {
            return attrs?.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name);
        }

        public static int IdOf(string value)
        {
            var reference = ResourceStore.ParseReference(value);
            if (reference == null)
            {
                return View.NoId;
            }

            if (reference.Value.System)
            {
                return reference.Value.Name == "content" ? Resource.Id.Content : ResourceStore.GetOrMakeId("android:" + reference.Value.Name);
            }

            return ResourceStore.GetOrMakeId(reference.Value.Name);
        }

        public static int Size(Context context, IAttributeSet attrs, string name)
        {
            var value = Get(attrs, name);
            switch (value)
            {
                case null:
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                default:
                    return (int)Math.Round(Dimension(context, value));
            }
        }

        public static int Dimension(Context context, IAttributeSet attrs, string name, int defaultValue)
        {
            var value = Get(attrs, name);
            return value == null ? defaultValue : (int)Math.Round(Dimension(context, value));
        }

        public static float Dimension(Context context, string value)
        {
            var metrics = (context?.Resources ?? Resources.System).DisplayMetrics;
            var reference = ResourceStore.ParseReference(value);
            if (reference != null)
            {
                value = ResourceStore.GetValue("dimen", reference.Value.Name) ?? throw new Resources.NotFoundException("dimen/" + reference.Value.Name);
            }

            return ResourceStore.ParseDimension(value, metrics);
        }

        public static string Text(IAttributeSet attrs, string name)
        {
            var value = Get(attrs, name);
            var reference = ResourceStore.ParseReference(value);
            if (reference == null)
            {
                return value?.StartsWith("\\@", StringComparison.Ordinal) == true ? value.Substring(1) : value;
            }

            return ResourceStore.GetValue("string", reference.Value.Name) ?? throw new Resources.NotFoundException("string/" + reference.Value.Name);
        }

        public static int? Color(IAttributeSet attrs, string name)
        {
            var value = Get(attrs, name);
            if (value == null)
            {
                return null;
            }

            var reference = ResourceStore.ParseReference(value);
            if (reference == null)
            {
                return ResourceStore.ParseColor(value);
            }

            if (reference.Value.System)
            {
                switch (reference.Value.Name)
                {
                    // Only these three android:color names are known here; any other system color
                    // gives null, although Android defines many more.
                    case "white": return unchecked((int)0xFFFFFFFF);
                    case "black": return unchecked((int)0xFF000000);
                    case "transparent": return 0;
                    default: return null;
                }
            }

            if (reference.Value.Type != "color")
            {
                return null;
            }

            var text = ResourceStore.GetValue("color", reference.Value.Name) ?? throw new Resources.NotFoundException("color/" + reference.Value.Name);
            return ResourceStore.ParseColor(text);
        }

        public static float? Float(IAttributeSet attrs, string name)
        {
            var value = Get(attrs, name);
            return value == null ? (float?)null : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool? Boolean(IAttributeSet attrs, string name)
        {
            var value = Get(attrs, name);
            return value == null ? (bool?)null : bool.Parse(value);
        }

        public static int ResourceId(IAttributeSet attrs, string name, string type)
        {
            var reference = ResourceStore.ParseReference(Get(attrs, name));
            return reference == null ? 0 : ResourceStore.GetId(reference.Value.Type ?? type, reference.Value.Name);
        }

        public static GravityFlags? Gravity(IAttributeSet attrs, string name)
        {
            var value = Get(attrs, name);
            if (value == null)
            {
                return null;
            }

            GravityFlags gravity = 0;
            foreach (var part in value.Split('|'))
            {
                var key = string.Concat(part.Trim().Split('_').Select(w => w.Length == 0 ? w : char.ToUpperInvariant(w[0]) + w.Substring(1)));
                if (Enum.TryParse(key, out GravityFlags flag))
                {
                    gravity |= flag;
                }
            }

            return gravity;
        }
    }
}
