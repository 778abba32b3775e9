// Stand-in for Android's input events (MotionEvent, KeyEvent, Keycode) and the window enums the app names
// (WindowFeatures, WindowManagerFlags, GravityFlags).
using System;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    [Flags]
    public enum MetaKeyStates
    {
        None = 0,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        private MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            _x = x;
            _y = y;
            RawX = x;
            RawY = y;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
        {
            return new MotionEvent(downTime, eventTime, action, x, y);
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(downTime, eventTime, action, x, y);
        }

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action;

        public long DownTime { get; }

        public long EventTime { get; }

        public float RawX { get; private set; }

        public float RawY { get; private set; }

        public int PointerCount => 1;

        public float GetX() => _x;

        public float GetY() => _y;

        /// <summary>The same event seen from a child (coordinates in the child's frame).</summary>
        internal MotionEvent WithLocation(float x, float y) => new MotionEvent(DownTime, EventTime, Action, x, y) { RawX = RawX, RawY = RawY };

        /// <summary>
        /// This does nothing in this stub, so an event stays usable after Recycle; Android returns
        /// the event to a shared pool.
        /// </summary>
        public void Recycle()
        {
        }

        public override string ToString() => $"MotionEvent {{ action={Action}, x={_x}, y={_y} }}";
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public enum Keycode
    {
        Unknown = 0,
        Home = 3,
        Back = 4,
        Enter = 66,
        Menu = 82,
        Search = 84,
    }

    public sealed class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public bool IsTracking { get; internal set; }

        public bool IsCanceled { get; internal set; }

        /// <summary>
        /// This sets IsTracking at once; Android's startTracking only marks the down event, and
        /// isTracking becomes true on the key's later events through its dispatcher state.
        /// </summary>
        public void StartTracking() => IsTracking = true;
    }

    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        LeftIcon = 3,
        RightIcon = 4,
        IndeterminateProgress = 5,
        ContextMenu = 6,
        CustomTitle = 7,
        ActionBar = 8,
        ActionBarOverlay = 9,
        ActionModeOverlay = 10,
        ContentTransitions = 12,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x00000080,
        LayoutInScreen = 0x00000100,
        Fullscreen = 0x00000400,
        ForceNotFullscreen = 0x00000800,
        Secure = 0x00002000,
        LayoutNoLimits = 0x00000200,
        TranslucentStatus = 0x04000000,
        TranslucentNavigation = 0x08000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17,
        FillVertical = 112,
        FillHorizontal = 7,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }
}
