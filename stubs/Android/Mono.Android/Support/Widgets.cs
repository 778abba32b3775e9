// Stand-in for the support libraries' SwitchCompat (a CompoundButton), SearchView (query text, hint,
// iconified state; SetQuery raises QueryTextChange and, when submitting, QueryTextSubmit), CardView and the
// design library's TabLayout (tabs with text or a custom view, selection events, following a ViewPager).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Elevation, radius and background colour are only stored in this stub, while the support
        /// library's CardView draws its rounded, shadowed background with them.
        /// </summary>
        public float CardElevation { get; set; }

        public float Radius { get; set; }

        public Graphics.Color CardBackgroundColor { get; private set; }

        public void SetCardBackgroundColor(Graphics.Color color) => CardBackgroundColor = color;
    }

    public class SearchView : LinearLayout
    {
        private IOnQueryTextListener _listener;
        private string _query = string.Empty;

        public SearchView(Context context) : base(context)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            QueryHint = Android.Views.LayoutAttributes.Text(attrs, "queryHint");
        }

        public string QueryHint { get; set; }

        public string Query => _query;

        public bool Iconified { get; set; } = true;

        public bool IsIconfiedByDefault { get; private set; } = true;

        /// <summary>
        /// SubmitButtonEnabled and MaxWidth are only stored here, while the support library's
        /// SearchView shows a submit button and limits its width with them.
        /// </summary>
        public bool SubmitButtonEnabled { get; set; }

        public int MaxWidth { get; set; }

        public void SetIconifiedByDefault(bool iconified)
        {
            IsIconfiedByDefault = iconified;
            Iconified = iconified;
        }

        public void SetOnQueryTextListener(IOnQueryTextListener listener) => _listener = listener;

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange
        {
            add => EventListener().Change += value;
            remove => (_listener as QueryTextEventListener)?.Remove(value);
        }

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit
        {
            add => EventListener().Submit += value;
            remove
            {
                if (_listener is QueryTextEventListener listener)
                {
                    listener.Submit -= value;
                }
            }
        }

        private QueryTextEventListener EventListener()
        {
            if (!(_listener is QueryTextEventListener listener))
            {
                listener = new QueryTextEventListener(this);
                _listener = listener;
            }

            return listener;
        }

        /// <summary>Sets the query text (as typing does): a change is reported, then a submit when asked.</summary>
        public void SetQuery(string query, bool submit)
        {
            query = query ?? string.Empty;
            if (query != _query)
            {
                _query = query;
                _listener?.OnQueryTextChange(query);
            }

            if (submit && query.Length > 0)
            {
                _listener?.OnQueryTextSubmit(query);
            }
        }

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);

            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }

        private sealed class QueryTextEventListener : Java.Lang.Object, IOnQueryTextListener
        {
            private readonly SearchView _owner;

            public QueryTextEventListener(SearchView owner)
            {
                _owner = owner;
            }

            public EventHandler<QueryTextChangeEventArgs> Change;

            public EventHandler<QueryTextSubmitEventArgs> Submit;

            public void Remove(EventHandler<QueryTextChangeEventArgs> handler) => Change -= handler;

            public bool OnQueryTextChange(string newText)
            {
                var args = new QueryTextChangeEventArgs(true, newText);
                Change?.Invoke(_owner, args);
                return args.Handled;
            }

            public bool OnQueryTextSubmit(string query)
            {
                var args = new QueryTextSubmitEventArgs(true, query);
                Submit?.Invoke(_owner, args);
                return args.Handled;
            }
        }
    }
}

namespace Android.Support.Design.Widget
{
    using View = Android.Views.View;

    public class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int GravityFill = 0;
        public const int GravityCenter = 1;

        private readonly List<Tab> _tabs = new List<Tab>();
        private readonly List<IOnTabSelectedListener> _listeners = new List<IOnTabSelectedListener>();
        private V4.View.ViewPager _viewPager;
        private Tab _selected;

        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// TabMode and TabGravity are only stored in this stub, while the design library's
        /// TabLayout arranges its tabs by them.
        /// </summary>
        public int TabMode { get; set; } = ModeFixed;

        public int TabGravity { get; set; } = GravityFill;

        public int TabCount => _tabs.Count;

        public int SelectedTabPosition => _selected?.Position ?? -1;

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public event EventHandler<TabUnselectedEventArgs> TabUnselected;

        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public Tab NewTab() => new Tab(this);

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        /// <summary>The first tab added is selected.</summary>
        public void AddTab(Tab tab) => AddTab(tab, _tabs.Count == 0);

        public void AddTab(Tab tab, bool setSelected)
        {
            _tabs.Add(tab);
            if (setSelected)
            {
                tab.Select();
            }
        }

        public void RemoveAllTabs()
        {
            _tabs.Clear();
            _selected = null;
        }

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Add(listener);

        public void RemoveOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Remove(listener);

        /// <summary>
        /// Text colours are ignored in this stub, while the design library's TabLayout applies them
        /// to its tabs.
        /// </summary>
        public void SetTabTextColors(int normalColor, int selectedColor)
        {
        }

        /// <summary>
        /// The indicator colour is ignored here, while the design library's TabLayout paints its
        /// selection indicator with it.
        /// </summary>
        public void SetSelectedTabIndicatorColor(int color)
        {
        }

        /// <summary>One tab per page, titled by the adapter; tabs and pages follow each other.</summary>
        public void SetupWithViewPager(V4.View.ViewPager viewPager)
        {
            _viewPager = viewPager;
            RemoveAllTabs();
            if (viewPager?.Adapter == null)
            {
                return;
            }

            // Titles are read only once in this stub, while the design library's TabLayout also
            // watches the adapter and rebuilds its tabs when the adapter's data set changes.
            for (var index = 0; index < viewPager.Adapter.Count; index++)
            {
                AddTab(NewTab().SetText(viewPager.Adapter.GetPageTitle(index)), index == viewPager.CurrentItem);
            }

            viewPager.PageSelected += (s, e) => GetTabAt(e.Position)?.Select();
        }

        internal void Select(Tab tab)
        {
            if (_selected == tab)
            {
                foreach (var listener in _listeners.ToArray())
                {
                    listener.OnTabReselected(tab);
                }

                TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }

            var previous = _selected;
            _selected = tab;
            if (previous != null)
            {
                foreach (var listener in _listeners.ToArray())
                {
                    listener.OnTabUnselected(previous);
                }

                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(previous));
            }

            foreach (var listener in _listeners.ToArray())
            {
                listener.OnTabSelected(tab);
            }

            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_viewPager != null && tab.Position >= 0)
            {
                _viewPager.CurrentItem = tab.Position;
            }
        }

        internal int IndexOf(Tab tab) => _tabs.IndexOf(tab);

        public sealed class Tab : Java.Lang.Object
        {
            private readonly TabLayout _parent;

            internal Tab(TabLayout parent)
            {
                _parent = parent;
            }

            public string Text { get; private set; }

            public View CustomView { get; private set; }

            public Graphics.Drawables.Drawable Icon { get; private set; }

            public Java.Lang.Object Tag { get; private set; }

            public int Position => _parent.IndexOf(this);

            public bool IsSelected => _parent._selected == this;

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public Tab SetCustomView(View view)
            {
                CustomView = view;
                return this;
            }

            public Tab SetCustomView(int layoutResId)
            {
                CustomView = Android.Views.LayoutInflater.From(_parent.Context).Inflate(layoutResId, null);
                return this;
            }

            public Tab SetIcon(Graphics.Drawables.Drawable icon)
            {
                Icon = icon;
                return this;
            }

            public Tab SetTag(Java.Lang.Object tag)
            {
                Tag = tag;
                return this;
            }

            public void Select() => _parent.Select(this);
        }

        public interface IOnTabSelectedListener
        {
            void OnTabSelected(Tab tab);

            void OnTabUnselected(Tab tab);

            void OnTabReselected(Tab tab);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public class TabReselectedEventArgs : EventArgs
        {
            public TabReselectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }
    }
}
