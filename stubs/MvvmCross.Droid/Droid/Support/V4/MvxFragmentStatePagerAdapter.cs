// Stand-in for MvvmCross's fragment pager adapter (written from this app's calls): one page per
// MvxViewPagerFragmentInfo; a page's fragment is made when the pager asks for it, with the view model of the
// page's request (the request's instance, or a new one), and carries the page's title and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.App;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragmentStatePagerAdapter : FragmentStatePagerAdapter
    {
        public MvxFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, IEnumerable<MvxViewPagerFragmentInfo> fragments)
            : base(fragmentManager)
        {
            Fragments = fragments.ToList();
        }

        public IList<MvxViewPagerFragmentInfo> Fragments { get; }

        public override int Count => Fragments.Count;

        public override Fragment GetItem(int position)
        {
            var info = Fragments[position];
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is IMvxAndroidView view)
            {
                view.ViewModel = MvxViewModelRequests.Load(info.Request);
            }

            return fragment;
        }

        /// <summary>Each page is tagged with its info's tag, so that a pager made again shows the fragments kept.</summary>
        protected override string GetTag(int position) => Fragments[position].Tag;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(Fragments[position].Title);
        }
    }

    /// <summary>
    /// One page of a fragment pager: its title, tag, fragment type and the request for its view model.
    /// </summary>
    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; }

        public string Tag { get; }

        public Type FragmentType { get; }

        public MvxViewModelRequest Request { get; }
    }
}
