// Stand-in for the support library's SwipeRefreshLayout: a frame with a Refreshing flag (set by code, which
// tells no one) and a refresh listener / Refresh event that a user's pull raises (PullToRefresh).
using System;
using Android.Content;
using Android.Util;

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : Android.Widget.FrameLayout
    {
        private IOnRefreshListener _listener;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public int[] ColorScheme { get; private set; } = Array.Empty<int>();

        public event EventHandler Refresh
        {
            add
            {
                if (!(_listener is RefreshEventListener listener))
                {
                    listener = new RefreshEventListener(this);
                    _listener = listener;
                }

                listener.Handlers += value;
            }

            remove
            {
                if (_listener is RefreshEventListener listener)
                {
                    listener.Handlers -= value;
                }
            }
        }

        public void SetOnRefreshListener(IOnRefreshListener listener) => _listener = listener;

        public void SetColorSchemeColors(params int[] colors) => ColorScheme = colors;

        public void SetColorSchemeResources(params int[] colorResIds) => ColorScheme = Array.ConvertAll(colorResIds, Resources.GetColor);

        /// <summary>Not an Android member: the user's pull-down gesture. While enabled and not already refreshing, it
        /// shows the spinner and tells the listener.</summary>
        public void PullToRefresh()
        {
            if (!Enabled || Refreshing)
            {
                return;
            }

            Refreshing = true;
            _listener?.OnRefresh();
        }

        public interface IOnRefreshListener
        {
            void OnRefresh();
        }

        private sealed class RefreshEventListener : Java.Lang.Object, IOnRefreshListener
        {
            private readonly SwipeRefreshLayout _owner;

            public RefreshEventListener(SwipeRefreshLayout owner)
            {
                _owner = owner;
            }

            public EventHandler Handlers;

            public void OnRefresh() => Handlers?.Invoke(_owner, EventArgs.Empty);
        }
    }
}
