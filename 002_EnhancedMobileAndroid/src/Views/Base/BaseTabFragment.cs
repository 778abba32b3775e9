using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.ViewModels;
using Color = Android.Graphics.Color;

namespace Enhanced.Mobile.Android.Views.Base
{
    /// <summary>
    /// A screen of tabs: a tab strip over a pager with one page per tab. Subclasses name their tabs in
    /// AddTabs, each a fragment type shown with a view model it is given (usually one the tab bar's
    /// view model holds), with a tag, a title and an icon. The tabs are built again with the view.
    /// </summary>
    public abstract class BaseTabFragment<T> : BaseFragment<T>
        where T : BaseViewModel
    {
        private readonly List<TabInfo> _tabs = new List<TabInfo>();

        protected override int FragmentId => Resource.Layout.Page_BaseTabHost;

        private TabLayout TabLayout => View.FindViewById<TabLayout>(Resource.Id.main_tablayout);

        private ViewPager ViewPager => View.FindViewById<ViewPager>(Resource.Id.main_viewpager);

        /// <summary>
        /// Adds the tabs, in the order they show; args are this screen's arguments.
        /// </summary>
        protected abstract void AddTabs(Bundle args);

        /// <summary>
        /// The tab's page is a TFragment showing viewModel; it gets a copy of args as its arguments.
        /// </summary>
        protected void AddTab<TFragment>(string tag, string title, FontAwesome icon, Bundle args, object viewModel)
            where TFragment : Fragment
        {
            var request = new MvxViewModelInstanceRequest((IMvxViewModel)viewModel);
            _tabs.Add(new TabInfo(new MvxViewPagerFragmentInfo(title, tag, typeof(TFragment), request), icon, args));
        }

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            _tabs.Clear();
            AddTabs(Arguments);

            ViewPager.Adapter = new TabsAdapter(Context, ChildFragmentManager, _tabs);
            TabLayout.SetupWithViewPager(ViewPager);
            for (var index = 0; index < _tabs.Count; index++)
            {
                TabLayout.GetTabAt(index).SetCustomView(CreateTabView(_tabs[index]));
            }
        }

        /// <summary>
        /// Shows the tab with that tag; false when this screen has no such tab or no view yet.
        /// </summary>
        public bool SelectTab(string tag)
        {
            var index = _tabs.FindIndex(tab => tab.Info.Tag == tag);
            if (index < 0 || View == null)
            {
                return false;
            }

            ViewPager.CurrentItem = index;
            return true;
        }

        /// <summary>
        /// The tab's icon over its title.
        /// </summary>
        private View CreateTabView(TabInfo tab)
        {
            var tabView = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            tabView.SetGravity(GravityFlags.Center);

            var iconTextView = new TextView(Context) { Gravity = GravityFlags.Center };
            iconTextView.SetTextColor(Color.White);
            iconTextView.SetTextSize(ComplexUnitType.Sp, 18);
            iconTextView.Awesomify(tab.Icon);
            tabView.AddView(iconTextView);

            var titleTextView = new TextView(Context) { Text = tab.Info.Title, Gravity = GravityFlags.Center };
            titleTextView.SetTextColor(Color.White);
            tabView.AddView(titleTextView);

            return tabView;
        }

        private sealed class TabInfo
        {
            public TabInfo(MvxViewPagerFragmentInfo info, FontAwesome icon, Bundle args)
            {
                Info = info;
                Icon = icon;
                Args = args;
            }

            public MvxViewPagerFragmentInfo Info { get; }

            public FontAwesome Icon { get; }

            public Bundle Args { get; }
        }

        /// <summary>
        /// The pages of the tabs, each given its tab's arguments.
        /// </summary>
        private sealed class TabsAdapter : MvxFragmentStatePagerAdapter
        {
            private readonly IList<TabInfo> _tabs;

            public TabsAdapter(Context context, FragmentManager fragmentManager, IList<TabInfo> tabs)
                : base(context, fragmentManager, tabs.Select(tab => tab.Info))
            {
                _tabs = tabs.ToList();
            }

            public override Fragment GetItem(int position)
            {
                var fragment = base.GetItem(position);
                var args = _tabs[position].Args;
                if (args != null)
                {
                    fragment.Arguments = new Bundle(args);
                }

                return fragment;
            }
        }
    }
}
