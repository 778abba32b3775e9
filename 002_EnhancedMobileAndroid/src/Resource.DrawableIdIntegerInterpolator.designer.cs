#pragma warning disable 1591

namespace Enhanced.Mobile.Android {
	
	
	public partial class Resource {
		
		public partial class Drawable {
			
			public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
			
			public const int abc_action_bar_item_background_material = 2130837505;
			
			public const int abc_btn_borderless_material = 2130837506;
			
			public const int abc_btn_check_material = 2130837507;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2130837508;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2130837509;
			
			public const int abc_btn_colored_material = 2130837510;
			
			public const int abc_btn_default_mtrl_shape = 2130837511;
			
			public const int abc_btn_radio_material = 2130837512;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2130837513;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2130837514;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2130837515;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2130837516;
			
			public const int abc_cab_background_internal_bg = 2130837517;
			
			public const int abc_cab_background_top_material = 2130837518;
			
			public const int abc_cab_background_top_mtrl_alpha = 2130837519;
			
			public const int abc_control_background_material = 2130837520;
			
			public const int abc_dialog_material_background = 2130837521;
			
			public const int abc_edit_text_material = 2130837522;
			
			public const int abc_ic_ab_back_material = 2130837523;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2130837524;
			
			public const int abc_ic_clear_material = 2130837525;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2130837526;
			
			public const int abc_ic_go_search_api_material = 2130837527;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837528;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2130837529;
			
			public const int abc_ic_menu_overflow_material = 2130837530;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837531;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2130837532;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2130837533;
			
			public const int abc_ic_search_api_material = 2130837534;
			
			public const int abc_ic_star_black_16dp = 2130837535;
			
			public const int abc_ic_star_black_36dp = 2130837536;
			
			public const int abc_ic_star_black_48dp = 2130837537;
			
			public const int abc_ic_star_half_black_16dp = 2130837538;
			
			public const int abc_ic_star_half_black_36dp = 2130837539;
			
			public const int abc_ic_star_half_black_48dp = 2130837540;
			
			public const int abc_ic_voice_search_api_material = 2130837541;
			
			public const int abc_item_background_holo_dark = 2130837542;
			
			public const int abc_item_background_holo_light = 2130837543;
			
			public const int abc_list_divider_material = 2130837544;
			
			public const int abc_list_divider_mtrl_alpha = 2130837545;
			
			public const int abc_list_focused_holo = 2130837546;
			
			public const int abc_list_longpressed_holo = 2130837547;
			
			public const int abc_list_pressed_holo_dark = 2130837548;
			
			public const int abc_list_pressed_holo_light = 2130837549;
			
			public const int abc_list_selector_background_transition_holo_dark = 2130837550;
			
			public const int abc_list_selector_background_transition_holo_light = 2130837551;
			
			public const int abc_list_selector_disabled_holo_dark = 2130837552;
			
			public const int abc_list_selector_disabled_holo_light = 2130837553;
			
			public const int abc_list_selector_holo_dark = 2130837554;
			
			public const int abc_list_selector_holo_light = 2130837555;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2130837556;
			
			public const int abc_popup_background_mtrl_mult = 2130837557;
			
			public const int abc_ratingbar_indicator_material = 2130837558;
			
			public const int abc_ratingbar_material = 2130837559;
			
			public const int abc_ratingbar_small_material = 2130837560;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2130837561;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2130837562;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2130837563;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2130837564;
			
			public const int abc_scrubber_track_mtrl_alpha = 2130837565;
			
			public const int abc_seekbar_thumb_material = 2130837566;
			
			public const int abc_seekbar_tick_mark_material = 2130837567;
			
			public const int abc_seekbar_track_material = 2130837568;
			
			public const int abc_spinner_mtrl_am_alpha = 2130837569;
			
			public const int abc_spinner_textfield_background_material = 2130837570;
			
			public const int abc_switch_thumb_material = 2130837571;
			
			public const int abc_switch_track_mtrl_alpha = 2130837572;
			
			public const int abc_tab_indicator_material = 2130837573;
			
			public const int abc_tab_indicator_mtrl_alpha = 2130837574;
			
			public const int abc_text_cursor_material = 2130837575;
			
			public const int abc_text_select_handle_left_mtrl_dark = 2130837576;
			
			public const int abc_text_select_handle_left_mtrl_light = 2130837577;
			
			public const int abc_text_select_handle_middle_mtrl_dark = 2130837578;
			
			public const int abc_text_select_handle_middle_mtrl_light = 2130837579;
			
			public const int abc_text_select_handle_right_mtrl_dark = 2130837580;
			
			public const int abc_text_select_handle_right_mtrl_light = 2130837581;
			
			public const int abc_textfield_activated_mtrl_alpha = 2130837582;
			
			public const int abc_textfield_default_mtrl_alpha = 2130837583;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2130837584;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2130837585;
			
			public const int abc_textfield_search_material = 2130837586;
			
			public const int abc_vector_test = 2130837587;
			
			public const int added_centre = 2130837588;
			
			public const int autocomplete_bg_active = 2130837589;
			
			public const int autocomplete_bg_normal = 2130837590;
			
			public const int autocomplete_default_background = 2130837591;
			
			public const int autocomplete_focusable_bg = 2130837592;
			
			public const int avd_hide_password = 2130837593;
			
			public const int avd_show_password = 2130837594;
			
			public const int background_image = 2130837595;
			
			public const int bordered_box = 2130837596;
			
			public const int button_obvitro = 2130837597;
			
			public const int calendar_cell = 2130837598;
			
			public const int calendar_header_row = 2130837599;
			
			public const int CasualBookings = 2130837600;
			
			public const int common_full_open_on_phone = 2130837601;
			
			public const int common_google_signin_btn_icon_dark = 2130837602;
			
			public const int common_google_signin_btn_icon_dark_focused = 2130837603;
			
			public const int common_google_signin_btn_icon_dark_normal = 2130837604;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2130837605;
			
			public const int common_google_signin_btn_icon_disabled = 2130837606;
			
			public const int common_google_signin_btn_icon_light = 2130837607;
			
			public const int common_google_signin_btn_icon_light_focused = 2130837608;
			
			public const int common_google_signin_btn_icon_light_normal = 2130837609;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2130837610;
			
			public const int common_google_signin_btn_text_dark = 2130837611;
			
			public const int common_google_signin_btn_text_dark_focused = 2130837612;
			
			public const int common_google_signin_btn_text_dark_normal = 2130837613;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2130837614;
			
			public const int common_google_signin_btn_text_disabled = 2130837615;
			
			public const int common_google_signin_btn_text_light = 2130837616;
			
			public const int common_google_signin_btn_text_light_focused = 2130837617;
			
			public const int common_google_signin_btn_text_light_normal = 2130837618;
			
			public const int common_google_signin_btn_text_light_normal_background = 2130837619;
			
			public const int DailyJournals = 2130837620;
			
			public const int data_form_invalid_background = 2130837621;
			
			public const int data_form_invalid_icon = 2130837622;
			
			public const int data_form_list_item_states = 2130837623;
			
			public const int data_form_valid_background = 2130837624;
			
			public const int data_form_valid_icon = 2130837625;
			
			public const int dataform_number_picker_background = 2130837626;
			
			public const int design_bottom_navigation_item_background = 2130837627;
			
			public const int design_fab_background = 2130837628;
			
			public const int design_ic_visibility = 2130837629;
			
			public const int design_ic_visibility_off = 2130837630;
			
			public const int design_password_eye = 2130837631;
			
			public const int design_snackbar_background = 2130837632;
			
			public const int empty_state_bookings = 2130837633;
			
			public const int error_no_interwebs = 2130837634;
			
			public const int error_something_went_wrong = 2130837635;
			
			public const int events_popup_bg = 2130837636;
			
			public const int gingerbread_background = 2130837637;
			
			public const int googleg_disabled_color_18 = 2130837638;
			
			public const int googleg_standard_color_18 = 2130837639;
			
			public const int hamburger = 2130837640;
			
			public const int hmb = 2130837641;
			
			public const int ic_arrow_back = 2130837642;
			
			public const int ic_clear = 2130837643;
			
			public const int ic_collapse = 2130837644;
			
			public const int ic_collapse_dataform_group = 2130837645;
			
			public const int ic_errorstatus = 2130837646;
			
			public const int ic_expand = 2130837647;
			
			public const int ic_expand_dataform_group = 2130837648;
			
			public const int ic_mtrl_chip_checked_black = 2130837649;
			
			public const int ic_mtrl_chip_checked_circle = 2130837650;
			
			public const int ic_mtrl_chip_close_circle = 2130837651;
			
			public const int ic_successstatus = 2130837652;
			
			public const int ic_token_remove = 2130837653;
			
			public const int ic_token_remove_pressed = 2130837654;
			
			public const int Icon = 2130837655;
			
			public const int IconBeta = 2130837656;
			
			public const int Images = 2130837657;
			
			public const int list_item_selectable = 2130837658;
			
			public const int list_item_unselectable = 2130837659;
			
			public const int Logo = 2130837660;
			
			public const int menu_shared = 2130837661;
			
			public const int mission_impossible_error = 2130837662;
			
			public const int mtrl_snackbar_background = 2130837663;
			
			public const int mtrl_tabs_default_indicator = 2130837664;
			
			public const int navigation_empty_icon = 2130837665;
			
			public const int notification_action_background = 2130837666;
			
			public const int notification_bg = 2130837667;
			
			public const int notification_bg_low = 2130837668;
			
			public const int notification_bg_low_normal = 2130837669;
			
			public const int notification_bg_low_pressed = 2130837670;
			
			public const int notification_bg_normal = 2130837671;
			
			public const int notification_bg_normal_pressed = 2130837672;
			
			public const int notification_icon_background = 2130837673;
			
			public const int notification_tile_bg = 2130837674;
			
			public const int notify_panel_notification_icon_bg = 2130837675;
			
			public const int Observations = 2130837676;
			
			public const int pressable_item_background = 2130837677;
			
			public const int ReleaseNotes = 2130837678;
			
			public const int rounded_box = 2130837679;
			
			public const int roundedbg = 2130837680;
			
			public const int roundedbgdark = 2130837681;
			
			public const int selectable_item_background = 2130837682;
			
			public const int setup_direct_debit = 2130837683;
			
			public const int shade_bottom = 2130837684;
			
			public const int shade_corner = 2130837685;
			
			public const int shade_right = 2130837686;
			
			public const int splash = 2130837687;
			
			public const int tab_view_popup_background = 2130837688;
			
			public const int TelerikChatAuthor = 2130837689;
			
			public const int TelerikSendMessage = 2130837690;
			
			public const int TelerikTypingAuthors = 2130837691;
			
			public const int tooltip_frame_dark = 2130837692;
			
			public const int tooltip_frame_light = 2130837693;
			
			public const int vpi__tab_indicator = 2130837694;
			
			public const int vpi__tab_selected_focused_holo = 2130837695;
			
			public const int vpi__tab_selected_holo = 2130837696;
			
			public const int vpi__tab_selected_pressed_holo = 2130837697;
			
			public const int vpi__tab_unselected_focused_holo = 2130837698;
			
			public const int vpi__tab_unselected_holo = 2130837699;
			
			public const int vpi__tab_unselected_pressed_holo = 2130837700;
			
			public const int notification_template_icon_bg = 2130837701;
			
			public const int notification_template_icon_low_bg = 2130837702;
			
			public const int avd_hide_password_1 = 2130837703;
			
			public const int avd_hide_password_2 = 2130837704;
			
			public const int avd_hide_password_3 = 2130837705;
			
			public const int avd_show_password_1 = 2130837706;
			
			public const int avd_show_password_2 = 2130837707;
			
			public const int avd_show_password_3 = 2130837708;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			public const int ALT = 2131558467;
			
			public const int BetweenTicks = 2131558527;
			
			public const int Block = 2131558522;
			
			public const int Bottom = 2131558537;
			
			public const int CTRL = 2131558468;
			
			public const int Clip = 2131558530;
			
			public const int Cluster = 2131558539;
			
			public const int Custom_LeftButton = 2131558629;
			
			public const int Custom_RightButton = 2131558631;
			
			public const int Custom_Title = 2131558630;
			
			public const int Custom_TitleBar = 2131558628;
			
			public const int Date = 2131558542;
			
			public const int Day = 2131558543;
			
			public const int DayOfWeek = 2131558544;
			
			public const int DayOfYear = 2131558545;
			
			public const int FUNCTION = 2131558469;
			
			public const int Hidden = 2131558531;
			
			public const int Hour = 2131558546;
			
			public const int Inline = 2131558523;
			
			public const int Left = 2131558535;
			
			public const int META = 2131558470;
			
			public const int Millisecond = 2131558547;
			
			public const int Minute = 2131558548;
			
			public const int Month = 2131558519;
			
			public const int Multiline = 2131558533;
			
			public const int Multiple = 2131558516;
			
			public const int MvvmCrossTagId = 2131558436;
			
			public const int MvxBindingTagUnique = 2131558437;
			
			public const int None = 2131558524;
			
			public const int OnTicks = 2131558528;
			
			public const int OnTicksPadded = 2131558529;
			
			public const int Page_Base_RecyclerView = 2131558743;
			
			public const int Page_Introduction_ActionButton = 2131558757;
			
			public const int Page_Introduction_EnrolHeader = 2131558752;
			
			public const int Page_Introduction_EnrolIcon = 2131558751;
			
			public const int Page_Introduction_EnrolText = 2131558753;
			
			public const int Page_Introduction_ObvitroHeader = 2131558755;
			
			public const int Page_Introduction_ObvitroIcon = 2131558754;
			
			public const int Page_Introduction_ObvitroText = 2131558756;
			
			public const int Page_Introduction_ProgressSpinner = 2131558758;
			
			public const int Page_Logo = 2131558750;
			
			public const int Page_NoItemsLayout = 2131558748;
			
			public const int Page_NoItemsTextView = 2131558749;
			
			public const int Page_RecyclerView = 2131558745;
			
			public const int Page_Search = 2131558761;
			
			public const int Page_SignIn_Email = 2131558766;
			
			public const int Page_SignIn_EmailInputLayout = 2131558765;
			
			public const int Page_SignIn_ForgottenPassword = 2131558771;
			
			public const int Page_SignIn_Login = 2131558769;
			
			public const int Page_SignIn_Logo = 2131558764;
			
			public const int Page_SignIn_Password = 2131558768;
			
			public const int Page_SignIn_PasswordInputLayout = 2131558767;
			
			public const int Page_SignIn_ProgressSpinner = 2131558770;
			
			public const int Page_SwipeRefresh = 2131558746;
			
			public const int Quarter = 2131558549;
			
			public const int Range = 2131558517;
			
			public const int Right = 2131558536;
			
			public const int Rotate = 2131558534;
			
			public const int SHIFT = 2131558471;
			
			public const int SYM = 2131558472;
			
			public const int Second = 2131558550;
			
			public const int Single = 2131558518;
			
			public const int Stack = 2131558540;
			
			public const int Stack100 = 2131558541;
			
			public const int TimeOfDay = 2131558551;
			
			public const int Top = 2131558538;
			
			public const int Visible = 2131558532;
			
			public const int Week = 2131558520;
			
			public const int Year = 2131558521;
			
			public const int action0 = 2131558723;
			
			public const int action_bar = 2131558589;
			
			public const int action_bar_activity_content = 2131558401;
			
			public const int action_bar_container = 2131558588;
			
			public const int action_bar_root = 2131558584;
			
			public const int action_bar_spinner = 2131558402;
			
			public const int action_bar_subtitle = 2131558555;
			
			public const int action_bar_title = 2131558554;
			
			public const int action_container = 2131558720;
			
			public const int action_context_bar = 2131558590;
			
			public const int action_divider = 2131558727;
			
			public const int action_image = 2131558721;
			
			public const int action_menu_divider = 2131558403;
			
			public const int action_menu_presenter = 2131558404;
			
			public const int action_mode_bar = 2131558586;
			
			public const int action_mode_bar_stub = 2131558585;
			
			public const int action_mode_close_button = 2131558556;
			
			public const int action_text = 2131558722;
			
			public const int actions = 2131558736;
			
			public const int activity_chooser_view_content = 2131558557;
			
			public const int @add = 2131558456;
			
			public const int adjust_height = 2131558438;
			
			public const int adjust_width = 2131558439;
			
			public const int alertTitle = 2131558576;
			
			public const int all = 2131558509;
			
			public const int always = 2131558473;
			
			public const int areaText = 2131558683;
			
			public const int @async = 2131558510;
			
			public const int auto = 2131558444;
			
			public const int beginning = 2131558464;
			
			public const int blocking = 2131558511;
			
			public const int bookingCalendar = 2131558744;
			
			public const int bottom = 2131558478;
			
			public const int bottomtab_navarea = 2131558606;
			
			public const int bottomtab_tabbar = 2131558607;
			
			public const int browser_actions_header_text = 2131558609;
			
			public const int browser_actions_menu_item_icon = 2131558611;
			
			public const int browser_actions_menu_item_text = 2131558612;
			
			public const int browser_actions_menu_items = 2131558610;
			
			public const int browser_actions_menu_view = 2131558608;
			
			public const int bt_download = 2131558760;
			
			public const int bt_share = 2131558759;
			
			public const int buttonPanel = 2131558563;
			
			public const int cancel_action = 2131558724;
			
			public const int center = 2131558486;
			
			public const int center_horizontal = 2131558490;
			
			public const int center_vertical = 2131558491;
			
			public const int chart_data_point_content_container = 2131558803;
			
			public const int chart_layout_root = 2131558774;
			
			public const int chart_tooltip_category = 2131558675;
			
			public const int chart_tooltip_pointer = 2131558802;
			
			public const int chart_tooltip_value = 2131558676;
			
			public const int chart_trackball_category = 2131558684;
			
			public const int chart_trackball_value = 2131558686;
			
			public const int checkbox = 2131558583;
			
			public const int chronometer = 2131558732;
			
			public const int clip_horizontal = 2131558506;
			
			public const int clip_vertical = 2131558507;
			
			public const int closeText = 2131558679;
			
			public const int collapseActionView = 2131558474;
			
			public const int container = 2131558689;
			
			public const int content = 2131558579;
			
			public const int contentPanel = 2131558566;
			
			public const int control_calendar_cell_day = 2131558623;
			
			public const int control_calendar_cell_statusbar = 2131558624;
			
			public const int control_calendar_month_cellcontainer = 2131558626;
			
			public const int control_calendar_month_daytitlecontainer = 2131558625;
			
			public const int coordinator = 2131558690;
			
			public const int custom = 2131558573;
			
			public const int customPanel = 2131558572;
			
			public const int custom_status_bar = 2131558712;
			
			public const int dark = 2131558445;
			
			public const int data_form_autocomplete_editor = 2131558646;
			
			public const int data_form_checkbox_editor = 2131558647;
			
			public const int data_form_date_editor = 2131558648;
			
			public const int data_form_decimal_editor = 2131558649;
			
			public const int data_form_editor_container = 2131558657;
			
			public const int data_form_editor_group_container = 2131558652;
			
			public const int data_form_editor_image = 2131558654;
			
			public const int data_form_expandable_group_expand_button = 2131558660;
			
			public const int data_form_group_header = 2131558651;
			
			public const int data_form_group_header_container = 2131558650;
			
			public const int data_form_header_container = 2131558655;
			
			public const int data_form_integer_editor = 2131558661;
			
			public const int data_form_list_editor = 2131558662;
			
			public const int data_form_number_picker_editor = 2131558663;
			
			public const int data_form_rad_autocomplete_editor = 2131558664;
			
			public const int data_form_radio_group = 2131558665;
			
			public const int data_form_root_layout = 2131558666;
			
			public const int data_form_seekbar_editor = 2131558667;
			
			public const int data_form_spinner_editor = 2131558668;
			
			public const int data_form_switch_editor = 2131558669;
			
			public const int data_form_text_editor = 2131558670;
			
			public const int data_form_text_viewer = 2131558671;
			
			public const int data_form_text_viewer_header = 2131558653;
			
			public const int data_form_time_editor = 2131558672;
			
			public const int data_form_toggle_editor = 2131558673;
			
			public const int data_form_validation_container = 2131558658;
			
			public const int data_form_validation_icon = 2131558656;
			
			public const int data_form_validation_message_view = 2131558659;
			
			public const int datesContainer = 2131558615;
			
			public const int decor_content_parent = 2131558587;
			
			public const int default_activity_button = 2131558560;
			
			public const int design_bottom_sheet = 2131558692;
			
			public const int design_menu_item_action_area = 2131558697;
			
			public const int design_menu_item_action_area_stub = 2131558696;
			
			public const int design_menu_item_text = 2131558695;
			
			public const int design_navigation_view = 2131558694;
			
			public const int disableHome = 2131558450;
			
			public const int edit_query = 2131558591;
			
			public const int emptyContent = 2131558775;
			
			public const int end = 2131558465;
			
			public const int end_padder = 2131558738;
			
			public const int end_time_textview = 2131558617;
			
			public const int enterAlways = 2131558480;
			
			public const int enterAlwaysCollapsed = 2131558481;
			
			public const int event_details = 2131558619;
			
			public const int event_title = 2131558618;
			
			public const int exitUntilCollapsed = 2131558482;
			
			public const int expand_activities_button = 2131558558;
			
			public const int expanded_menu = 2131558582;
			
			public const int fill = 2131558503;
			
			public const int fill_horizontal = 2131558508;
			
			public const int fill_vertical = 2131558492;
			
			public const int filled = 2131558504;
			
			public const int @fixed = 2131558501;
			
			public const int flyoutcontent_appbar = 2131558700;
			
			public const int flyoutcontent_recycler = 2131558701;
			
			public const int forever = 2131558512;
			
			public const int ghost_view = 2131558410;
			
			public const int groupHeaderCollapseImage = 2131558795;
			
			public const int groupHeaderText = 2131558796;
			
			public const int group_divider = 2131558578;
			
			public const int highText = 2131558677;
			
			public const int home = 2131558405;
			
			public const int homeAsUp = 2131558451;
			
			public const int horizontal = 2131558514;
			
			public const int icon = 2131558562;
			
			public const int icon_group = 2131558737;
			
			public const int icon_only = 2131558441;
			
			public const int ifRoom = 2131558475;
			
			public const int image = 2131558559;
			
			public const int imageView = 2131558699;
			
			public const int info = 2131558733;
			
			public const int inline_event_end = 2131558703;
			
			public const int inline_event_start = 2131558702;
			
			public const int inline_event_title = 2131558704;
			
			public const int italic = 2131558513;
			
			public const int item_touch_helper_previous_elevation = 2131558400;
			
			public const int iv_background = 2131558782;
			
			public const int iv_icon = 2131558779;
			
			public const int iv_image = 2131558634;
			
			public const int iv_releaseNotes = 2131558763;
			
			public const int labeled = 2131558487;
			
			public const int largeLabel = 2131558688;
			
			public const int layout_left_menu = 2131558784;
			
			public const int layout_right_menu_enrol = 2131558786;
			
			public const int layout_right_menu_obvitro = 2131558787;
			
			public const int layout_right_menu_shared = 2131558788;
			
			public const int layout_top = 2131558711;
			
			public const int left = 2131558493;
			
			public const int legendItemIconView = 2131558705;
			
			public const int legendItemTitleView = 2131558706;
			
			public const int legendRecyclerView = 2131558777;
			
			public const int light = 2131558446;
			
			public const int line1 = 2131558428;
			
			public const int line3 = 2131558429;
			
			public const int listMode = 2131558447;
			
			public const int list_item = 2131558561;
			
			public const int ll_clickable = 2131558639;
			
			public const int loadingImage = 2131558709;
			
			public const int loadingProgressBar = 2131558707;
			
			public const int loadingProgressWheel = 2131558710;
			
			public const int lowText = 2131558680;
			
			public const int main_appbar = 2131558789;
			
			public const int main_tablayout = 2131558791;
			
			public const int main_toolbar = 2131558790;
			
			public const int main_viewpager = 2131558792;
			
			public const int main_container_overlay = 2131558717;
			
			public const int main_forms_fragment = 2131558747;
			
			public const int main_fragment = 2131558716;
			
			public const int masked = 2131558805;
			
			public const int media_actions = 2131558726;
			
			public const int menu_container = 2131558778;
			
			public const int message = 2131558604;
			
			public const int middle = 2131558466;
			
			public const int mini = 2131558498;
			
			public const int mtrl_child_content_container = 2131558420;
			
			public const int mtrl_internal_children_alpha_tag = 2131558421;
			
			public const int multiday_textview = 2131558614;
			
			public const int multiply = 2131558457;
			
			public const int navItemsLayout = 2131558718;
			
			public const int navigationItemText = 2131558719;
			
			public const int navigation_header_container = 2131558693;
			
			public const int never = 2131558476;
			
			public const int none = 2131558440;
			
			public const int normal = 2131558448;
			
			public const int notification_background = 2131558735;
			
			public const int notification_main_column = 2131558729;
			
			public const int notification_main_column_container = 2131558728;
			
			public const int number_picker_minus = 2131558740;
			
			public const int number_picker_plus = 2131558742;
			
			public const int number_picker_root = 2131558739;
			
			public const int number_picker_view = 2131558741;
			
			public const int openText = 2131558678;
			
			public const int outline = 2131558505;
			
			public const int parallax = 2131558496;
			
			public const int parentPanel = 2131558565;
			
			public const int parent_matrix = 2131558411;
			
			public const int pb_activity = 2131558781;
			
			public const int pb_command = 2131558627;
			
			public const int pb_image = 2131558635;
			
			public const int pb_progress = 2131558644;
			
			public const int pin = 2131558497;
			
			public const int popup_event_time = 2131558772;
			
			public const int popup_event_title = 2131558773;
			
			public const int progress_circular = 2131558406;
			
			public const int progress_horizontal = 2131558407;
			
			public const int ps_indicator = 2131558637;
			
			public const int radio = 2131558525;
			
			public const int renderSurface = 2131558776;
			
			public const int right = 2131558494;
			
			public const int right_icon = 2131558734;
			
			public const int right_side = 2131558730;
			
			public const int save_image_matrix = 2131558412;
			
			public const int save_non_transition_alpha = 2131558413;
			
			public const int save_scale_type = 2131558414;
			
			public const int sc_switch = 2131558642;
			
			public const int screen = 2131558458;
			
			public const int scroll = 2131558483;
			
			public const int scrollIndicatorDown = 2131558571;
			
			public const int scrollIndicatorUp = 2131558567;
			
			public const int scrollView = 2131558568;
			
			public const int scrollable = 2131558502;
			
			public const int search_badge = 2131558593;
			
			public const int search_bar = 2131558592;
			
			public const int search_button = 2131558594;
			
			public const int search_close_btn = 2131558599;
			
			public const int search_edit_frame = 2131558595;
			
			public const int search_go_btn = 2131558601;
			
			public const int search_mag_icon = 2131558596;
			
			public const int search_plate = 2131558597;
			
			public const int search_src_text = 2131558598;
			
			public const int search_voice_btn = 2131558602;
			
			public const int segmented = 2131558526;
			
			public const int select_dialog_listview = 2131558603;
			
			public const int selected = 2131558488;
			
			public const int shellcontent_appbar = 2131558793;
			
			public const int shellcontent_toolbar = 2131558794;
			
			public const int shortcut = 2131558580;
			
			public const int showCustom = 2131558452;
			
			public const int showHome = 2131558453;
			
			public const int showTitle = 2131558454;
			
			public const int smallLabel = 2131558687;
			
			public const int snackbar_action = 2131558422;
			
			public const int snackbar_text = 2131558423;
			
			public const int snap = 2131558484;
			
			public const int snapMargins = 2131558485;
			
			public const int spacer = 2131558564;
			
			public const int split_action_bar = 2131558408;
			
			public const int src_atop = 2131558459;
			
			public const int src_in = 2131558460;
			
			public const int src_over = 2131558461;
			
			public const int standard = 2131558442;
			
			public const int start = 2131558495;
			
			public const int start_time_textview = 2131558616;
			
			public const int status_bar_latest_event_content = 2131558725;
			
			public const int stretch = 2131558500;
			
			public const int submenuarrow = 2131558581;
			
			public const int submit_area = 2131558600;
			
			public const int suggestion_img = 2131558798;
			
			public const int suggestion_text = 2131558799;
			
			public const int sv_left_menu = 2131558783;
			
			public const int sv_right_menu = 2131558785;
			
			public const int switch_filter = 2131558633;
			
			public const int tabItemImageView = 2131558801;
			
			public const int tabItemTextView = 2131558800;
			
			public const int tabMode = 2131558449;
			
			public const int tag_transition_group = 2131558430;
			
			public const int tag_unhandled_key_event_manager = 2131558431;
			
			public const int tag_unhandled_key_listeners = 2131558432;
			
			public const int text = 2131558433;
			
			public const int text1 = 2131558797;
			
			public const int text2 = 2131558434;
			
			public const int textSpacerNoButtons = 2131558570;
			
			public const int textSpacerNoTitle = 2131558569;
			
			public const int textStart = 2131558499;
			
			public const int textViewStatus = 2131558708;
			
			public const int text_input_password_toggle = 2131558698;
			
			public const int textinput_counter = 2131558424;
			
			public const int textinput_error = 2131558425;
			
			public const int textinput_helper_text = 2131558426;
			
			public const int time = 2131558731;
			
			public const int title = 2131558435;
			
			public const int titleDividerNoCustom = 2131558577;
			
			public const int title_bar_back = 2131558713;
			
			public const int title_bar_right_menu = 2131558715;
			
			public const int title_bar_text = 2131558714;
			
			public const int title_template = 2131558575;
			
			public const int title_textview = 2131558613;
			
			public const int tooltip_content_container = 2131558674;
			
			public const int top = 2131558479;
			
			public const int topPanel = 2131558574;
			
			public const int touch_outside = 2131558691;
			
			public const int trackball_points_list = 2131558685;
			
			public const int transition_current_scene = 2131558415;
			
			public const int transition_layout_save = 2131558416;
			
			public const int transition_position = 2131558417;
			
			public const int transition_scene_layoutid_cache = 2131558418;
			
			public const int transition_transform = 2131558419;
			
			public const int triangle = 2131558552;
			
			public const int tv_content = 2131558620;
			
			public const int tv_count = 2131558780;
			
			public const int tv_description = 2131558622;
			
			public const int tv_disclosure = 2131558641;
			
			public const int tv_icon = 2131558632;
			
			public const int tv_label = 2131558640;
			
			public const int tv_releaseNotes = 2131558762;
			
			public const int tv_settingsTitle = 2131558638;
			
			public const int tv_subtitle = 2131558643;
			
			public const int tv_title = 2131558621;
			
			public const int tv_value = 2131558645;
			
			public const int underline = 2131558553;
			
			public const int uniform = 2131558462;
			
			public const int unlabeled = 2131558489;
			
			public const int up = 2131558409;
			
			public const int useLogo = 2131558455;
			
			public const int vertical = 2131558515;
			
			public const int view_offset_helper = 2131558427;
			
			public const int visible = 2131558804;
			
			public const int vp_images = 2131558636;
			
			public const int webview = 2131558605;
			
			public const int wide = 2131558443;
			
			public const int withText = 2131558477;
			
			public const int wrap_content = 2131558463;
			
			public const int xText = 2131558681;
			
			public const int yText = 2131558682;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131296257;
			
			public const int abc_config_activityShortDur = 2131296258;
			
			public const int app_bar_elevation_anim_duration = 2131296262;
			
			public const int bottom_sheet_slide_duration = 2131296263;
			
			public const int cancel_button_image_alpha = 2131296259;
			
			public const int config_tooltipAnimTime = 2131296260;
			
			public const int default_circle_indicator_orientation = 2131296272;
			
			public const int default_title_indicator_footer_indicator_style = 2131296273;
			
			public const int default_title_indicator_line_position = 2131296274;
			
			public const int default_underline_indicator_fade_delay = 2131296275;
			
			public const int default_underline_indicator_fade_length = 2131296276;
			
			public const int design_snackbar_text_max_lines = 2131296261;
			
			public const int design_tab_indicator_anim_duration_ms = 2131296264;
			
			public const int google_play_services_version = 2131296256;
			
			public const int hide_password_duration = 2131296265;
			
			public const int mtrl_btn_anim_delay_ms = 2131296266;
			
			public const int mtrl_btn_anim_duration_ms = 2131296267;
			
			public const int mtrl_chip_anim_duration = 2131296268;
			
			public const int mtrl_tab_indicator_anim_duration_ms = 2131296269;
			
			public const int show_password_duration = 2131296270;
			
			public const int status_bar_notification_info_maxnum = 2131296271;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			public const int mtrl_fast_out_linear_in = 2131099648;
			
			public const int mtrl_fast_out_slow_in = 2131099649;
			
			public const int mtrl_linear = 2131099650;
			
			public const int mtrl_linear_out_slow_in = 2131099651;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
	}
}
#pragma warning restore 1591
