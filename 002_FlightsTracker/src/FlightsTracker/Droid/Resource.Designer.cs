#pragma warning disable 1591

namespace FlightsTracker.Droid
{
	public partial class Resource
	{
		public class Layout
		{
			// aapt resource value: 0x7f030000
			public const int Tabbar = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int Toolbar = 2130903041;
		}
		
		public class Style
		{
			// aapt resource value: 0x7f0a0000
			public const int MainTheme = 2131361792;
		}
		
		public class String
		{
			// aapt resource value: 0x7f080069
			public const int ApplicationName = 2131230825;
			
			// aapt resource value: 0x7f080068
			public const int Hello = 2131230824;
			
			// aapt resource value: 0x7f08003f
			public const int abc_action_bar_home_description = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int abc_action_bar_home_description_format = 2131230784;
			
			// aapt resource value: 0x7f080041
			public const int abc_action_bar_home_subtitle_description_format = 2131230785;
			
			// aapt resource value: 0x7f080042
			public const int abc_action_bar_up_description = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int abc_action_menu_overflow_description = 2131230787;
			
			// aapt resource value: 0x7f080044
			public const int abc_action_mode_done = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int abc_activity_chooser_view_see_all = 2131230789;
			
			// aapt resource value: 0x7f080046
			public const int abc_activitychooserview_choose_application = 2131230790;
			
			// aapt resource value: 0x7f080047
			public const int abc_capital_off = 2131230791;
			
			// aapt resource value: 0x7f080048
			public const int abc_capital_on = 2131230792;
			
			// aapt resource value: 0x7f080054
			public const int abc_font_family_body_1_material = 2131230804;
			
			// aapt resource value: 0x7f080055
			public const int abc_font_family_body_2_material = 2131230805;
			
			// aapt resource value: 0x7f080056
			public const int abc_font_family_button_material = 2131230806;
			
			// aapt resource value: 0x7f080057
			public const int abc_font_family_caption_material = 2131230807;
			
			// aapt resource value: 0x7f080058
			public const int abc_font_family_display_1_material = 2131230808;
			
			// aapt resource value: 0x7f080059
			public const int abc_font_family_display_2_material = 2131230809;
			
			// aapt resource value: 0x7f08005a
			public const int abc_font_family_display_3_material = 2131230810;
			
			// aapt resource value: 0x7f08005b
			public const int abc_font_family_display_4_material = 2131230811;
			
			// aapt resource value: 0x7f08005c
			public const int abc_font_family_headline_material = 2131230812;
			
			// aapt resource value: 0x7f08005d
			public const int abc_font_family_menu_material = 2131230813;
			
			// aapt resource value: 0x7f08005e
			public const int abc_font_family_subhead_material = 2131230814;
			
			// aapt resource value: 0x7f08005f
			public const int abc_font_family_title_material = 2131230815;
			
			// aapt resource value: 0x7f080049
			public const int abc_search_hint = 2131230793;
			
			// aapt resource value: 0x7f08004a
			public const int abc_searchview_description_clear = 2131230794;
			
			// aapt resource value: 0x7f08004b
			public const int abc_searchview_description_query = 2131230795;
			
			// aapt resource value: 0x7f08004c
			public const int abc_searchview_description_search = 2131230796;
			
			// aapt resource value: 0x7f08004d
			public const int abc_searchview_description_submit = 2131230797;
			
			// aapt resource value: 0x7f08004e
			public const int abc_searchview_description_voice = 2131230798;
			
			// aapt resource value: 0x7f08004f
			public const int abc_shareactionprovider_share_with = 2131230799;
			
			// aapt resource value: 0x7f080050
			public const int abc_shareactionprovider_share_with_application = 2131230800;
			
			// aapt resource value: 0x7f080051
			public const int abc_toolbar_collapse_description = 2131230801;
			
			// aapt resource value: 0x7f0800c2
			public const int app_name = 2131230914;
			
			// aapt resource value: 0x7f080060
			public const int appbar_scrolling_view_behavior = 2131230816;
			
			// aapt resource value: 0x7f080061
			public const int bottom_sheet_behavior = 2131230817;
			
			// aapt resource value: 0x7f080062
			public const int character_counter_pattern = 2131230818;
			
			// aapt resource value: 0x7f080018
			public const int com_facebook_device_auth_instructions = 2131230744;
			
			// aapt resource value: 0x7f080019
			public const int com_facebook_image_download_unknown_error = 2131230745;
			
			// aapt resource value: 0x7f08001a
			public const int com_facebook_internet_permission_error_message = 2131230746;
			
			// aapt resource value: 0x7f08001b
			public const int com_facebook_internet_permission_error_title = 2131230747;
			
			// aapt resource value: 0x7f08001c
			public const int com_facebook_like_button_liked = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int com_facebook_like_button_not_liked = 2131230749;
			
			// aapt resource value: 0x7f08001e
			public const int com_facebook_loading = 2131230750;
			
			// aapt resource value: 0x7f08001f
			public const int com_facebook_loginview_cancel_action = 2131230751;
			
			// aapt resource value: 0x7f080020
			public const int com_facebook_loginview_log_in_button = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int com_facebook_loginview_log_in_button_long = 2131230753;
			
			// aapt resource value: 0x7f080022
			public const int com_facebook_loginview_log_out_action = 2131230754;
			
			// aapt resource value: 0x7f080023
			public const int com_facebook_loginview_log_out_button = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int com_facebook_loginview_logged_in_as = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int com_facebook_loginview_logged_in_using_facebook = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int com_facebook_send_button_text = 2131230758;
			
			// aapt resource value: 0x7f080027
			public const int com_facebook_share_button_text = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int com_facebook_tooltip_default = 2131230760;
			
			// aapt resource value: 0x7f080002
			public const int common_google_play_services_enable_button = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int common_google_play_services_enable_text = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int common_google_play_services_enable_title = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int common_google_play_services_install_button = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int common_google_play_services_install_text = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int common_google_play_services_install_title = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int common_google_play_services_notification_ticker = 2131230728;
			
			// aapt resource value: 0x7f080001
			public const int common_google_play_services_unknown_issue = 2131230721;
			
			// aapt resource value: 0x7f080009
			public const int common_google_play_services_unsupported_text = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int common_google_play_services_update_button = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int common_google_play_services_update_text = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int common_google_play_services_update_title = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int common_google_play_services_updating_text = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int common_google_play_services_wear_update_text = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int common_open_on_phone = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int common_signin_button_text = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int common_signin_button_text_long = 2131230737;
			
			// aapt resource value: 0x7f0800c3
			public const int facebook_app_id = 2131230915;
			
			// aapt resource value: 0x7f0800c4
			public const int fb_login_protocol_scheme = 2131230916;
			
			// aapt resource value: 0x7f08006a
			public const int hockeyapp_crash_dialog_app_name_fallback = 2131230826;
			
			// aapt resource value: 0x7f08006b
			public const int hockeyapp_crash_dialog_message = 2131230827;
			
			// aapt resource value: 0x7f08006c
			public const int hockeyapp_crash_dialog_negative_button = 2131230828;
			
			// aapt resource value: 0x7f08006d
			public const int hockeyapp_crash_dialog_neutral_button = 2131230829;
			
			// aapt resource value: 0x7f08006e
			public const int hockeyapp_crash_dialog_positive_button = 2131230830;
			
			// aapt resource value: 0x7f08006f
			public const int hockeyapp_crash_dialog_title = 2131230831;
			
			// aapt resource value: 0x7f080070
			public const int hockeyapp_dialog_error_message = 2131230832;
			
			// aapt resource value: 0x7f080071
			public const int hockeyapp_dialog_error_title = 2131230833;
			
			// aapt resource value: 0x7f080072
			public const int hockeyapp_dialog_negative_button = 2131230834;
			
			// aapt resource value: 0x7f080073
			public const int hockeyapp_dialog_positive_button = 2131230835;
			
			// aapt resource value: 0x7f080074
			public const int hockeyapp_download_failed_dialog_message = 2131230836;
			
			// aapt resource value: 0x7f080075
			public const int hockeyapp_download_failed_dialog_negative_button = 2131230837;
			
			// aapt resource value: 0x7f080076
			public const int hockeyapp_download_failed_dialog_positive_button = 2131230838;
			
			// aapt resource value: 0x7f080077
			public const int hockeyapp_download_failed_dialog_title = 2131230839;
			
			// aapt resource value: 0x7f080078
			public const int hockeyapp_error_install_form_unknown_sources_disabled = 2131230840;
			
			// aapt resource value: 0x7f080079
			public const int hockeyapp_error_no_external_storage_permission = 2131230841;
			
			// aapt resource value: 0x7f08007a
			public const int hockeyapp_error_no_network_message = 2131230842;
			
			// aapt resource value: 0x7f08007b
			public const int hockeyapp_expiry_info_text = 2131230843;
			
			// aapt resource value: 0x7f08007c
			public const int hockeyapp_expiry_info_title = 2131230844;
			
			// aapt resource value: 0x7f08007d
			public const int hockeyapp_feedback_attach_file = 2131230845;
			
			// aapt resource value: 0x7f08007e
			public const int hockeyapp_feedback_attach_picture = 2131230846;
			
			// aapt resource value: 0x7f08007f
			public const int hockeyapp_feedback_attachment_added = 2131230847;
			
			// aapt resource value: 0x7f080080
			public const int hockeyapp_feedback_attachment_button_text = 2131230848;
			
			// aapt resource value: 0x7f080081
			public const int hockeyapp_feedback_attachment_error = 2131230849;
			
			// aapt resource value: 0x7f080082
			public const int hockeyapp_feedback_attachment_loading = 2131230850;
			
			// aapt resource value: 0x7f080083
			public const int hockeyapp_feedback_attachment_remove_description = 2131230851;
			
			// aapt resource value: 0x7f080084
			public const int hockeyapp_feedback_attachment_removed = 2131230852;
			
			// aapt resource value: 0x7f080085
			public const int hockeyapp_feedback_email_hint = 2131230853;
			
			// aapt resource value: 0x7f080086
			public const int hockeyapp_feedback_email_hint_required = 2131230854;
			
			// aapt resource value: 0x7f080087
			public const int hockeyapp_feedback_fetching_feedback_text = 2131230855;
			
			// aapt resource value: 0x7f080088
			public const int hockeyapp_feedback_generic_error = 2131230856;
			
			// aapt resource value: 0x7f080089
			public const int hockeyapp_feedback_last_updated_text = 2131230857;
			
			// aapt resource value: 0x7f08008a
			public const int hockeyapp_feedback_max_attachments_allowed = 2131230858;
			
			// aapt resource value: 0x7f08008b
			public const int hockeyapp_feedback_message_hint = 2131230859;
			
			// aapt resource value: 0x7f08008c
			public const int hockeyapp_feedback_message_hint_required = 2131230860;
			
			// aapt resource value: 0x7f08008d
			public const int hockeyapp_feedback_name_hint = 2131230861;
			
			// aapt resource value: 0x7f08008e
			public const int hockeyapp_feedback_name_hint_required = 2131230862;
			
			// aapt resource value: 0x7f08008f
			public const int hockeyapp_feedback_new_answer_notification_message = 2131230863;
			
			// aapt resource value: 0x7f0800c0
			public const int hockeyapp_feedback_notification_channel = 2131230912;
			
			// aapt resource value: 0x7f080090
			public const int hockeyapp_feedback_notification_title = 2131230864;
			
			// aapt resource value: 0x7f080091
			public const int hockeyapp_feedback_refresh_button_text = 2131230865;
			
			// aapt resource value: 0x7f080092
			public const int hockeyapp_feedback_response_button_text = 2131230866;
			
			// aapt resource value: 0x7f080093
			public const int hockeyapp_feedback_screenshot_fail = 2131230867;
			
			// aapt resource value: 0x7f080094
			public const int hockeyapp_feedback_screenshot_notification_message = 2131230868;
			
			// aapt resource value: 0x7f080095
			public const int hockeyapp_feedback_select_file = 2131230869;
			
			// aapt resource value: 0x7f080096
			public const int hockeyapp_feedback_select_picture = 2131230870;
			
			// aapt resource value: 0x7f080097
			public const int hockeyapp_feedback_send_button_text = 2131230871;
			
			// aapt resource value: 0x7f080098
			public const int hockeyapp_feedback_send_generic_error = 2131230872;
			
			// aapt resource value: 0x7f080099
			public const int hockeyapp_feedback_send_network_error = 2131230873;
			
			// aapt resource value: 0x7f08009a
			public const int hockeyapp_feedback_sending_feedback_text = 2131230874;
			
			// aapt resource value: 0x7f08009b
			public const int hockeyapp_feedback_sent_toast = 2131230875;
			
			// aapt resource value: 0x7f08009c
			public const int hockeyapp_feedback_subject_hint = 2131230876;
			
			// aapt resource value: 0x7f08009d
			public const int hockeyapp_feedback_subject_hint_required = 2131230877;
			
			// aapt resource value: 0x7f08009e
			public const int hockeyapp_feedback_title = 2131230878;
			
			// aapt resource value: 0x7f08009f
			public const int hockeyapp_feedback_validate_email_empty = 2131230879;
			
			// aapt resource value: 0x7f0800a0
			public const int hockeyapp_feedback_validate_email_error = 2131230880;
			
			// aapt resource value: 0x7f0800a1
			public const int hockeyapp_feedback_validate_name_error = 2131230881;
			
			// aapt resource value: 0x7f0800a2
			public const int hockeyapp_feedback_validate_subject_error = 2131230882;
			
			// aapt resource value: 0x7f0800a3
			public const int hockeyapp_feedback_validate_text_error = 2131230883;
			
			// aapt resource value: 0x7f0800a4
			public const int hockeyapp_login_email_hint_required = 2131230884;
			
			// aapt resource value: 0x7f0800a5
			public const int hockeyapp_login_headline_text = 2131230885;
			
			// aapt resource value: 0x7f0800a6
			public const int hockeyapp_login_headline_text_email_only = 2131230886;
			
			// aapt resource value: 0x7f0800a7
			public const int hockeyapp_login_login_button_text = 2131230887;
			
			// aapt resource value: 0x7f0800a8
			public const int hockeyapp_login_missing_credentials_toast = 2131230888;
			
			// aapt resource value: 0x7f0800a9
			public const int hockeyapp_login_password_hint_required = 2131230889;
			
			// aapt resource value: 0x7f0800aa
			public const int hockeyapp_paint_dialog_message = 2131230890;
			
			// aapt resource value: 0x7f0800ab
			public const int hockeyapp_paint_dialog_negative_button = 2131230891;
			
			// aapt resource value: 0x7f0800ac
			public const int hockeyapp_paint_dialog_neutral_button = 2131230892;
			
			// aapt resource value: 0x7f0800ad
			public const int hockeyapp_paint_dialog_positive_button = 2131230893;
			
			// aapt resource value: 0x7f0800ae
			public const int hockeyapp_paint_indicator_toast = 2131230894;
			
			// aapt resource value: 0x7f0800af
			public const int hockeyapp_paint_menu_clear = 2131230895;
			
			// aapt resource value: 0x7f0800b0
			public const int hockeyapp_paint_menu_save = 2131230896;
			
			// aapt resource value: 0x7f0800b1
			public const int hockeyapp_paint_menu_undo = 2131230897;
			
			// aapt resource value: 0x7f0800b2
			public const int hockeyapp_update_already_installed = 2131230898;
			
			// aapt resource value: 0x7f0800b3
			public const int hockeyapp_update_button = 2131230899;
			
			// aapt resource value: 0x7f0800b4
			public const int hockeyapp_update_dialog_message = 2131230900;
			
			// aapt resource value: 0x7f0800b5
			public const int hockeyapp_update_dialog_negative_button = 2131230901;
			
			// aapt resource value: 0x7f0800b6
			public const int hockeyapp_update_dialog_positive_button = 2131230902;
			
			// aapt resource value: 0x7f0800b7
			public const int hockeyapp_update_dialog_title = 2131230903;
			
			// aapt resource value: 0x7f0800b8
			public const int hockeyapp_update_loading = 2131230904;
			
			// aapt resource value: 0x7f0800b9
			public const int hockeyapp_update_mandatory_toast = 2131230905;
			
			// aapt resource value: 0x7f0800ba
			public const int hockeyapp_update_newest_version = 2131230906;
			
			// aapt resource value: 0x7f0800bb
			public const int hockeyapp_update_no_info = 2131230907;
			
			// aapt resource value: 0x7f0800bc
			public const int hockeyapp_update_restore = 2131230908;
			
			// aapt resource value: 0x7f0800bd
			public const int hockeyapp_update_title = 2131230909;
			
			// aapt resource value: 0x7f0800be
			public const int hockeyapp_update_unknown_size = 2131230910;
			
			// aapt resource value: 0x7f0800bf
			public const int hockeyapp_update_version = 2131230911;
			
			// aapt resource value: 0x7f0800c1
			public const int hockeyapp_update_version_details_label = 2131230913;
			
			// aapt resource value: 0x7f080000
			public const int library_name = 2131230720;
			
			// aapt resource value: 0x7f080029
			public const int messenger_send_button_text = 2131230761;
			
			// aapt resource value: 0x7f08002a
			public const int mr_button_content_description = 2131230762;
			
			// aapt resource value: 0x7f08002b
			public const int mr_cast_button_connected = 2131230763;
			
			// aapt resource value: 0x7f08002c
			public const int mr_cast_button_connecting = 2131230764;
			
			// aapt resource value: 0x7f08002d
			public const int mr_cast_button_disconnected = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int mr_chooser_searching = 2131230766;
			
			// aapt resource value: 0x7f08002f
			public const int mr_chooser_title = 2131230767;
			
			// aapt resource value: 0x7f080030
			public const int mr_controller_album_art = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int mr_controller_casting_screen = 2131230769;
			
			// aapt resource value: 0x7f080032
			public const int mr_controller_close_description = 2131230770;
			
			// aapt resource value: 0x7f080033
			public const int mr_controller_collapse_group = 2131230771;
			
			// aapt resource value: 0x7f080034
			public const int mr_controller_disconnect = 2131230772;
			
			// aapt resource value: 0x7f080035
			public const int mr_controller_expand_group = 2131230773;
			
			// aapt resource value: 0x7f080036
			public const int mr_controller_no_info_available = 2131230774;
			
			// aapt resource value: 0x7f080037
			public const int mr_controller_no_media_selected = 2131230775;
			
			// aapt resource value: 0x7f080038
			public const int mr_controller_pause = 2131230776;
			
			// aapt resource value: 0x7f080039
			public const int mr_controller_play = 2131230777;
			
			// aapt resource value: 0x7f08003a
			public const int mr_controller_stop = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int mr_controller_stop_casting = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int mr_controller_volume_slider = 2131230780;
			
			// aapt resource value: 0x7f08003d
			public const int mr_system_route_name = 2131230781;
			
			// aapt resource value: 0x7f08003e
			public const int mr_user_route_category_name = 2131230782;
			
			// aapt resource value: 0x7f080063
			public const int password_toggle_content_description = 2131230819;
			
			// aapt resource value: 0x7f080064
			public const int path_password_eye = 2131230820;
			
			// aapt resource value: 0x7f080065
			public const int path_password_eye_mask_strike_through = 2131230821;
			
			// aapt resource value: 0x7f080066
			public const int path_password_eye_mask_visible = 2131230822;
			
			// aapt resource value: 0x7f080067
			public const int path_password_strike_through = 2131230823;
			
			// aapt resource value: 0x7f080012
			public const int s1 = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int s2 = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int s3 = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int s4 = 2131230741;
			
			// aapt resource value: 0x7f080016
			public const int s5 = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int s6 = 2131230743;
			
			// aapt resource value: 0x7f080052
			public const int search_menu_title = 2131230802;
			
			// aapt resource value: 0x7f080053
			public const int status_bar_notification_info_overflow = 2131230803;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}

#pragma warning restore 1591
