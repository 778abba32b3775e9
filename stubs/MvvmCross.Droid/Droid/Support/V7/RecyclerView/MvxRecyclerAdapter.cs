// Stand-in for MvvmCross's recycler adapter (written from this app's calls): rows for the items of
// ItemsSource, following its CollectionChanged. Each row is inflated from the item template with a binding
// context of its own (so the template's MvxBind attributes read the row's item) and gets its item as data
// context; a tap on a row runs ItemClick with the row's item. Subclasses pick their own holders and view types.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Extensions;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidRecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public class MvxRecyclerAdapter : AndroidRecyclerView.Adapter
    {
        private IEnumerable _itemsSource;
        private INotifyCollectionChanged _observedCollection;
        private ICommand _itemClick;

        public MvxRecyclerAdapter()
            : this(null)
        {
        }

        /// <summary>
        /// <paramref name="bindingContext"/> (that of the view the list is in) supplies the inflater rows are
        /// inflated with; without one, the list's own context does.
        /// </summary>
        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext ?? MvxAndroidBindingContextHelpers.Current();
        }

        public IMvxAndroidBindingContext BindingContext { get; }

        public IMvxTemplateSelector ItemTemplateSelector { get; set; }

        /// <summary>
        /// Run with the tapped row's item.
        /// </summary>
        public ICommand ItemClick
        {
            get => _itemClick;
            set
            {
                if (ReferenceEquals(_itemClick, value))
                {
                    return;
                }

                _itemClick = value;
                NotifyDataSetChanged();
            }
        }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                {
                    return;
                }

                if (_observedCollection != null)
                {
                    _observedCollection.CollectionChanged -= OnItemsSourceCollectionChanged;
                    _observedCollection = null;
                }

                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged observable)
                {
                    _observedCollection = observable;
                    _observedCollection.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource.Count();

        public virtual object GetItem(int position)
        {
            return _itemsSource.ElementAt(position);
        }

        public override int GetItemViewType(int position)
        {
            return TemplateSelector.GetItemViewType(GetItem(position));
        }

        public override AndroidRecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext?.LayoutInflaterHolder);
            var view = itemBindingContext.BindingInflate(TemplateSelector.GetItemLayoutId(viewType), parent, false);
            return new MvxRecyclerViewHolder(view, itemBindingContext);
        }

        public override void OnBindViewHolder(AndroidRecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (MvxRecyclerViewHolder)holder;
            viewHolder.Click = ItemClick;
            viewHolder.DataContext = GetItem(position);
        }

        private IMvxTemplateSelector TemplateSelector =>
            ItemTemplateSelector ?? throw new InvalidOperationException($"{GetType().Name} has no item template: set ItemTemplateId (or ItemTemplateSelector).");

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!MainLoop.IsMainThread)
            {
                MainLoop.Post(NotifyDataSetChanged);
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add when e.NewStartingIndex >= 0:
                    NotifyItemRangeInserted(e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Remove when e.OldStartingIndex >= 0:
                    NotifyItemRangeRemoved(e.OldStartingIndex, e.OldItems.Count);
                    break;
                case NotifyCollectionChangedAction.Replace when e.NewStartingIndex >= 0:
                    NotifyItemRangeChanged(e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Move when e.OldItems.Count == 1:
                    NotifyItemMoved(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                default:
                    NotifyDataSetChanged();
                    break;
            }
        }
    }
}
