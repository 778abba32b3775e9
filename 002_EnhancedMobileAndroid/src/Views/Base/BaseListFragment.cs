/*
 * Base fragment for searchable lists. AdditionalSetup points the layout's search view at this
 * fragment as its query listener and gives the recycler view a vertical linear layout with a task
 * cell template. Subclasses do the actual filtering in OnQueryTextChange.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Droid.Support.V7.RecyclerView;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Enhanced.Mobile.Android.Views.Base
{
    public abstract class BaseListFragment<T> : BaseFragment<T>, SearchView.IOnQueryTextListener
        where T : BaseViewModel
    {
        protected override int FragmentId => Resource.Layout.ListFragment;

        public override bool HasAccessToMenu => true;

        /// <summary>
        /// These lookups run on each access against the fragment's View, so they work only once
        /// that view exists.
        /// </summary>
        protected MvxRecyclerView RecyclerView => View.FindViewById<MvxRecyclerView>(Resource.Id.mainRecyclerView);
        protected TextView NoItemsTextView => View.FindViewById<TextView>(Resource.Id.noItems);
        protected LinearLayout NoItemsLayout => View.FindViewById<LinearLayout>(Resource.Id.noItemsCard);


        SearchView SearchView => View.FindViewById<SearchView>(Resource.Id.searchView);

        protected override void AdditionalSetup(global::Android.OS.Bundle savedInstanceState)
        {
            SearchView.QueryHint = "Search";
            SearchView.SetOnQueryTextListener(this);
            SearchView.SetIconifiedByDefault(false);
            SearchView.Iconified = true;
            // Clearing focus keeps the search field from taking input focus when the list first
            // appears.
            SearchView.ClearFocus();

            var layoutManager = new LinearLayoutManager(Activity);

            RecyclerView.SetLayoutManager(layoutManager);
            RecyclerView.ItemTemplateId = Resource.Layout.ListTaskCell;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Returning false leaves submission to the search view's own handling; filtering
            // happens as the text changes.
            return false;
        }

        /// <summary>
        /// Called on each edit to the search text; the result tells the search view whether the
        /// change was handled.
        /// </summary>
        public abstract bool OnQueryTextChange(string newText);
    }
}
