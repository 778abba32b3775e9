// Stand-in for the support library's ViewPager, PagerAdapter and FragmentStatePagerAdapter: the pager asks its
// adapter for the current page and its neighbours (one each side), raises PageSelected when the current page
// changes, applies its page transformer, and a fragment adapter puts each page's fragment into the pager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        private readonly List<ViewPager> _observers = new List<ViewPager>();

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden");
        }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public virtual void NotifyDataSetChanged()
        {
            foreach (var pager in _observers.ToArray())
            {
                pager.DataSetChanged();
            }
        }

        internal void Observe(ViewPager pager) => _observers.Add(pager);

        internal void Forget(ViewPager pager) => _observers.Remove(pager);
    }

    public class ViewPager : ViewGroup
    {
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private readonly List<(int Position, Java.Lang.Object Object)> _items = new List<(int, Java.Lang.Object)>();
        private PagerAdapter _adapter;
        private IOnPageChangeListener _singleListener;
        private IPageTransformer _transformer;
        private int _current;
        private bool _populateScheduled;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>
        /// Values below 1 are kept as they are in this stub, while the support library's ViewPager
        /// raises them to 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

        /// <summary>Setting an adapter drops the old pages and shows the adapter's, from its first page.</summary>
        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Forget(this);
                    _adapter.StartUpdate(this);
                    foreach (var (position, item) in _items)
                    {
                        _adapter.DestroyItem(this, position, item);
                    }

                    _adapter.FinishUpdate(this);
                    _items.Clear();
                    RemoveAllViews();
                }

                _adapter = value;
                _current = 0;
                if (_adapter != null)
                {
                    _adapter.Observe(this);
                    SchedulePopulate();
                }
            }
        }

        /// <summary>Changing the page raises PageSelected (and the listeners' OnPageSelected).</summary>
        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        /// <summary>
        /// smoothScroll is ignored here and the page changes at once, while the support library's
        /// ViewPager animates the scroll when it is true.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count <= 0)
            {
                return;
            }

            item = Math.Max(0, Math.Min(item, _adapter.Count - 1));
            var changed = item != _current;
            _current = item;
            if (changed)
            {
                // Only OnPageSelected is ever called in this stub, while the support library's
                // ViewPager also reports OnPageScrolled and OnPageScrollStateChanged as pages
                // move.
                foreach (var listener in Listeners())
                {
                    listener.OnPageSelected(item);
                }

                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }

            SchedulePopulate();
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);

        public void ClearOnPageChangeListeners() => _listeners.Clear();

        /// <summary>The single listener slot of older ViewPagers, told of changes besides the list.</summary>
        public void SetOnPageChangeListener(IOnPageChangeListener listener) => _singleListener = listener;

        private IEnumerable<IOnPageChangeListener> Listeners() => _singleListener == null ? _listeners.ToArray() : _listeners.Concat(new[] { _singleListener }).ToArray();

        /// <summary>
        /// reverseDrawingOrder is ignored here, while the support library's ViewPager uses it to
        /// draw its pages in reverse order.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer)
        {
            _transformer = transformer;
            SchedulePopulate();
        }

        internal void DataSetChanged()
        {
            var count = _adapter.Count;
            _adapter.StartUpdate(this);
            foreach (var entry in _items.ToList())
            {
                var newPosition = _adapter.GetItemPosition(entry.Object);
                // Pages whose GetItemPosition gives a new index keep their old position in this
                // stub, while the support library's ViewPager moves them to the new index.
                if (newPosition == PagerAdapter.PositionNone || entry.Position >= count)
                {
                    _adapter.DestroyItem(this, entry.Position, entry.Object);
                    _items.Remove(entry);
                }
            }

            _adapter.FinishUpdate(this);
            _current = Math.Max(0, Math.Min(_current, count - 1));
            SchedulePopulate();
        }

        private void SchedulePopulate()
        {
            if (_populateScheduled)
            {
                return;
            }

            _populateScheduled = true;
            MainLoop.Post(Populate);
        }

        /// <summary>Makes the pages from current - limit to current + limit, drops the others, then transforms them.</summary>
        private void Populate()
        {
            _populateScheduled = false;
            if (_adapter == null)
            {
                return;
            }

            var count = _adapter.Count;
            var first = Math.Max(0, _current - OffscreenPageLimit);
            var last = Math.Min(count - 1, _current + OffscreenPageLimit);
            _adapter.StartUpdate(this);
            foreach (var entry in _items.Where(i => i.Position < first || i.Position > last).ToList())
            {
                _adapter.DestroyItem(this, entry.Position, entry.Object);
                _items.Remove(entry);
            }

            for (var position = first; position <= last; position++)
            {
                if (_items.All(i => i.Position != position))
                {
                    _items.Add((position, _adapter.InstantiateItem(this, position)));
                }
            }

            var current = _items.FirstOrDefault(i => i.Position == _current);
            if (current.Object != null)
            {
                _adapter.SetPrimaryItem(this, _current, current.Object);
            }

            _adapter.FinishUpdate(this);
            if (_transformer != null)
            {
                foreach (var child in Children.ToArray())
                {
                    var item = _items.FirstOrDefault(i => _adapter.IsViewFromObject(child, i.Object));
                    if (item.Object != null)
                    {
                        // Only whole offsets at rest are passed here (for example -1, 0 and 1 with
                        // a limit of 1), while the support library's ViewPager passes fractional
                        // positions as pages scroll.
                        _transformer.TransformPage(child, item.Position - _current);
                    }
                }
            }

            RequestLayout();
        }

        /// <summary>Each page one pager-width along, scrolled to the current one.</summary>
        internal override void OnLayoutChildren()
        {
            foreach (var child in Children)
            {
                var item = _adapter == null ? default : _items.FirstOrDefault(i => _adapter.IsViewFromObject(child, i.Object));
                var left = item.Object == null ? 0 : item.Position * Width;
                child.LayoutAt(left, 0, Width, Height);
            }

            ScrollX = _current * Width;
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);

            void OnPageScrollStateChanged(int state);
        }

        public interface IPageTransformer
        {
            void TransformPage(Android.Views.View page, float position);
        }
    }
}

namespace Android.Support.V4.App
{
    /// <summary>One fragment per page, added into the pager through the given FragmentManager; pages that leave
    /// the pager's range are removed (their fragments destroyed). A page whose tag names a fragment the manager
    /// holds shows that fragment again.</summary>
    public abstract class FragmentStatePagerAdapter : V4.View.PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private readonly List<Fragment> _fragments = new List<Fragment>();
        private FragmentTransaction _transaction;
        private Fragment _primary;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            _fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == Android.Views.View.NoId)
            {
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (position < _fragments.Count && _fragments[position] != null)
            {
                return _fragments[position];
            }

            // A page whose tagged fragment the manager still holds (its view made again in this pager) is that fragment.
            var tag = GetTag(position);
            // The tag lookup belongs to this stub only; the support library's
            // FragmentStatePagerAdapter adds each fragment to the container's id with no tag and
            // brings a destroyed page back from its saved state.
            var kept = string.IsNullOrEmpty(tag) ? null : _fragmentManager.FindFragmentByTag(tag);
            var fragment = kept ?? GetItem(position);
            fragment.UserVisibleHint = false;
            while (_fragments.Count <= position)
            {
                _fragments.Add(null);
            }

            _fragments[position] = fragment;
            if (kept == null)
            {
                _transaction = _transaction ?? _fragmentManager.BeginTransaction();
                _transaction.AddInto(container, fragment, tag);
            }

            return fragment;
        }

        /// <summary>The tag a page's fragment is added with; none here, a caching adapter names its pages.</summary>
        protected virtual string GetTag(int position) => null;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            _transaction = _transaction ?? _fragmentManager.BeginTransaction();
            if (position < _fragments.Count)
            {
                _fragments[position] = null;
            }

            // No fragment state is saved here, so a page that returns is made anew by GetItem,
            // while the support library's adapter saves that state and hands it back through
            // SetInitialSavedState.
            _transaction.Remove((Fragment)@object);
            if (_primary == @object)
            {
                _primary = null;
            }
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            if (fragment == _primary)
            {
                return;
            }

            if (_primary != null)
            {
                _primary.UserVisibleHint = false;
            }

            // Only UserVisibleHint is set in this stub, while the support library's adapter also
            // switches the fragment's menu visibility.
            fragment.UserVisibleHint = true;
            _primary = fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (_transaction != null)
            {
                var transaction = _transaction;
                _transaction = null;
                transaction.CommitNowAllowingStateLoss();
            }
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
