// Stand-in for Android's Window (an activity's decor: an optional custom title container above the content
// frame), its flags and features, and the WindowManager / Display of the stand-in device.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Builds a decor holding a vertical column: a title frame that stays hidden until CustomTitle
    /// is requested, then the content frame that SetContentView fills. Flags, layout size and
    /// features are kept only as values in Attributes and the feature set, and SetLayout just asks
    /// the decor for a new traversal.
    /// </summary>
    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public WindowManagerFlags Flags { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        private readonly DecorView _decor;
        private readonly FrameLayout _titleContainer;
        private readonly FrameLayout _content;
        private readonly HashSet<WindowFeatures> _features = new HashSet<WindowFeatures>();
        private bool _contentInstalled;

        internal Window(Context context)
        {
            Context = context;
            _decor = new DecorView(context, this);
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            _decor.AddView(root, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            _titleContainer = new FrameLayout(context) { Visibility = ViewStates.Gone };
            root.AddView(_titleContainer, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            _content = new FrameLayout(context) { Id = Resource.Id.Content };
            root.AddView(_content, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f));
        }

        public Context Context { get; }

        public View DecorView => _decor;

        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public ICollection<WindowFeatures> Features => _features;

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);

        /// <summary>The window's size; -1 (match parent) is the whole screen.</summary>
        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
            ScheduleTraversal();
        }

        public void SetBackgroundDrawable(Drawable drawable) => _decor.Background = drawable;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public Color StatusBarColor { get; private set; }

        /// <summary>As on Android, features must be requested before the content is set.</summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            if (_contentInstalled)
            {
                throw new AndroidRuntimeException("requestFeature() must be called before adding content");
            }

            _features.Add(featureId);
            if (featureId == WindowFeatures.CustomTitle)
            {
                _titleContainer.Visibility = ViewStates.Visible;
            }

            // Always reports the feature as granted, even for features Android would refuse with
            // false.
            return true;
        }

        public bool HasFeature(WindowFeatures featureId) => _features.Contains(featureId);

        /// <summary>For CustomTitle, inflates the layout into the title container (after the content is set and the
        /// feature requested, as on Android).</summary>
        public void SetFeatureInt(WindowFeatures featureId, int value)
        {
            if (!_contentInstalled || !_features.Contains(featureId))
            {
                return;
            }

            if (featureId == WindowFeatures.CustomTitle)
            {
                LayoutInflater.From(Context).Inflate(value, _titleContainer);
            }
        }

        internal void SetContentView(int layoutResId)
        {
            _contentInstalled = true;
            _content.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResId, _content);
        }

        internal void SetContentView(View view, ViewGroup.LayoutParams layoutParameters)
        {
            _contentInstalled = true;
            _content.RemoveAllViews();
            _content.AddView(view, layoutParameters);
        }

        public View FindViewById(int id) => _decor.FindViewById(id);

        internal void ScheduleTraversal() => _decor.ScheduleTraversal();
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public sealed class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(Content.Res.Resources.System.DisplayMetrics);

        public void GetSize(Point outSize)
        {
            outSize.X = Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            outSize.Y = Content.Res.Resources.System.DisplayMetrics.HeightPixels;
        }

        /// <summary>
        /// Gives only 0, or 1 for landscape, while Android's Rotation also reports 2 and 3 for the
        /// upside-down turns.
        /// </summary>
        public int Rotation => Content.Res.Resources.System.Configuration.Orientation == Content.Res.Orientation.Landscape ? 1 : 0;
    }
}
