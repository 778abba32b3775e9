/*
 * Lays the row out in code inside a horizontal LinearLayout centred vertically. The owner sets
 * ActivityCommand after construction and shows or fills the public DetailTextView and ProgressBar.
 * Clicks are routed through OnClick.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Enhanced.Mobile.Android.Controls.ResideMenu
{
    /// <summary>
    /// One entry of the side menu: an icon, a title, and at its end a detail text (a count) or a
    /// spinner while that is not known; both of those are hidden until something shows them. A tap
    /// runs ActivityCommand.
    /// </summary>
    public class ResideMenuItem : LinearLayout
    {
        public ResideMenuItem(Context context, FontAwesome icon, string title)
            : base(context)
        {
            Orientation = Orientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);
            // Converts 12 dp to pixels for this screen: at a density of 2.0 that gives 24 px, used
            // on all four sides and as the icon's right margin.
            var padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, context.Resources.DisplayMetrics);
            SetPadding(padding, padding, padding, padding);

            var iconTextView = new TextView(context);
            iconTextView.SetTextColor(Color.White);
            iconTextView.SetTextSize(ComplexUnitType.Sp, 20);
            iconTextView.Awesomify(icon);
            AddView(iconTextView, new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) { RightMargin = padding });

            var titleTextView = new TextView(context) { Text = title };
            titleTextView.SetTextColor(Color.White);
            titleTextView.SetTextSize(ComplexUnitType.Sp, 18);
            // Width 0 with weight 1 makes the title take all the width left over by the
            // wrap-content views, pushing the detail and spinner to the row's end.
            AddView(titleTextView, new LayoutParams(0, LayoutParams.WrapContent, 1));

            // Gone rather than Invisible, so while hidden the detail and spinner take no space and
            // the title reaches the edge.
            DetailTextView = new TextView(context) { Visibility = ViewStates.Gone };
            DetailTextView.SetTextColor(Color.White);
            AddView(DetailTextView, new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

            ProgressBar = new ProgressBar(context) { Visibility = ViewStates.Gone };
            AddView(ProgressBar, new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

            Click += OnClick;
        }

        public TextView DetailTextView { get; }

        public ProgressBar ProgressBar { get; }

        public ICommand ActivityCommand { get; set; }

        private void OnClick(object sender, EventArgs e)
        {
            // With no ActivityCommand set, or when CanExecute(null) is false, a tap does nothing;
            // null is the only parameter ever passed.
            if (ActivityCommand != null && ActivityCommand.CanExecute(null))
            {
                ActivityCommand.Execute(null);
            }
        }
    }
}
