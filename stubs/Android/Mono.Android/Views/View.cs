// Stand-in for Android's View: a node of the in-memory view tree with its id, parent, layout parameters, frame
// (from a plain layout pass), visibility, alpha, enabled state, background, padding, transforms, scroll
// position, click and touch handling, Post onto the main loop and property animation that ends at once.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }

        void RequestLayout();
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        private IOnClickListener _onClickListener;
        private IOnTouchListener _onTouchListener;
        private ViewStates _visibility;
        private ViewGroup.LayoutParams _layoutParameters;
        private Dictionary<int, Java.Lang.Object> _keyedTags;
        private ViewPropertyAnimator _animator;
        private int _left, _top, _right, _bottom;
        private static View _pressed;
        private static (float X, float Y) _pressedAt;

        public View(Context context) : this(context, null)
        {
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            Attributes = attrs;
            if (attrs != null)
            {
                ReadAttributes(attrs);
            }
        }

        private void ReadAttributes(IAttributeSet attrs)
        {
            var id = LayoutAttributes.Get(attrs, "id");
            if (id != null)
            {
                Id = LayoutAttributes.IdOf(id);
            }

            switch (LayoutAttributes.Get(attrs, "visibility"))
            {
                case "invisible": _visibility = ViewStates.Invisible; break;
                case "gone": _visibility = ViewStates.Gone; break;
            }

            Alpha = LayoutAttributes.Float(attrs, "alpha") ?? 1f;
            Enabled = LayoutAttributes.Boolean(attrs, "enabled") ?? true;
            Clickable = LayoutAttributes.Boolean(attrs, "clickable") ?? false;
            Focusable = LayoutAttributes.Boolean(attrs, "focusable") ?? false;
            var tag = LayoutAttributes.Get(attrs, "tag");
            if (tag != null)
            {
                Tag = tag;
            }

            var padding = LayoutAttributes.Dimension(Context, attrs, "padding", 0);
            var horizontal = LayoutAttributes.Dimension(Context, attrs, "paddingHorizontal", padding);
            var vertical = LayoutAttributes.Dimension(Context, attrs, "paddingVertical", padding);
            PaddingLeft = LayoutAttributes.Dimension(Context, attrs, "paddingLeft", LayoutAttributes.Dimension(Context, attrs, "paddingStart", horizontal));
            PaddingRight = LayoutAttributes.Dimension(Context, attrs, "paddingRight", LayoutAttributes.Dimension(Context, attrs, "paddingEnd", horizontal));
            PaddingTop = LayoutAttributes.Dimension(Context, attrs, "paddingTop", vertical);
            PaddingBottom = LayoutAttributes.Dimension(Context, attrs, "paddingBottom", vertical);

            var background = LayoutAttributes.Get(attrs, "background");
            if (background != null)
            {
                var color = LayoutAttributes.Color(attrs, "background");
                if (color.HasValue)
                {
                    Background = new ColorDrawable(new Color(color.Value));
                }
                else
                {
                    var reference = ResourceStore.ParseReference(background);
                    var resourceId = reference == null ? 0 : ResourceStore.GetId(reference.Value.Type, reference.Value.Name);
                    if (resourceId == 0 && reference?.System != true)
                    {
                        throw new Resources.NotFoundException(attrs.PositionDescription + ": no resource " + background);
                    }

                    Background = resourceId == 0 ? null : Resources.GetDrawable(resourceId);
                }
            }
        }

        public Context Context { get; }

        /// <summary>The layout attributes this view was inflated with (null for views made in code).</summary>
        internal IAttributeSet Attributes { get; }

        public Resources Resources => Context?.Resources ?? Resources.System;

        public int Id { get; set; } = NoId;

        public IViewParent Parent { get; internal set; }

        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }

                return view;
            }
        }

        public bool IsAttachedToWindow => RootView is DecorView;

        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    RequestLayout();
                }
            }
        }

        /// <summary>Visible itself and every parent up to the window.</summary>
        public bool IsShown
        {
            get
            {
                View view = this;
                while (view != null)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }

                    if (view is DecorView)
                    {
                        return true;
                    }

                    view = view.Parent as View;
                }

                return false;
            }
        }

        public float Alpha { get; set; } = 1f;

        public virtual bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public bool Focusable { get; set; }

        public bool Selected { get; set; }

        public bool Activated { get; set; }

        public bool IsFocused { get; private set; }

        public Java.Lang.Object Tag { get; set; }

        public Java.Lang.Object GetTag(int key) => _keyedTags != null && _keyedTags.TryGetValue(key, out var tag) ? tag : null;

        public void SetTag(int key, Java.Lang.Object tag) => (_keyedTags ?? (_keyedTags = new Dictionary<int, Java.Lang.Object>()))[key] = tag;

        public ViewGroup.LayoutParams LayoutParameters
        {
            get => _layoutParameters;
            set
            {
                // A null value throws ArgumentNullException here; Android throws a
                // NullPointerException with the same message.
                _layoutParameters = value ?? throw new ArgumentNullException(nameof(value), "Layout parameters cannot be null");
                RequestLayout();
            }
        }

        internal void SetLayoutParametersQuietly(ViewGroup.LayoutParams layoutParameters) => _layoutParameters = layoutParameters;

        public Drawable Background { get; set; }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid);

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
            RequestLayout();
        }

        public int Left => _left;

        public int Top => _top;

        public int Right => _right;

        public int Bottom => _bottom;

        public int Width => _right - _left;

        public int Height => _bottom - _top;

        /// <summary>
        /// The measured size here is always the laid-out frame size; on Android it is what the last
        /// measure pass produced, and it can differ from the frame.
        /// </summary>
        public int MeasuredWidth => Width;

        public int MeasuredHeight => Height;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float GetX() => _left + TranslationX;

        public float GetY() => _top + TranslationY;

        public void SetX(float x) => TranslationX = x - _left;

        public void SetY(float y) => TranslationY = y - _top;

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float PivotX { get; set; }

        public float PivotY { get; set; }

        public float Rotation { get; set; }

        public float RotationX { get; set; }

        public float RotationY { get; set; }

        public float Elevation { get; set; }

        public virtual int ScrollX { get; set; }

        public virtual int ScrollY { get; set; }

        /// <summary>
        /// This only sets the two values; Android also calls OnScrollChanged and invalidates when
        /// the position changes.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);

        public bool HorizontalScrollBarEnabled { get; set; } = true;

        public bool VerticalScrollBarEnabled { get; set; } = true;

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public void ClearFocus() => IsFocused = false;

        /// <summary>
        /// Only this view's flag changes here, so other views keep any focus they had. On Android,
        /// one view at a time holds focus in a window, and taking focus clears it elsewhere.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = Focusable && Enabled && Visibility == ViewStates.Visible;
            return IsFocused;
        }

        /// <summary>
        /// This stub does nothing here; on Android, Invalidate asks for the view to be redrawn.
        /// </summary>
        public void Invalidate()
        {
        }

        /// <summary>Asks for a layout pass of the window this view is in (run on the main loop).</summary>
        public virtual void RequestLayout()
        {
            if (RootView is DecorView decor)
            {
                decor.ScheduleTraversal();
            }
        }

        public bool Post(Action action)
        {
            MainLoop.Post(action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable action)
        {
            MainLoop.Post(action.Run);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            MainLoop.PostDelayed(action, delayMillis);
            return true;
        }

        public ViewPropertyAnimator Animate() => _animator ?? (_animator = new ViewPropertyAnimator(this));

        // Click: one listener slot, as on Android; the Click event installs a listener that raises it.
        public event EventHandler Click
        {
            add
            {
                if (!(_onClickListener is ClickEventListener listener))
                {
                    listener = new ClickEventListener();
                    SetOnClickListener(listener);
                }

                listener.Handlers += value;
            }

            remove
            {
                if (_onClickListener is ClickEventListener listener)
                {
                    listener.Handlers -= value;
                }
            }
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            Clickable = true;
            _onClickListener = l;
        }

        public bool HasOnClickListeners => _onClickListener != null;

        /// <summary>A click (a tap): runs the click listener; false when there is none.</summary>
        public virtual bool PerformClick() => CallOnClick();

        /// <summary>Runs the click listener directly; false when there is none.</summary>
        public bool CallOnClick()
        {
            if (_onClickListener == null)
            {
                return false;
            }

            _onClickListener.OnClick(this);
            return true;
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add
            {
                if (!(_onTouchListener is TouchEventListener listener))
                {
                    listener = new TouchEventListener();
                    SetOnTouchListener(listener);
                }

                listener.Handlers += value;
            }

            remove
            {
                if (_onTouchListener is TouchEventListener listener)
                {
                    listener.Handlers -= value;
                }
            }
        }

        public void SetOnTouchListener(IOnTouchListener l) => _onTouchListener = l;

        /// <summary>The touch listener first, then OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_onTouchListener != null && Enabled && _onTouchListener.OnTouch(this, e))
            {
                return true;
            }

            return OnTouchEvent(e);
        }

        /// <summary>
        /// A clickable, enabled view clicks when the finger lifts on it after it went down on it and
        /// moved no more than the touch slop (8dp), as on Android; one finger at a time.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
            {
                return Clickable;
            }

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _pressed = Clickable ? this : null;
                    _pressedAt = (e.RawX, e.RawY);
                    break;
                case MotionEventActions.Move when _pressed == this:
                    var slop = 8 * Resources.DisplayMetrics.Density;
                    if (Math.Abs(e.RawX - _pressedAt.X) > slop || Math.Abs(e.RawY - _pressedAt.Y) > slop)
                    {
                        _pressed = null;
                    }

                    break;
                case MotionEventActions.Up when _pressed == this:
                    _pressed = null;
                    if (Clickable)
                    {
                        PerformClick();
                    }

                    break;
                case MotionEventActions.Cancel when _pressed == this:
                    _pressed = null;
                    break;
            }

            return Clickable;
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        internal void DispatchAttached(bool attached)
        {
            if (attached)
            {
                OnAttachedToWindow();
            }
            else
            {
                OnDetachedFromWindow();
            }

            if (this is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    child.DispatchAttached(attached);
                }
            }
        }

        // The plain layout pass: every view gets a frame; groups place their children.
        internal void SetFrame(int left, int top, int right, int bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        internal void LayoutAt(int left, int top, int width, int height)
        {
            SetFrame(left, top, left + Math.Max(0, width), top + Math.Max(0, height));
            OnLayoutChildren();
        }

        internal virtual void OnLayoutChildren()
        {
        }

        /// <summary>The size the view wants when wrapping its content.</summary>
        internal virtual int WrapWidth() => PaddingLeft + PaddingRight;

        internal virtual int WrapHeight() => PaddingTop + PaddingBottom;

        public override string ToString()
        {
            var name = Id != NoId ? (ResourceStore.GetName("id", Id) ?? "0x" + Id.ToString("x")) : null;
            return GetType().Name + (name != null ? "{#" + name + "}" : "@" + Handle.ToString("x"));
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        private sealed class ClickEventListener : Java.Lang.Object, IOnClickListener
        {
            public EventHandler Handlers;

            public void OnClick(View v) => Handlers?.Invoke(v, EventArgs.Empty);
        }

        private sealed class TouchEventListener : Java.Lang.Object, IOnTouchListener
        {
            public EventHandler<TouchEventArgs> Handlers;

            public bool OnTouch(View v, MotionEvent e)
            {
                if (Handlers == null)
                {
                    return false;
                }

                var args = new TouchEventArgs(true, e);
                Handlers(v, args);
                return args.Handled;
            }
        }
    }

    /// <summary>Animates view properties; the values are set at Start and the end action runs on the main loop.</summary>
    public sealed class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;
        private readonly List<Action> _changes = new List<Action>();
        private Java.Lang.IRunnable _endAction;
        private Java.Lang.IRunnable _startAction;

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        public long Duration { get; private set; } = 300;

        public ViewPropertyAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>
        /// The delay is ignored in this stub; Android waits that long before the animation starts.
        /// </summary>
        public ViewPropertyAnimator SetStartDelay(long delay) => this;

        public ViewPropertyAnimator Alpha(float value) => Change(() => _view.Alpha = value);

        public ViewPropertyAnimator TranslationX(float value) => Change(() => _view.TranslationX = value);

        public ViewPropertyAnimator TranslationY(float value) => Change(() => _view.TranslationY = value);

        public ViewPropertyAnimator ScaleX(float value) => Change(() => _view.ScaleX = value);

        public ViewPropertyAnimator ScaleY(float value) => Change(() => _view.ScaleY = value);

        public ViewPropertyAnimator Rotation(float value) => Change(() => _view.Rotation = value);

        public ViewPropertyAnimator X(float value) => Change(() => _view.SetX(value));

        public ViewPropertyAnimator Y(float value) => Change(() => _view.SetY(value));

        public ViewPropertyAnimator WithStartAction(Java.Lang.IRunnable runnable)
        {
            _startAction = runnable;
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            _endAction = runnable;
            return this;
        }

        private ViewPropertyAnimator Change(Action change)
        {
            _changes.Add(change);
            return this;
        }

        /// <summary>
        /// Every queued value is set at once, and Duration is never used. On Android the properties
        /// move over the duration, and the end action runs only when the animation finishes.
        /// </summary>
        public void Start()
        {
            var changes = _changes.ToArray();
            var start = _startAction;
            var end = _endAction;
            _changes.Clear();
            _startAction = null;
            _endAction = null;

            start?.Run();
            foreach (var change in changes)
            {
                change();
            }

            if (end != null)
            {
                MainLoop.Post(end.Run);
            }
        }

        /// <summary>
        /// Values already applied by Start stay applied, since Start completes at once; this only
        /// drops changes and actions queued since then.
        /// </summary>
        public void Cancel()
        {
            _changes.Clear();
            _startAction = null;
            _endAction = null;
        }
    }
}
