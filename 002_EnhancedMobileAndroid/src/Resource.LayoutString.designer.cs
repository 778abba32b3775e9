#pragma warning disable 1591

namespace Enhanced.Mobile.Android {
	
	
	/// <summary>Auto-generated class from a resource file. DO NOT EDIT.</summary>
	public partial class Resource {
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_menu_item_layout = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_layout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_mode_bar = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_close_item_material = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int abc_activity_chooser_view = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view_list_item = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int abc_alert_dialog_button_bar_material = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_material = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int abc_alert_dialog_title_material = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int abc_cascading_menu_item_layout = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int abc_dialog_title_material = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int abc_expanded_menu_layout = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_checkbox = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_icon = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int abc_list_menu_item_layout = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int abc_list_menu_item_radio = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int abc_popup_menu_header_item_layout = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int abc_popup_menu_item_layout = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_content_include = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_screen_simple = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_screen_simple_overlay_action_mode = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_screen_toolbar = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_search_dropdown_item_icons_2line = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int abc_search_view = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int abc_select_dialog_material = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int abc_tooltip = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int activity_webview = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int androidnativezoomview_scrollbars = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int BottomTabLayout = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int browser_actions_context_menu_page = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int browser_actions_context_menu_row = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int calendar_agenda_appointment_view = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int calendar_agenda_day_view = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int calendar_agenda_month_view = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int calendar_agenda_week_view = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int calendar_all_day_event_view = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int calendar_day_event_view = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int Control_AcknowledgementsListItem = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int Control_BaseListItem = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int Control_CalendarCell = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int Control_CalendarMonth = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int Control_CommandLayout = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int Control_Custom_ActionBar = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int Control_FilterListItem = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int Control_ImageContainer = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int Control_ImagePager = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int Control_SettingDetailListItem = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int Control_SettingDisclosureListItem = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int Control_SettingSwitchListItem = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int Control_SingleTextView = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int Control_TextAndSubtitle = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int Control_TextIconAndProgressItem = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int Control_TextViewAndAccessory = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int Control_TwoTextViews = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int data_form_autocomplete_editor = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int data_form_checkbox_editor = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int data_form_date_editor = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int data_form_decimal_editor = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int data_form_default_group_layout = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int data_form_editor_header_layout_1 = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int data_form_editor_header_layout_2 = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int data_form_editor_layout_1 = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int data_form_editor_layout_2 = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int data_form_editor_validation_layout_1 = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int data_form_expandable_group_layout = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int data_form_group_layout = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int data_form_integer_editor = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int data_form_linear_layout = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int data_form_list_editor = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int data_form_list_editor_item = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int data_form_number_picker = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int data_form_rad_autocomplete_editor = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int data_form_radio_group_editor = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int data_form_root_layout = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int data_form_seek_bar_editor = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int data_form_segmented_editor = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int data_form_spinner_editor = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int data_form_spinner_item = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int data_form_switch_editor = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int data_form_text_editor = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int data_form_text_viewer = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int data_form_time_editor = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int data_form_toggle_button_editor = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int default_tooltip_content = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int default_tooltip_ohlc_content = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int default_tooltip_scatter_bubble_content = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int default_tooltip_scatter_content = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int default_trackball_content = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int default_trackball_item_content = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int design_bottom_navigation_item = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int design_bottom_sheet_dialog = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int design_layout_snackbar = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int design_layout_snackbar_include = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int design_layout_tab_icon = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int design_layout_tab_text = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int design_menu_item_action_area = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int design_navigation_item = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int design_navigation_item_header = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int design_navigation_item_separator = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int design_navigation_item_subheader = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int design_navigation_menu = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int design_navigation_menu_item = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int design_text_input_password_icon = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int drawer_blur_fade_layer = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int FlyoutContent = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int inline_event = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int legend_item_view = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int linear_layout = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int loading = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int loadingimage = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int loadingprogress = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int Main_Container = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int mtrl_layout_snackbar = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int mtrl_layout_snackbar_include = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int navigation_drawer_content = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int navigation_item_view = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int notification_action = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int notification_action_tombstone = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int notification_media_action = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int notification_media_cancel_action = 2130903161;
			
			// aapt resource value: 0x7f03007a
			public const int notification_template_big_media = 2130903162;
			
			// aapt resource value: 0x7f03007b
			public const int notification_template_big_media_custom = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int notification_template_big_media_narrow = 2130903164;
			
			// aapt resource value: 0x7f03007d
			public const int notification_template_big_media_narrow_custom = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int notification_template_custom_big = 2130903166;
			
			// aapt resource value: 0x7f03007f
			public const int notification_template_icon_group = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int notification_template_lines_media = 2130903168;
			
			// aapt resource value: 0x7f030081
			public const int notification_template_media = 2130903169;
			
			// aapt resource value: 0x7f030082
			public const int notification_template_media_custom = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int notification_template_part_chronometer = 2130903171;
			
			// aapt resource value: 0x7f030084
			public const int notification_template_part_time = 2130903172;
			
			// aapt resource value: 0x7f030085
			public const int number_picker = 2130903173;
			
			// aapt resource value: 0x7f030086
			public const int ohlc_trackball_item_content = 2130903174;
			
			// aapt resource value: 0x7f030087
			public const int on_demand_automatic = 2130903175;
			
			// aapt resource value: 0x7f030088
			public const int on_demand_manual = 2130903176;
			
			// aapt resource value: 0x7f030089
			public const int Page_BaseMvxListing = 2130903177;
			
			// aapt resource value: 0x7f03008a
			public const int Page_BaseTabHost = 2130903178;
			
			// aapt resource value: 0x7f03008b
			public const int Page_Calendar = 2130903179;
			
			// aapt resource value: 0x7f03008c
			public const int Page_Document = 2130903180;
			
			// aapt resource value: 0x7f03008d
			public const int Page_Filter = 2130903181;
			
			// aapt resource value: 0x7f03008e
			public const int Page_FormsTemplate = 2130903182;
			
			// aapt resource value: 0x7f03008f
			public const int Page_FullScreenDocument = 2130903183;
			
			// aapt resource value: 0x7f030090
			public const int Page_GetStarted = 2130903184;
			
			// aapt resource value: 0x7f030091
			public const int Page_ImagesPreview = 2130903185;
			
			// aapt resource value: 0x7f030092
			public const int Page_List = 2130903186;
			
			// aapt resource value: 0x7f030093
			public const int Page_RefresherDocument = 2130903187;
			
			// aapt resource value: 0x7f030094
			public const int Page_ReleaseNotes = 2130903188;
			
			// aapt resource value: 0x7f030095
			public const int Page_SignIn = 2130903189;
			
			// aapt resource value: 0x7f030096
			public const int Page_SplashScreen = 2130903190;
			
			// aapt resource value: 0x7f030097
			public const int popup_event = 2130903191;
			
			// aapt resource value: 0x7f030098
			public const int radchartbase = 2130903192;
			
			// aapt resource value: 0x7f030099
			public const int radextendedlistview_scrollbars = 2130903193;
			
			// aapt resource value: 0x7f03009a
			public const int radlegendcontrol = 2130903194;
			
			// aapt resource value: 0x7f03009b
			public const int range_trackball_item_content = 2130903195;
			
			// aapt resource value: 0x7f03009c
			public const int ResideMenu_Item = 2130903196;
			
			// aapt resource value: 0x7f03009d
			public const int ResideMenu_Menu = 2130903197;
			
			// aapt resource value: 0x7f03009e
			public const int RootLayout = 2130903198;
			
			// aapt resource value: 0x7f03009f
			public const int scrollview_scrollbars = 2130903199;
			
			// aapt resource value: 0x7f0300a0
			public const int select_dialog_item_material = 2130903200;
			
			// aapt resource value: 0x7f0300a1
			public const int select_dialog_multichoice_material = 2130903201;
			
			// aapt resource value: 0x7f0300a2
			public const int select_dialog_singlechoice_material = 2130903202;
			
			// aapt resource value: 0x7f0300a3
			public const int ShellContent = 2130903203;
			
			// aapt resource value: 0x7f0300a4
			public const int simple_empty_content = 2130903204;
			
			// aapt resource value: 0x7f0300a5
			public const int simple_group_header_item = 2130903205;
			
			// aapt resource value: 0x7f0300a6
			public const int simple_list_item = 2130903206;
			
			// aapt resource value: 0x7f0300a7
			public const int suggestion_item_layout = 2130903207;
			
			// aapt resource value: 0x7f0300a8
			public const int support_simple_spinner_dropdown_item = 2130903208;
			
			// aapt resource value: 0x7f0300a9
			public const int tab_item_view = 2130903209;
			
			// aapt resource value: 0x7f0300aa
			public const int table_layout = 2130903210;
			
			// aapt resource value: 0x7f0300ab
			public const int tooltip_container = 2130903211;
			
			// aapt resource value: 0x7f0300ac
			public const int trackball_container = 2130903212;
			
			// aapt resource value: 0x7f0300ad
			public const int trial_message = 2130903213;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class String {

			// aapt resource value: 0x7f080051
			public const int ApplicationName = 2131230801;

			// aapt resource value: 0x7f080050
			public const int Hello = 2131230800;

			// aapt resource value: 0x7f08005c
			public const int Page_SignIn_EmailHint = 2131230812;

			// aapt resource value: 0x7f08005e
			public const int Page_SignIn_ForgottenPassword = 2131230814;

			// aapt resource value: 0x7f08005d
			public const int Page_SignIn_PasswordHint = 2131230813;

			// aapt resource value: 0x7f08001a
			public const int abc_action_bar_home_description = 2131230746;
			
			// aapt resource value: 0x7f08001b
			public const int abc_action_bar_up_description = 2131230747;
			
			// aapt resource value: 0x7f08001c
			public const int abc_action_menu_overflow_description = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int abc_action_mode_done = 2131230749;
			
			// aapt resource value: 0x7f08001e
			public const int abc_activity_chooser_view_see_all = 2131230750;
			
			// aapt resource value: 0x7f08001f
			public const int abc_activitychooserview_choose_application = 2131230751;
			
			// aapt resource value: 0x7f080020
			public const int abc_capital_off = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int abc_capital_on = 2131230753;
			
			// aapt resource value: 0x7f080036
			public const int abc_font_family_body_1_material = 2131230774;
			
			// aapt resource value: 0x7f080037
			public const int abc_font_family_body_2_material = 2131230775;
			
			// aapt resource value: 0x7f080038
			public const int abc_font_family_button_material = 2131230776;
			
			// aapt resource value: 0x7f080039
			public const int abc_font_family_caption_material = 2131230777;
			
			// aapt resource value: 0x7f08003a
			public const int abc_font_family_display_1_material = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int abc_font_family_display_2_material = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int abc_font_family_display_3_material = 2131230780;
			
			// aapt resource value: 0x7f08003d
			public const int abc_font_family_display_4_material = 2131230781;
			
			// aapt resource value: 0x7f08003e
			public const int abc_font_family_headline_material = 2131230782;
			
			// aapt resource value: 0x7f08003f
			public const int abc_font_family_menu_material = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int abc_font_family_subhead_material = 2131230784;
			
			// aapt resource value: 0x7f080041
			public const int abc_font_family_title_material = 2131230785;
			
			// aapt resource value: 0x7f080022
			public const int abc_menu_alt_shortcut_label = 2131230754;
			
			// aapt resource value: 0x7f080023
			public const int abc_menu_ctrl_shortcut_label = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int abc_menu_delete_shortcut_label = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int abc_menu_enter_shortcut_label = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int abc_menu_function_shortcut_label = 2131230758;
			
			// aapt resource value: 0x7f080027
			public const int abc_menu_meta_shortcut_label = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int abc_menu_shift_shortcut_label = 2131230760;
			
			// aapt resource value: 0x7f080029
			public const int abc_menu_space_shortcut_label = 2131230761;
			
			// aapt resource value: 0x7f08002a
			public const int abc_menu_sym_shortcut_label = 2131230762;
			
			// aapt resource value: 0x7f08002b
			public const int abc_prepend_shortcut_label = 2131230763;
			
			// aapt resource value: 0x7f08002c
			public const int abc_search_hint = 2131230764;
			
			// aapt resource value: 0x7f08002d
			public const int abc_searchview_description_clear = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int abc_searchview_description_query = 2131230766;
			
			// aapt resource value: 0x7f08002f
			public const int abc_searchview_description_search = 2131230767;
			
			// aapt resource value: 0x7f080030
			public const int abc_searchview_description_submit = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int abc_searchview_description_voice = 2131230769;
			
			// aapt resource value: 0x7f080032
			public const int abc_shareactionprovider_share_with = 2131230770;
			
			// aapt resource value: 0x7f080033
			public const int abc_shareactionprovider_share_with_application = 2131230771;
			
			// aapt resource value: 0x7f080034
			public const int abc_toolbar_collapse_description = 2131230772;
			
			// aapt resource value: 0x7f080035
			public const int search_menu_title = 2131230773;

			// aapt resource value: 0x7f080053
			public const int app_name = 2131230803;
			
			// aapt resource value: 0x7f080042
			public const int appbar_scrolling_view_behavior = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int bottom_sheet_behavior = 2131230787;
			
			// aapt resource value: 0x7f080044
			public const int character_counter_content_description = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int character_counter_pattern = 2131230789;
			
			// aapt resource value: 0x7f080008
			public const int common_google_play_services_enable_button = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int common_google_play_services_enable_text = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int common_google_play_services_enable_title = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int common_google_play_services_install_button = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int common_google_play_services_install_text = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int common_google_play_services_install_title = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int common_google_play_services_notification_ticker = 2131230734;
			
			// aapt resource value: 0x7f080007
			public const int common_google_play_services_unknown_issue = 2131230727;
			
			// aapt resource value: 0x7f08000f
			public const int common_google_play_services_unsupported_text = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int common_google_play_services_update_button = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int common_google_play_services_update_text = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int common_google_play_services_update_title = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int common_google_play_services_updating_text = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int common_google_play_services_wear_update_text = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int common_open_on_phone = 2131230741;
			
			// aapt resource value: 0x7f080016
			public const int common_signin_button_text = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int common_signin_button_text_long = 2131230743;
			
			// aapt resource value: 0x7f080002
			public const int default_web_client_id = 2131230722;
			
			// aapt resource value: 0x7f080059
			public const int fab_scroll_shrink_grow_autohide_behavior = 2131230809;
			
			// aapt resource value: 0x7f080046
			public const int fab_transformation_scrim_behavior = 2131230790;
			
			// aapt resource value: 0x7f080047
			public const int fab_transformation_sheet_behavior = 2131230791;
			
			// aapt resource value: 0x7f080018
			public const int fcm_fallback_notification_channel_label = 2131230744;
			
			// aapt resource value: 0x7f080003
			public const int firebase_database_url = 2131230723;
			
			// aapt resource value: 0x7f080000
			public const int gcm_defaultSenderId = 2131230720;
			
			// aapt resource value: 0x7f080004
			public const int google_api_key = 2131230724;
			
			// aapt resource value: 0x7f080001
			public const int google_app_id = 2131230721;
			
			// aapt resource value: 0x7f080005
			public const int google_crash_reporting_api_key = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int google_storage_bucket = 2131230726;
			
			// aapt resource value: 0x7f080052
			public const int hello = 2131230802;
			
			// aapt resource value: 0x7f080048
			public const int hide_bottom_view_on_scroll_behavior = 2131230792;

			// aapt resource value: 0x7f08005b
			public const int library_name = 2131230811;
			
			// aapt resource value: 0x7f080054
			public const int list_view_default_empty_content = 2131230804;
			
			// aapt resource value: 0x7f080049
			public const int mtrl_chip_close_icon_content_description = 2131230793;
			
			// aapt resource value: 0x7f080055
			public const int on_demand_manual_button_busy = 2131230805;
			
			// aapt resource value: 0x7f080056
			public const int on_demand_manual_button_idle = 2131230806;
			
			// aapt resource value: 0x7f08004a
			public const int password_toggle_content_description = 2131230794;
			
			// aapt resource value: 0x7f08004b
			public const int path_password_eye = 2131230795;
			
			// aapt resource value: 0x7f08004c
			public const int path_password_eye_mask_strike_through = 2131230796;
			
			// aapt resource value: 0x7f08004d
			public const int path_password_eye_mask_visible = 2131230797;
			
			// aapt resource value: 0x7f08004e
			public const int path_password_strike_through = 2131230798;
			
			// aapt resource value: 0x7f08004f
			public const int status_bar_notification_info_overflow = 2131230799;
			
			// aapt resource value: 0x7f080019
			public const int title_activity_webview = 2131230745;
			
			// aapt resource value: 0x7f080057
			public const int trial_message = 2131230807;
			
			// aapt resource value: 0x7f080058
			public const int trial_message_caption = 2131230808;
			
			// aapt resource value: 0x7f08005a
			public const int view_scroll_translation_autohide_behavior = 2131230810;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
