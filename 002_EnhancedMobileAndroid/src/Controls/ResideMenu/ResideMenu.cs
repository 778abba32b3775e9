using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Enhanced.Mobile.Android.Controls.ResideMenu
{
    /// <summary>
    /// The app's side menu. Attached to an activity it lies over the whole window, hidden until opened:
    /// open, it shows the items of one side in their sections (in the order of MenuSection) and shrinks
    /// the activity's content to the scale value; a tap on an item or outside the items closes it.
    /// While BlockMenu is set it does not open.
    /// </summary>
    public class ResideMenu : FrameLayout
    {
        private const float DefaultScaleValue = 0.5f;

        private readonly Dictionary<Direction, ScrollView> _menus = new Dictionary<Direction, ScrollView>();
        private readonly Dictionary<(Direction, MenuSection), LinearLayout> _sections = new Dictionary<(Direction, MenuSection), LinearLayout>();
        private View _content;
        private float _scaleValue = DefaultScaleValue;

        public enum Direction
        {
            Left,
            Right,
        }

        public enum MenuSection
        {
            Home,
            Enrol,
            Obvitro,
            Shared,
        }

        public ResideMenu(Context context)
            : base(context)
        {
            Visibility = ViewStates.Gone;
            Click += (s, e) => CloseMenu();
        }

        public bool IsOpened { get; private set; }

        public bool BlockMenu { get; set; }

        public void SetBackground(int resId)
        {
            SetBackgroundResource(resId);
        }

        /// <summary>
        /// Lays the menu over the activity's window, above its content.
        /// </summary>
        public void AttachToActivity(Activity activity)
        {
            _content = activity.FindViewById(global::Android.Resource.Id.Content);
            ((ViewGroup)activity.Window.DecorView).AddView(this, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
        }

        /// <summary>
        /// How far the content shrinks while the menu is open (0.5: to half its size).
        /// </summary>
        public void SetScaleValue(float scaleValue = DefaultScaleValue)
        {
            _scaleValue = scaleValue;
        }

        public void AddMenuItem(ResideMenuItem menuItem, MenuSection section, Direction direction)
        {
            GetSection(direction, section).AddView(menuItem, new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
            menuItem.Click += (s, e) => CloseMenu();
        }

        public void OpenMenu(Direction direction)
        {
            if (BlockMenu)
            {
                return;
            }

            foreach (var menu in _menus)
            {
                menu.Value.Visibility = menu.Key == direction ? ViewStates.Visible : ViewStates.Gone;
            }

            Visibility = ViewStates.Visible;
            ScaleContent(_scaleValue);
            IsOpened = true;
        }

        public void CloseMenu()
        {
            Visibility = ViewStates.Gone;
            ScaleContent(1f);
            IsOpened = false;
        }

        private void ScaleContent(float scale)
        {
            if (_content == null)
            {
                return;
            }

            _content.ScaleX = scale;
            _content.ScaleY = scale;
        }

        /// <summary>
        /// A side's list is made with its first item, with a container for every section in
        /// MenuSection order, so items appear grouped by section whatever order they are added in.
        /// </summary>
        private LinearLayout GetSection(Direction direction, MenuSection section)
        {
            if (!_menus.ContainsKey(direction))
            {
                var list = new LinearLayout(Context) { Orientation = Orientation.Vertical };
                foreach (MenuSection menuSection in Enum.GetValues(typeof(MenuSection)))
                {
                    var sectionLayout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
                    list.AddView(sectionLayout, new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
                    _sections[(direction, menuSection)] = sectionLayout;
                }

                var menu = new ScrollView(Context) { Visibility = ViewStates.Gone };
                menu.AddView(list, new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
                var gravity = direction == Direction.Right ? GravityFlags.Right : GravityFlags.Left;
                AddView(menu, new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent, gravity | GravityFlags.CenterVertical));
                _menus[direction] = menu;
            }

            return _sections[(direction, section)];
        }
    }
}
