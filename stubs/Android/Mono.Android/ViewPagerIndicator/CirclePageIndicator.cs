// Stand-in for Cheesebaron's ViewPagerIndicator CirclePageIndicator: a dot per page of a ViewPager, following
// the pager's current page; its colours and radius are kept (nothing is drawn).
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;

namespace DK.Ostebaronen.Droid.ViewPagerIndicator
{
    public class CirclePageIndicator : Android.Views.View, ViewPager.IOnPageChangeListener
    {
        private ViewPager _viewPager;

        public CirclePageIndicator(Context context) : base(context)
        {
        }

        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Color FillColor { get; set; }

        public Color PageColor { get; set; }

        public Color StrokeColor { get; set; }

        public float Radius { get; set; }

        public bool Snap { get; set; }

        public int CurrentPage { get; private set; }

        public int PageCount => _viewPager?.Adapter?.Count ?? 0;

        /// <summary>The pager must have its adapter already (the indicator reads the page count from it).</summary>
        public void SetViewPager(ViewPager view)
        {
            if (_viewPager == view)
            {
                return;
            }

            if (view.Adapter == null)
            {
                throw new Java.Lang.IllegalStateException("ViewPager does not have adapter instance.");
            }

            _viewPager?.SetOnPageChangeListener(null);
            _viewPager = view;
            _viewPager.SetOnPageChangeListener(this);
            CurrentPage = view.CurrentItem;
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            if (_viewPager == null)
            {
                throw new Java.Lang.IllegalStateException("ViewPager has not been bound.");
            }

            _viewPager.CurrentItem = item;
            CurrentPage = item;
        }

        /// <summary>
        /// This sets CurrentPage on every call, whatever Snap is; the library sets it only when
        /// Snap is on or the pager is idle.
        /// </summary>
        public void OnPageSelected(int position) => CurrentPage = position;

        /// <summary>
        /// This is empty here; the library records the scroll offset and redraws on each call.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }
    }
}
