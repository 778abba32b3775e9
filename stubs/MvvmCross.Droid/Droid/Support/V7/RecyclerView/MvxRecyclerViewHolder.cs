// Stand-in for MvvmCross's recycler view holder (written from this app's calls): a row with its own binding
// context, whose data context is the row's item; bindings made on the holder (CreateBindingSet) follow it.
// A tap on the row calls OnItemViewClick, which runs Click (the adapter's ItemClick) with the item.
using System;
using System.Windows.Input;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidRecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public class MvxRecyclerViewHolder : AndroidRecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView)
        {
            BindingContext = context;
            itemView.Click += OnItemViewClick;
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public ICommand Click { get; set; }

        protected virtual void OnItemViewClick(object sender, EventArgs e)
        {
            var item = DataContext;
            if (Click != null && Click.CanExecute(item))
            {
                Click.Execute(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ItemView.Click -= OnItemViewClick;
                BindingContext?.ClearAllBindings();
            }

            base.Dispose(disposing);
        }
    }
}
