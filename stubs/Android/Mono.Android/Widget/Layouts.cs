// Stand-in for Android's layout containers: FrameLayout, LinearLayout (orientation, weights), RelativeLayout
// (rules kept; CenterInParent centres), ScrollView and HorizontalScrollView (scrolling clamped to the content),
// each giving its children its own LayoutParams type.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Each container makes its own LayoutParams from sizes, from another params object or from XML
    /// attributes. The linear and scroll containers place their children in OnLayoutChildren, using
    /// the base class's Resolve, Margins and wrap sizes.
    /// </summary>
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignBaseline = 4,
        AlignLeft = 5,
        AlignTop = 6,
        AlignRight = 7,
        AlignBottom = 8,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                Gravity = LayoutAttributes.Gravity(attrs, "layout_gravity") ?? GravityFlags.NoGravity;
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        private Orientation _orientation;

        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _orientation = LayoutAttributes.Get(attrs, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            WeightSum = LayoutAttributes.Float(attrs, "weightSum") ?? -1f;
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                RequestLayout();
            }
        }

        public float WeightSum { get; set; } = -1f;

        public GravityFlags Gravity { get; set; }

        /// <summary>
        /// This gravity, like the children's layout gravity, is only stored. OnLayoutChildren
        /// always puts children at the start edge, where Android would apply the gravity.
        /// </summary>
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return _orientation == Orientation.Horizontal
                ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
                : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        /// <summary>Children one after another along the orientation; weighted children share the space left.</summary>
        internal override void OnLayoutChildren()
        {
            var horizontal = _orientation == Orientation.Horizontal;
            var along = horizontal ? Width - PaddingLeft - PaddingRight : Height - PaddingTop - PaddingBottom;
            var across = horizontal ? Height - PaddingTop - PaddingBottom : Width - PaddingLeft - PaddingRight;
            var visible = Children.FindAll(c => c.Visibility != ViewStates.Gone);
            var sizes = new Dictionary<View, int>();
            var used = 0;
            var totalWeight = 0f;
            foreach (var child in visible)
            {
                var margins = Margins(child);
                var weight = (child.LayoutParameters as LayoutParams)?.Weight ?? 0f;
                var spec = horizontal ? child.LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent : child.LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent;
                var size = weight > 0 && spec == 0 ? 0 : Resolve(spec, Math.Max(0, along - used), horizontal ? (Func<int>)child.WrapWidth : child.WrapHeight);
                sizes[child] = size;
                used += size + (horizontal ? margins.Left + margins.Right : margins.Top + margins.Bottom);
                totalWeight += weight;
            }

            // Leftover space is clamped at zero, so when the children overflow, weighted children
            // keep their own size. Android shares out the negative excess and shrinks them.
            var left = Math.Max(0, along - used);
            var weightSum = WeightSum > 0 ? WeightSum : totalWeight;
            var position = horizontal ? PaddingLeft : PaddingTop;
            foreach (var child in visible)
            {
                var margins = Margins(child);
                var weight = (child.LayoutParameters as LayoutParams)?.Weight ?? 0f;
                var size = sizes[child] + (weight > 0 && weightSum > 0 ? (int)(left * weight / weightSum) : 0);
                if (horizontal)
                {
                    var height = Resolve(child.LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent, across - margins.Top - margins.Bottom, child.WrapHeight);
                    position += margins.Left;
                    child.LayoutAt(position, PaddingTop + margins.Top, size, height);
                    position += size + margins.Right;
                }
                else
                {
                    var width = Resolve(child.LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent, across - margins.Left - margins.Right, child.WrapWidth);
                    position += margins.Top;
                    child.LayoutAt(PaddingLeft + margins.Left, position, width, size);
                    position += size + margins.Bottom;
                }
            }
        }

        internal override int WrapWidth() => _orientation == Orientation.Horizontal ? Sum(true) : base.WrapWidth();

        internal override int WrapHeight() => _orientation == Orientation.Vertical ? Sum(false) : base.WrapHeight();

        private int Sum(bool horizontal)
        {
            var size = 0;
            foreach (var child in Children)
            {
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }

                var margins = Margins(child);
                var spec = horizontal ? child.LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent : child.LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent;
                size += (spec >= 0 ? spec : horizontal ? child.WrapWidth() : child.WrapHeight()) + (horizontal ? margins.Left + margins.Right : margins.Top + margins.Bottom);
            }

            return size + (horizontal ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams linear)
                {
                    Weight = linear.Weight;
                    Gravity = linear.Gravity;
                }
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                Weight = LayoutAttributes.Float(attrs, "layout_weight") ?? 0f;
                Gravity = LayoutAttributes.Gravity(attrs, "layout_gravity") ?? GravityFlags.NoGravity;
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        /// <summary>
        /// Only CenterInParent affects placement, and from XML only layout_centerInParent is read.
        /// The other rules are kept for GetRules but ignored in layout, whereas Android applies all
        /// of them.
        /// </summary>
        internal override bool Centred(View child) => (child.LayoutParameters as LayoutParams)?.HasRule(LayoutRules.CenterInParent) ?? false;

        public new class LayoutParams : MarginLayoutParams
        {
            private readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (LayoutAttributes.Boolean(attrs, "layout_centerInParent") == true)
                {
                    AddRule(LayoutRules.CenterInParent);
                }
            }

            public void AddRule(LayoutRules verb) => _rules[verb] = -1;

            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;

            public void RemoveRule(LayoutRules verb) => _rules.Remove(verb);

            public bool HasRule(LayoutRules verb) => _rules.ContainsKey(verb);

            public int[] GetRules()
            {
                var rules = new int[22];
                foreach (var pair in _rules)
                {
                    rules[(int)pair.Key] = pair.Value;
                }

                return rules;
            }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Jumps straight to the position instead of animating as Android does.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);

        /// <summary>The single child may be as tall as its content.</summary>
        internal override void OnLayoutChildren()
        {
            foreach (var child in Children)
            {
                var margins = Margins(child);
                var width = Resolve(child.LayoutParameters?.Width ?? ViewGroup.LayoutParams.MatchParent, Width - PaddingLeft - PaddingRight - margins.Left - margins.Right, child.WrapWidth);
                var spec = child.LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent;
                // A child that wraps or matches its parent is made at least as tall as the
                // viewport, which Android does only when fillViewport is set.
                var height = spec >= 0 ? spec : Math.Max(child.WrapHeight(), Height - PaddingTop - PaddingBottom);
                child.LayoutAt(PaddingLeft + margins.Left, PaddingTop + margins.Top, width, height);
            }
        }
    }

    public class HorizontalScrollView : FrameLayout
    {
        private int _scrollX;

        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>Kept within the content once laid out (0 to content width minus own width).</summary>
        public override int ScrollX
        {
            get => _scrollX;
            set
            {
                var content = ChildCount > 0 ? GetChildAt(0).Width : 0;
                _scrollX = content > 0 && Width > 0 ? Math.Max(0, Math.Min(value, Math.Max(0, content - Width))) : value;
            }
        }

        /// <summary>Scrolls at once (the stand-in draws no frames).</summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);

        /// <summary>
        /// Jumps at once to the start or the far end and always returns true, without moving focus
        /// as Android does.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction)
        {
            ScrollX = direction == FocusSearchDirection.Right ? int.MaxValue : 0;
            return true;
        }

        /// <summary>The single child may be as wide as its content.</summary>
        internal override void OnLayoutChildren()
        {
            foreach (var child in Children)
            {
                var margins = Margins(child);
                var height = Resolve(child.LayoutParameters?.Height ?? ViewGroup.LayoutParams.MatchParent, Height - PaddingTop - PaddingBottom - margins.Top - margins.Bottom, child.WrapHeight);
                var spec = child.LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent;
                var width = spec >= 0 ? spec : child.WrapWidth();
                child.LayoutAt(PaddingLeft + margins.Left, PaddingTop + margins.Top, width, height);
            }

            // Reapplies a scroll set before layout, now that the clamp can use the child's width.
            ScrollX = _scrollX;
        }
    }

    public enum FocusSearchDirection
    {
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }
}
