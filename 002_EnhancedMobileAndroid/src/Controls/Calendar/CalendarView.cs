/*
 * A frame layout that shows months side by side in a horizontal scroll container, with a loading
 * overlay drawn above it. The constructor adds a full-size ScrollableContainer and then a
 * full-size RelativeLayout holding a centred indeterminate progress bar. StartLoading and
 * StopLoading fade that overlay in and out. Setting MonthViewModels builds one month view per
 * item, weakly subscribes to later additions and scrolls to CurrentMonthIndex. Every touch is
 * intercepted and handled in OnTouchEvent, which drags the container and, on release, steps one
 * month forward or back and runs MonthSelectedCommand with that month's view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross.WeakSubscription;

namespace Enhanced.Mobile.Android.Controls.Calendar
{
    public sealed class CalendarView
        : FrameLayout
    {
        private ObservableCollection<MonthViewModel> _monthViewModels;
        private IDisposable _monthViewModelsSubscription;
        private readonly ScrollableContainer _scrollableContainer;
        private readonly RelativeLayout _refresherLayout;
        /// <summary>
        /// Fraction of the measured width a drag must exceed before the container follows the
        /// finger; on a 1080 px view that is 54 px.
        /// </summary>
        private const float NO_ACTION_RANGE = 0.05f;
        /// <summary>
        /// Fraction of the width a released swipe must cover to change month; on a 1080 px view
        /// that is 216 px, and anything shorter snaps back.
        /// </summary>
        private const float CANCEL_RANGE = 0.2f;
        /// <summary>
        /// Null until the first Down event; OnTouchEvent ignores every other action while it is
        /// null.
        /// </summary>
        private float? _touchInitialXPosition;
        private float _touchNewXPosition;
        /// <summary>
        /// Scroll offset captured on Down, so drag distances are applied relative to where the
        /// gesture started.
        /// </summary>
        private int _initialScrollX;

        public CalendarView
        (
            Context context, 
            IAttributeSet attrs 
        ) :
            base(context, attrs)
        {
            // The container is added before the overlay, so the overlay draws on top of the
            // months.
            _scrollableContainer = new ScrollableContainer(Context);
            AddView(_scrollableContainer);
            _scrollableContainer.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            _scrollableContainer.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;

            _refresherLayout = new RelativeLayout(context);
            AddView(_refresherLayout);

            _refresherLayout.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            _refresherLayout.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;

            using (var contentPanelColor =
                new ColorDrawable(new global::Android.Graphics.Color(ContextCompat.GetColor(global::Android.App.Application.Context, Resource.Color.content_panel_background))))
            {
                _refresherLayout.Background = contentPanelColor;
            }

            var progressBar = new ProgressBar(context, null, global::Android.Resource.Attribute.ProgressBarStyle)
            {
                Indeterminate = true
            };
            _refresherLayout.AddView(progressBar);
            progressBar.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
            progressBar.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
            ((RelativeLayout.LayoutParams) progressBar.LayoutParameters).AddRule(LayoutRules.CenterInParent);
        }

        public ICommand MonthSelectedCommand { get; set; }

        public ObservableCollection<MonthViewModel> MonthViewModels
        {
            get => _monthViewModels;
            set
            {
                // The same collection returns early, so its month views are not built a second
                // time.
                if (_monthViewModels == value)
                {
                    return;
                }

                // Drops the old subscription so the previous collection no longer adds views here.
                if (_monthViewModelsSubscription != null)
                {
                    _monthViewModelsSubscription.Dispose();
                    _monthViewModelsSubscription = null;
                }

                _monthViewModels = value;
                if (_monthViewModels != null)
                {
                    // MvvmCross weak subscription, so the collection's change event does not keep
                    // this view alive.
                    _monthViewModelsSubscription =
                        _monthViewModels.WeakSubscribe(MonthViewModelsOnCollectionChanged);

                    foreach (var monthViewModel in _monthViewModels)
                    {
                        _scrollableContainer.CreateMonthView(monthViewModel);
                    }
                    // Starts at the last index and runs while i is at most CurrentMonthIndex. With
                    // 12 months and CurrentMonthIndex 11 it runs once, for item 11. With
                    // CurrentMonthIndex 3 it does not run.
                    for (var i = _monthViewModels.Count - 1; i <= CurrentMonthIndex; i++)
                    {
                        MonthSelectedCommand.Execute(_monthViewModels[i]);
                    }

                    // Posted by the container, so the jump to the current month happens after the
                    // new views are laid out.
                    _scrollableContainer.ResetScrollPosition();
                }
            }
        }

        private void MonthViewModelsOnCollectionChanged
        (
            object sender,
            NotifyCollectionChangedEventArgs eventArgs
        )
        {
            // Only additions are handled; any other change, such as a removal or reset, throws.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Builds the view for the added item; the container appends it after the
                    // existing months.
                    _scrollableContainer.CreateMonthView(_monthViewModels[eventArgs.NewStartingIndex]);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventArgs), eventArgs, null);
            }
        }

        public void MonthSelected(MonthView monthView)
        {
            // The view's DataContext is cast to the month model passed to the command; nothing
            // runs if no command is set.
            MonthSelectedCommand?.Execute((MonthViewModel)monthView.DataContext);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _scrollableContainer.Dispose();
                _refresherLayout.Dispose();
                _monthViewModelsSubscription?.Dispose();
                _monthViewModelsSubscription = null;
            }

            base.Dispose(disposing);
        }

        public void StartLoading(bool animated)
        {
            // Making the overlay visible is shared by both paths. When animated, the overlay fades
            // to full opacity over 500 ms and only becomes visible when the fade ends.
            var action = new Action(() => _refresherLayout.Visibility = ViewStates.Visible);
            if (animated)
            {
                var animate = _refresherLayout.Animate();
                animate.SetDuration(500);
                animate.Alpha(1);
                animate.WithEndAction(new Java.Lang.Runnable(action));
                animate.Start();
            }
            else
            {
                // An earlier StopLoading faded the overlay out, so it is made opaque again.
                _refresherLayout.Alpha = 1;
                action();
            }
        }

        public void StopLoading()
        {
            // Fades the overlay out over 500 ms, then sets it to Gone so it no longer takes space
            // or touches.
            var animate = _refresherLayout.Animate();
            animate.SetDuration(500);
            animate.Alpha(0);
            animate.WithEndAction(new Java.Lang.Runnable(() => _refresherLayout.Visibility = ViewStates.Gone));
            animate.Start();
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Always claiming the event keeps the whole gesture with this view rather than with
            // the month views inside it.
            OnTouchEvent(ev);
            return true;
        }

        public int CurrentMonthIndex
        {
            get => _scrollableContainer.CurrentMonthIndex;
            // Setting the index here does not move the scroll position; SetCurrentMonthIndex also
            // resets it.
            set => _scrollableContainer.CurrentMonthIndex = value;
        }

        public override bool OnTouchEvent(MotionEvent touchEvent)
        {
            // While a month change is animating, touches are consumed and ignored.
            if (_scrollableContainer.IsScrolling)
            {
                return true;
            }

            // Drops any event that arrives before a Down has set the starting position.
            if (!_touchInitialXPosition.HasValue && touchEvent.Action != MotionEventActions.Down)
            {
                return true;
            }

            switch (touchEvent.Action)
            {
                case MotionEventActions.Down:
                    _touchInitialXPosition = touchEvent.GetX();
                    // Snaps back to the current month first, so the baseline ScrollX is that
                    // month's left edge.
                    _scrollableContainer.ResetScrollPosition();
                    _initialScrollX = _scrollableContainer.ScrollX;
                    break;
                case MotionEventActions.Move:
                    _touchNewXPosition = touchEvent.GetX();
                    // Positive when the finger moves left. Down at x 600 and now at 400 gives 200,
                    // so the container scrolls 200 px to the right of its baseline, toward the
                    // next month.
                    var displacement = _touchInitialXPosition.Value - _touchNewXPosition;
                    // Float divided by the int width, so this is a fraction. A 40 px move on 1080
                    // px is about 0.037, which is under 0.05, so nothing moves.
                    if (Math.Abs(displacement) / MeasuredWidth * 1f < NO_ACTION_RANGE)
                    {
                        break;
                    }
                    _scrollableContainer.SmoothScrollTo(_initialScrollX + (int)displacement, 0);
                    break;
                case MotionEventActions.Cancel:
                    // Used when the touch event is intercepted, this way the touch events return to the same position.
                    _touchNewXPosition = _touchInitialXPosition.Value;
                    _scrollableContainer.ResetScrollPosition();
                    break;
                case MotionEventActions.Up:
                    _touchNewXPosition = touchEvent.GetX();
                    // A 150 px release on 1080 px is about 0.14, which snaps back; a 300 px
                    // release is about 0.28, which changes month.
                    if (Math.Abs(_touchInitialXPosition.Value - _touchNewXPosition) / MeasuredWidth * 1f < CANCEL_RANGE)
                    {
                        _scrollableContainer.ResetScrollPosition();
                        break;
                    }

                    MonthView monthView = null;
                    // Finger ended left of its start, so the next month is shown; right of it, the
                    // previous one. At either end the container returns null and no command runs.
                    if (_touchNewXPosition < _touchInitialXPosition)
                    {
                        monthView = _scrollableContainer.MoveNext();
                    }
                    else if (_touchNewXPosition > _touchInitialXPosition)
                    {
                        monthView = _scrollableContainer.MovePrevious();
                    }

                    if (monthView != null)
                    {
                        MonthSelected(monthView);
                    }

                    break;
            }

            // Every handled event is also passed to the container, whose own OnTouchEvent returns
            // false.
            _scrollableContainer.DispatchTouchEvent(touchEvent);
            return true;
        }

        public void SetCurrentMonthIndex(int monthViewModelIndex)
        {
            _scrollableContainer.CurrentMonthIndex = monthViewModelIndex;
            _scrollableContainer.ResetScrollPosition();
        }
    }
}
