/*
 * A horizontal scroll view with hidden scroll bars. It holds month views in a horizontal
 * LinearLayout, each as wide as the display. CurrentMonthIndex selects a month.
 * ResetScrollPosition jumps to it, while MoveNext and MovePrevious step the index by one and
 * animate ScrollX there. IsScrolling stays set until the animation ends. Its own touch handling is
 * disabled, so the caller drives all movement.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.ViewModels.Enrol;

namespace Enhanced.Mobile.Android.Controls.Calendar
{
    public sealed class ScrollableContainer
        : HorizontalScrollView
    {
        private readonly LayoutInflater _layoutInflater;
        private readonly LinearLayout _viewContainer;
        private readonly IList<MonthView> _monthViews = new List<MonthView>();

        public ScrollableContainer(Context context)
            : base(context)
        {
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;

            _layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            _viewContainer = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal,
            };
            AddView(_viewContainer);
            _viewContainer.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
            _viewContainer.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
        }

        public void CreateMonthView(MonthViewModel monthViewModel)
        {
            // Inflated without attaching, then added explicitly after its width is set.
            var monthView = (MonthView) _layoutInflater.Inflate(Resource.Layout.CalendarMonthView, _viewContainer, false);
            monthView.Initialise();
            monthView.DataContext = monthViewModel;
            // Display width in pixels, so each month fills one screen-wide page and month i starts
            // at i times that width.
            var windowWidth = Resources.DisplayMetrics.WidthPixels;
            monthView.LayoutParameters.Width = windowWidth;
            monthView.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
            _viewContainer.AddView(monthView);
            // Kept in creation order, which matches the order of children in the container.
            _monthViews.Add(monthView);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var monthView in _monthViews)
                {
                    monthView.Dispose();
                }
                _viewContainer.Dispose();
                _layoutInflater.Dispose();
            }

            base.Dispose(disposing);
        }

        public bool IsScrolling { get; private set; }
        public int CurrentMonthIndex { get; set; }

        public void ResetScrollPosition()
        {
            // Posted so the month's X position is read after pending layout has run.
            Post(() => ScrollX = GetMonthX(CurrentMonthIndex));
        }

        public MonthView MoveNext()
        {
            // At the last month the index stays put, the scroll snaps back and null tells the
            // caller nothing changed.
            if (CurrentMonthIndex + 1 == _monthViews.Count)
            {
                ResetScrollPosition();
                return null;
            }
            CurrentMonthIndex++;

            var newX = GetMonthX(CurrentMonthIndex);
            AnimateScrollXTo(newX);

            return _monthViews[CurrentMonthIndex];
        }

        public MonthView MovePrevious()
        {
            // At the first month the index stays put, the scroll snaps back and null is returned.
            if (CurrentMonthIndex - 1 < 0)
            {
                ResetScrollPosition();
                return null;
            }
            CurrentMonthIndex--;

            var newX = GetMonthX(CurrentMonthIndex);
            AnimateScrollXTo(newX);

            return _monthViews[CurrentMonthIndex];
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Returning false stops the scroll view from scrolling itself on touch.
            return false;
        }

        private void AnimateScrollXTo(int xPos)
        {
            IsScrolling = true;
            // Animates the ScrollX property to the target over 100 ms.
            using (var animator = ObjectAnimator.OfInt(this, "ScrollX", xPos))
            {
                animator.SetDuration(100);
                animator.Start();
                // Clearing IsScrolling is posted after the animation ends, so CalendarView ignores
                // touches until the move finishes.
                animator.AnimationEnd += (_, __) => Post(() => IsScrolling = false);
            }
        }

        private int GetMonthX(int index)
        {
            // Left edge of the month within the container; with 1080 px months, index 2 gives
            // 2160.
            return (int) _monthViews[index].GetX();
        }
    }
}
