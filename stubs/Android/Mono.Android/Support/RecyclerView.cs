// Stand-in for the support library's RecyclerView: with an adapter and a layout manager it lays out one row per
// item (on the main loop, as a layout pass would): a holder per row, taken from the pool of recycled holders of
// the row's view type or made by the adapter, bound to its position and attached as a child. Adapter
// notifications lay the rows out again (a changed item is rebound in place); a list out of its window is laid
// out when it is attached again.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int Vertical = 1;
        public const int Horizontal = 0;

        private readonly List<ViewHolder> _attached = new List<ViewHolder>();
        private readonly Dictionary<int, Stack<ViewHolder>> _pool = new Dictionary<int, Stack<ViewHolder>>();
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private Adapter _adapter;
        private LayoutManager _layoutManager;
        private bool _layoutScheduled;
        private bool _layoutOnAttach;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public bool HasFixedSize { get; private set; }

        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public virtual Adapter GetAdapter() => _adapter;

        /// <summary>Replaces the adapter: the old rows are recycled, the new adapter's are laid out.</summary>
        public virtual void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                RecycleAll();
                _pool.Clear();
                _adapter.Observers.Remove(this);
                _adapter.OnDetachedFromRecyclerView(this);
            }

            _adapter = adapter;
            if (_adapter != null)
            {
                _adapter.Observers.Add(this);
                _adapter.OnAttachedToRecyclerView(this);
            }

            ScheduleLayout();
        }

        public virtual LayoutManager GetLayoutManager() => _layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            if (layout?.RecyclerView != null && layout.RecyclerView != this)
            {
                throw new Java.Lang.IllegalArgumentException("LayoutManager " + layout + " is already attached to a RecyclerView");
            }

            if (_layoutManager != null)
            {
                _layoutManager.RecyclerView = null;
            }

            _layoutManager = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }

            ScheduleLayout();
        }

        /// <summary>
        /// Decorations are only stored here. They never offset or draw over the rows, unlike
        /// Android, where an ItemDecoration can add item offsets and draw.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public int ScrolledToPosition { get; private set; }

        /// <summary>
        /// This stub only records the position and never moves any row, whereas Android's
        /// RecyclerView scrolls the list so that the item comes into view.
        /// </summary>
        public virtual void ScrollToPosition(int position) => ScrolledToPosition = position;

        /// <summary>
        /// There is no animation and no movement here: the position is only recorded, just as
        /// ScrollToPosition does.
        /// </summary>
        public virtual void SmoothScrollToPosition(int position) => ScrolledToPosition = position;

        public ViewHolder FindViewHolderForAdapterPosition(int position) => _attached.FirstOrDefault(h => h.Position == position);

        public ViewHolder GetChildViewHolder(View child) => _attached.FirstOrDefault(h => h.ItemView == child);

        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.Position ?? NoPosition;

        internal void ScheduleLayout()
        {
            if (_layoutScheduled)
            {
                return;
            }

            _layoutScheduled = true;
            MainLoop.Post(() =>
            {
                _layoutScheduled = false;
                // The views of a finished activity are never laid out again.
                if (Context is global::Android.App.Activity activity && (activity.IsFinishing || activity.IsDestroyed))
                {
                    return;
                }

                // As on Android, a view out of a window is not laid out until it is attached again.
                if (!IsAttachedToWindow)
                {
                    _layoutOnAttach = true;
                    return;
                }

                LayOutRows();
            });
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_layoutOnAttach)
            {
                _layoutOnAttach = false;
                ScheduleLayout();
            }
        }

        internal void ItemsChanged(int positionStart, int itemCount)
        {
            if (_layoutScheduled)
            {
                return;
            }

            foreach (var holder in _attached.Where(h => h.Position >= positionStart && h.Position < positionStart + itemCount).ToList())
            {
                if (holder.Position >= _adapter.ItemCount || _adapter.GetItemViewType(holder.Position) != holder.ItemViewType)
                {
                    ScheduleLayout();
                    return;
                }

                _adapter.BindViewHolder(holder, holder.Position);
            }
        }

        /// <summary>Without an adapter or a layout manager there are no rows (as on Android).</summary>
        private void LayOutRows()
        {
            RecycleAll();
            if (_adapter == null || _layoutManager == null)
            {
                return;
            }

            var count = _adapter.ItemCount;
            // Every item in the adapter gets a bound, attached holder, not just the ones that fit
            // in the view. Android's layout managers create and bind only the rows that are
            // visible, plus a few beyond them.
            for (var position = 0; position < count; position++)
            {
                var viewType = _adapter.GetItemViewType(position);
                var holder = _pool.TryGetValue(viewType, out var pooled) && pooled.Count > 0
                    ? pooled.Pop()
                    : _adapter.CreateViewHolder(this, viewType);
                _adapter.BindViewHolder(holder, position);
                _attached.Add(holder);
                AddView(holder.ItemView);
                _adapter.OnViewAttachedToWindow(holder);
            }
        }

        private void RecycleAll()
        {
            foreach (var holder in _attached.ToList())
            {
                RemoveView(holder.ItemView);
                _adapter?.OnViewDetachedFromWindow(holder);
                _adapter?.OnViewRecycled(holder);
                holder.Position = NoPosition;
                if (holder.IsRecyclable)
                {
                    if (!_pool.TryGetValue(holder.ItemViewType, out var stack))
                    {
                        _pool[holder.ItemViewType] = stack = new Stack<ViewHolder>();
                    }

                    stack.Push(holder);
                }
            }

            _attached.Clear();
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            var vertical = (_layoutManager as LinearLayoutManager)?.Orientation != Horizontal;
            return vertical
                ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                : new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        /// <summary>Rows one under another (or side by side), a grid filling SpanCount columns per row.</summary>
        internal override void OnLayoutChildren()
        {
            var spans = (_layoutManager as GridLayoutManager)?.SpanCount ?? 1;
            var horizontal = (_layoutManager as LinearLayoutManager)?.Orientation == Horizontal;
            var contentWidth = Width - PaddingLeft - PaddingRight;
            var contentHeight = Height - PaddingTop - PaddingBottom;
            var cellWidth = horizontal ? contentWidth : contentWidth / Math.Max(1, spans);
            var position = 0;
            var offset = horizontal ? PaddingLeft : PaddingTop;
            var rowSize = 0;
            foreach (var child in Children)
            {
                var margins = Margins(child);
                var width = Resolve(child.LayoutParameters?.Width ?? ViewGroup.LayoutParams.MatchParent, cellWidth - margins.Left - margins.Right, child.WrapWidth);
                var height = Resolve(child.LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent, contentHeight - margins.Top - margins.Bottom, child.WrapHeight);
                // A horizontal layout puts every child in a single row and ignores SpanCount.
                // Android's horizontal GridLayoutManager stacks SpanCount rows in each column.
                // ReverseLayout is ignored in both directions.
                if (horizontal)
                {
                    child.LayoutAt(offset + margins.Left, PaddingTop + margins.Top, width, height);
                    offset += width + margins.Left + margins.Right;
                    continue;
                }

                var column = position % Math.Max(1, spans);
                child.LayoutAt(PaddingLeft + column * cellWidth + margins.Left, offset + margins.Top, width, height);
                rowSize = Math.Max(rowSize, height + margins.Top + margins.Bottom);
                position++;
                if (column == spans - 1)
                {
                    offset += rowSize;
                    rowSize = 0;
                }
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            public View ItemView { get; }

            internal int Position = NoPosition;

            public int AdapterPosition => Position;

            /// <summary>
            /// Both positions always equal the last bound position. On Android they can differ
            /// while adapter updates are pending, and AdapterPosition can then be NoPosition.
            /// </summary>
            public int LayoutPosition => Position;

            public int ItemViewType { get; internal set; }

            public long ItemId { get; internal set; } = -1;

            public bool IsRecyclable { get; private set; } = true;

            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;

            public override string ToString() => GetType().Name + "{position=" + Position + " type=" + ItemViewType + "}";
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();
            private readonly List<AdapterDataObserver> _dataObservers = new List<AdapterDataObserver>();

            public abstract int ItemCount { get; }

            public bool HasStableIds { get; set; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => -1;

            /// <summary>As on Android, the holder's view must not be in a parent yet.</summary>
            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                if (holder == null)
                {
                    throw new Java.Lang.IllegalStateException("OnCreateViewHolder returned null");
                }

                if (holder.ItemView.Parent != null)
                {
                    throw new Java.Lang.IllegalStateException("ViewHolder views must not be attached when created. Ensure that you are not passing 'true' to the attachToRoot parameter of LayoutInflater.inflate(..., boolean attachToRoot)");
                }

                holder.ItemViewType = viewType;
                return holder;
            }

            public void BindViewHolder(ViewHolder holder, int position)
            {
                holder.Position = position;
                if (HasStableIds)
                {
                    holder.ItemId = GetItemId(position);
                }

                // The payload list is always empty. A payload passed to NotifyItemChanged is
                // dropped, whereas Android hands the pending payloads to this overload.
                OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
            }

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => _dataObservers.Add(observer);

            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => _dataObservers.Remove(observer);

            public void NotifyDataSetChanged()
            {
                Relayout();
                _dataObservers.ToList().ForEach(o => o.OnChanged());
            }

            public void NotifyItemChanged(int position) => NotifyItemRangeChanged(position, 1);

            public void NotifyItemChanged(int position, Java.Lang.Object payload) => NotifyItemRangeChanged(position, 1);

            public void NotifyItemRangeChanged(int positionStart, int itemCount)
            {
                foreach (var recyclerView in Observers.ToArray())
                {
                    recyclerView.ItemsChanged(positionStart, itemCount);
                }

                _dataObservers.ToList().ForEach(o => o.OnItemRangeChanged(positionStart, itemCount));
            }

            public void NotifyItemInserted(int position) => NotifyItemRangeInserted(position, 1);

            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
                Relayout();
                _dataObservers.ToList().ForEach(o => o.OnItemRangeInserted(positionStart, itemCount));
            }

            public void NotifyItemRemoved(int position) => NotifyItemRangeRemoved(position, 1);

            public void NotifyItemRangeRemoved(int positionStart, int itemCount)
            {
                Relayout();
                _dataObservers.ToList().ForEach(o => o.OnItemRangeRemoved(positionStart, itemCount));
            }

            /// <summary>
            /// A move schedules a full layout like any structural change, with no move animation.
            /// The observers hear of a range of exactly one item.
            /// </summary>
            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                Relayout();
                _dataObservers.ToList().ForEach(o => o.OnItemRangeMoved(fromPosition, toPosition, 1));
            }

            private void Relayout()
            {
                foreach (var recyclerView in Observers.ToArray())
                {
                    recyclerView.ScheduleLayout();
                }
            }
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged()
            {
            }

            public virtual void OnItemRangeChanged(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeInserted(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeRemoved(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
            {
            }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;

            public int ChildCount => RecyclerView?.ChildCount ?? 0;

            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);

            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = RecyclerView.Horizontal;
        public const int Vertical = RecyclerView.Vertical;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }

        /// <summary>
        /// This value is stored but never read by the layout, so rows are never placed in reverse
        /// order.
        /// </summary>
        public bool ReverseLayout { get; set; }

        /// <summary>
        /// Every item is attached at once, so this is 0 whenever there are rows. It does not
        /// reflect scrolling, unlike Android.
        /// </summary>
        public int FindFirstVisibleItemPosition() => ChildCount > 0 ? 0 : RecyclerView.NoPosition;

        /// <summary>
        /// This is the last attached child, which here means the last item. It gives -1 when there
        /// are no rows, which matches NoPosition.
        /// </summary>
        public int FindLastVisibleItemPosition() => ChildCount - 1;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }
    }
}
