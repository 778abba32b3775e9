// Stand-in for Android's ViewGroup and its LayoutParams / MarginLayoutParams: children in order, the parent's
// own LayoutParams type given to a child on AddView (converted when the child brings another type), touch
// dispatch with interception, id lookup through the subtree, and a plain frame-style layout of the children.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount => Children.Count;

        /// <summary>The child at the index, or null outside the range (as Android answers).</summary>
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public int IndexOfChild(View child) => Children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            var layoutParameters = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            AddView(child, index, layoutParameters);
        }

        public virtual void AddView(View child, int width, int height)
        {
            var layoutParameters = GenerateDefaultLayoutParams();
            layoutParameters.Width = width;
            layoutParameters.Height = height;
            AddView(child, -1, layoutParameters);
        }

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            }

            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            if (!CheckLayoutParams(@params))
            {
                @params = GenerateLayoutParams(@params);
            }

            child.SetLayoutParametersQuietly(@params);
            // An index past the end appends here, and a negative one does too. Android appends
            // only for a negative index and throws IndexOutOfBoundsException for an index greater
            // than the child count.
            if (index < 0 || index > Children.Count)
            {
                Children.Add(child);
            }
            else
            {
                Children.Insert(index, child);
            }

            child.Parent = this;
            if (IsAttachedToWindow)
            {
                child.DispatchAttached(true);
            }

            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            var index = Children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = Children[index];
            var attached = IsAttachedToWindow;
            Children.RemoveAt(index);
            child.Parent = null;
            if (attached)
            {
                child.DispatchAttached(false);
            }

            RequestLayout();
        }

        public virtual void RemoveAllViews()
        {
            while (Children.Count > 0)
            {
                RemoveViewAt(Children.Count - 1);
            }
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;

        /// <summary>This group's own layout parameters, read from a child's layout attributes.</summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        internal LayoutParams LayoutParamsFrom(IAttributeSet attrs) => GenerateLayoutParams(attrs);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>Offers the event to this group first (interception), then to the child under it, then to itself.</summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (OnInterceptTouchEvent(e))
            {
                return OnTouchEvent(e);
            }

            for (var index = Children.Count - 1; index >= 0; index--)
            {
                var child = Children[index];
                var x = e.GetX() + ScrollX - child.Left;
                var y = e.GetY() + ScrollY - child.Top;
                if (child.Visibility == ViewStates.Visible && x >= 0 && y >= 0 && x < child.Width && y < child.Height
                    && child.DispatchTouchEvent(e.WithLocation(x, y)))
                {
                    return true;
                }
            }

            return base.DispatchTouchEvent(e);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }

            foreach (var child in Children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        internal override void OnLayoutChildren()
        {
            var width = Width - PaddingLeft - PaddingRight;
            var height = Height - PaddingTop - PaddingBottom;
            foreach (var child in Children)
            {
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }

                var margins = Margins(child);
                var childWidth = Resolve(child.LayoutParameters?.Width ?? LayoutParams.WrapContent, width - margins.Left - margins.Right, child.WrapWidth);
                var childHeight = Resolve(child.LayoutParameters?.Height ?? LayoutParams.WrapContent, height - margins.Top - margins.Bottom, child.WrapHeight);
                var left = PaddingLeft + margins.Left;
                var top = PaddingTop + margins.Top;
                if (Centred(child))
                {
                    left = PaddingLeft + (width - childWidth) / 2;
                    top = PaddingTop + (height - childHeight) / 2;
                }

                child.LayoutAt(left, top, childWidth, childHeight);
            }
        }

        internal virtual bool Centred(View child) => false;

        internal override int WrapWidth()
        {
            var size = 0;
            foreach (var child in Children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    var margins = Margins(child);
                    var spec = child.LayoutParameters?.Width ?? LayoutParams.WrapContent;
                    size = Math.Max(size, (spec >= 0 ? spec : child.WrapWidth()) + margins.Left + margins.Right);
                }
            }

            return size + PaddingLeft + PaddingRight;
        }

        internal override int WrapHeight()
        {
            var size = 0;
            foreach (var child in Children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    var margins = Margins(child);
                    var spec = child.LayoutParameters?.Height ?? LayoutParams.WrapContent;
                    size = Math.Max(size, (spec >= 0 ? spec : child.WrapHeight()) + margins.Top + margins.Bottom);
                }
            }

            return size + PaddingTop + PaddingBottom;
        }

        internal static int Resolve(int spec, int available, Func<int> wrap)
        {
            if (spec >= 0)
            {
                return spec;
            }

            if (spec == LayoutParams.MatchParent)
            {
                return Math.Max(0, available);
            }

            return Math.Max(0, Math.Min(wrap(), available));
        }

        internal static (int Left, int Top, int Right, int Bottom) Margins(View child)
        {
            return child.LayoutParameters is MarginLayoutParams m ? (m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin) : (0, 0, 0, 0);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source)
            {
                Width = source.Width;
                Height = source.Height;
            }

            public LayoutParams(Context c, IAttributeSet attrs)
            {
                Width = LayoutAttributes.Size(c, attrs, "layout_width");
                Height = LayoutAttributes.Size(c, attrs, "layout_height");
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var all = LayoutAttributes.Dimension(c, attrs, "layout_margin", 0);
                LeftMargin = LayoutAttributes.Dimension(c, attrs, "layout_marginLeft", LayoutAttributes.Dimension(c, attrs, "layout_marginStart", LayoutAttributes.Dimension(c, attrs, "layout_marginHorizontal", all)));
                RightMargin = LayoutAttributes.Dimension(c, attrs, "layout_marginRight", LayoutAttributes.Dimension(c, attrs, "layout_marginEnd", LayoutAttributes.Dimension(c, attrs, "layout_marginHorizontal", all)));
                TopMargin = LayoutAttributes.Dimension(c, attrs, "layout_marginTop", LayoutAttributes.Dimension(c, attrs, "layout_marginVertical", all));
                BottomMargin = LayoutAttributes.Dimension(c, attrs, "layout_marginBottom", LayoutAttributes.Dimension(c, attrs, "layout_marginVertical", all));
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            /// <summary>
            /// Start is always treated as left here, whatever the layout direction; on Android,
            /// start maps to the right margin in a right-to-left layout.
            /// </summary>
            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            /// <summary>
            /// End is always treated as right here; on Android, end maps to the left margin in a
            /// right-to-left layout.
            /// </summary>
            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    /// <summary>The window's root view; it asks the main loop for layout passes.</summary>
    internal sealed class DecorView : Widget.FrameLayout
    {
        private readonly Window _window;
        private bool _traversalScheduled;

        public DecorView(Context context, Window window) : base(context)
        {
            _window = window;
        }

        internal void ScheduleTraversal()
        {
            if (_traversalScheduled)
            {
                return;
            }

            _traversalScheduled = true;
            OS.MainLoop.Post(() =>
            {
                _traversalScheduled = false;
                var metrics = Resources.DisplayMetrics;
                var attributes = _window.Attributes;
                var width = attributes.Width >= 0 ? attributes.Width : metrics.WidthPixels;
                var height = attributes.Height >= 0 ? attributes.Height : metrics.HeightPixels;
                LayoutAt(0, 0, width, height);
            });
        }
    }
}
