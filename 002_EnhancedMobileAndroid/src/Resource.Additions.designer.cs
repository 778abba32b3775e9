#pragma warning disable 1591

// Resource ids that the code and the resource files name and the generated pieces lack, and the
// Styleable fields that Resource.Styleable.designer.cs assigns.
[assembly: global::Android.Runtime.ResourceDesigner("Enhanced.Mobile.Android.Resource", IsApplication = true)]

namespace Enhanced.Mobile.Android
{
	public partial class Resource
	{
		public class Color
		{
			public const int content_panel_background = 2130968576;
			public const int primary_dark = 2130968577;
			public const int white = 2130968578;
			public const int primary = 2130968579;
		}

		public class Dimension
		{
			public const int StandardPadding = 2131034112;
		}

		public partial class Drawable
		{
			public const int background = 2130837709;
			public const int EnhancedLogo = 2130837710;
			public const int GrayPressedShape = 2130837711;
			public const int ic_file_download_black_24dp = 2130837712;
			public const int icon_bookings = 2130837713;
			public const int icon_childobservation = 2130837714;
			public const int icon_galleryitem = 2130837715;
			public const int icon_observations = 2130837716;
			public const int menu_background = 2130837717;
			public const int ReleaseNotesImage = 2130837718;
		}

		public partial class Id
		{
			public const int ActionButton = 2131558806;
			public const int BackButton = 2131558807;
			public const int cellContainer = 2131558808;
			public const int clickable = 2131558809;
			public const int CustomStatusBar = 2131558810;
			public const int DarkOverlay = 2131558811;
			public const int dateText = 2131558812;
			public const int detail = 2131558813;
			public const int disclosure = 2131558814;
			public const int download_button = 2131558815;
			public const int EnrolIconTextView = 2131558816;
			public const int EnrolTextTextView = 2131558817;
			public const int EnrolTitleTextView = 2131558818;
			public const int fragment_notopic_linearlayout = 2131558819;
			public const int fragment_notopic_textview = 2131558820;
			public const int fragment_recyclerview = 2131558821;
			public const int headerRow = 2131558822;
			public const int IconTextView = 2131558823;
			public const int ImagePager = 2131558824;
			public const int ImagePagerIndicator = 2131558825;
			public const int images_source_viewpager = 2131558826;
			public const int label = 2131558827;
			public const int leftButton = 2131558828;
			public const int Logo = 2131558829;
			public const int mainRecyclerView = 2131558830;
			public const int MainFragmentContainer = 2131558831;
			public const int MenuButton = 2131558832;
			public const int NavigationTitle = 2131558833;
			public const int noItems = 2131558834;
			public const int noItemsCard = 2131558835;
			public const int ObvitroIconTextView = 2131558836;
			public const int ObvitroTextTextView = 2131558837;
			public const int ObvitroTitleTextView = 2131558838;
			public const int ProgressBar = 2131558839;
			public const int progressBar = 2131558840;
			public const int recyclerView = 2131558841;
			public const int recyclerview = 2131558842;
			public const int refreshLayout = 2131558843;
			public const int ReleaseNotesText = 2131558844;
			public const int rightButton = 2131558845;
			public const int ScreenshotImage = 2131558846;
			public const int screenTitle = 2131558847;
			public const int searchView = 2131558848;
			public const int share_button = 2131558849;
			public const int Spinner = 2131558850;
			public const int statusBar = 2131558851;
			public const int SubtitleTextView = 2131558852;
			public const int swipe_refresh_layout = 2131558853;
			public const int SwitchView = 2131558854;
			public const int titleLayout = 2131558855;
			public const int TitleTextView = 2131558856;
			public const int TopBar = 2131558857;
			public const int uiSwitch = 2131558858;
			public const int Value1TextView = 2131558859;
		}

		public partial class Layout
		{
			public const int AcknowledgementsRowView = 2130903214;
			public const int CalendarDayView = 2130903215;
			public const int CalendarMonthView = 2130903216;
			public const int DailyJournalsView = 2130903217;
			public const int FiltersView = 2130903218;
			public const int FrameLayoutFullScreen = 2130903219;
			public const int GetStartedView = 2130903220;
			public const int ImageLayout = 2130903221;
			public const int ListFragment = 2130903222;
			public const int ListTaskCell = 2130903223;
			public const int obvitro_images_collection_view_fragment = 2130903224;
			public const int obvitro_images_preview_fragment = 2130903225;
			public const int obvitro_observation_children_view_fragment = 2130903226;
			public const int obvitro_observation_view_fragment = 2130903227;
			public const int ProgressBar = 2130903228;
			public const int Recyclerview = 2130903229;
			public const int ReleaseNotesView = 2130903230;
			public const int SettingsItemDisclosureLayout = 2130903231;
			public const int SettingsItemLayout = 2130903232;
			public const int SettingsItemSwitchLayout = 2130903233;
			public const int SettingsView = 2130903234;
			public const int SplashScreen = 2130903235;
			public const int view_navigation = 2130903236;
		}

		public partial class Styleable
		{
			public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMode, ActivityChooserView,
				AlertDialog, AnimatedStateListDrawableCompat, AnimatedStateListDrawableItem,
				AnimatedStateListDrawableTransition, AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout,
				AppCompatImageView, AppCompatSeekBar, AppCompatTextHelper, AppCompatTextView, AppCompatTheme,
				AreaSeries, Axis, BarSeries, BottomAppBar, BottomNavigationView, BottomSheetBehavior_Layout,
				ButtonBarLayout, CalendarCellState, CalendarTheme, CardView, CartesianAxis, CartesianCustomAnnotation,
				CartesianPlotBandAnnotation, CartesianStrokedAnnotation, CategoricalAxis, CategoricalSeries,
				CategoricalStrokedSeries, ChartAnnotation, ChartSeries, ChartTheme, Chip, ChipGroup,
				CirclePageIndicator, CollapsingToolbarLayout, CollapsingToolbarLayout_Layout, ColorStateListItem,
				CompoundButton, CoordinatorLayout, CoordinatorLayout_Layout, DateTimeCategoricalAxis,
				DateTimeContinuousAxis, DesignTheme, DrawerArrowToggle, FloatingActionButton,
				FloatingActionButton_Behavior_Layout, FlowLayout, FontFamily, FontFamilyFont, ForegroundLinearLayout,
				GradientColor, GradientColorItem, LineAxis, LinePageIndicator, LinearLayoutCompat,
				LinearLayoutCompat_Layout, ListPopupWindow, LoadingImageView, MaterialButton, MaterialCardView,
				MaterialComponentsTheme, MenuGroup, MenuItem, MenuView, MvxBinding, MvxControl, MvxExpandableListView,
				MvxListView, MvxRecyclerView, NavigationView, PointerLayout, PopupWindow, PopupWindowBackgroundState,
				ProgressWheel, RadCalendarView, RadChartViewBase, RadScrollView, RadScrollViewTheme, RadSegmentedView,
				RangeBarSeries, RecycleListView, RecyclerView, ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout,
				SearchView, SignInButton, Snackbar, SnackbarLayout, Spinner, StateListDrawable, StateListDrawableItem,
				SwitchCompat, TabItem, TabLayout, TextAppearance, TextInputLayout, ThemeEnforcement,
				TitlePageIndicator, Toolbar, UnderlinePageIndicator, View, ViewBackgroundHelper, ViewPagerIndicator,
				ViewStubCompat;
		}
	}
}
#pragma warning restore 1591
