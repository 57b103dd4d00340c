/*
 * Gathers the app's shared look and text in one static class: per-platform font family names,
 * colors parsed from hex strings, BCFont styles built from those families and colors, user-facing
 * Vietnamese strings and image resource names. The fields are plain public statics that the static
 * initializer sets in the order they are written, so a font that names a color or a family picks
 * up the value declared above it. Other code reads the fields directly, as Global does when it
 * styles the HUD and the alert service.
 */
using App.Classes.Kit;
using App.Classes.Managers;
using Xamarin.Forms;

namespace App.Classes
{
    public static class ThemeManager
    {
        /// <summary>
        /// Device.OnPlatform takes the iOS value first, the Android value second and the Windows
        /// Phone value third, so each family field holds one name, chosen when the class is first
        /// used. The normal and light families share the same Android name.
        /// </summary>
        internal static string FontFamilyMedium = Device.OnPlatform("HelveticaNeue-Medium", "Roboto-Medium", "Comic Sans MS");
        internal static string FontFamilyNormal = Device.OnPlatform("HelveticaNeue", "Roboto-Light", "Comic Sans MS");
        internal static string FontFamilyLight = Device.OnPlatform("HelveticaNeue-Light", "Roboto-Light", "Comic Sans MS");

        /// <summary>
        /// Color.FromHex reads a six-digit string as opaque RGB. The eight-digit strings further
        /// down carry an alpha byte in front.
        /// </summary>
        public static Color WhiteColor = Color.FromHex("FFFFFF");
        public static Color Black = Color.FromHex("000000");
        public static Color Blue = Color.FromHex("00aced");
        public static Color Red = Color.Red;
        public static Color YellowLight = Color.FromHex("fff2b4");
        public static Color TextMainColor = Color.FromHex("99211B");
        public static Color WelcomeColor = Color.FromHex("FFFFFF");
        /// <summary>
        /// The leading 2F is the alpha byte, so this is a partly transparent black.
        /// </summary>
        public static Color TransNavigationColor = Color.FromHex("2F000000");
        public static Color GreyColor = Color.FromHex("B7B4C3");
        public static Color Transparent = Color.Transparent;

        public static Color AppOrangeColor = Color.FromHex("EF4A24");
        /// <summary>
        /// Same RGB as AppOrangeColor with an alpha byte of 8F in front, which gives a partly
        /// transparent orange. HighlightedNavBarOrangeFont uses it.
        /// </summary>
        public static Color AppOrangeColor2 = Color.FromHex("8FEF4A24");
        public static Color AppPurpleColor = Color.FromHex("443C66");
        public static Color TabSectionColor = Color.FromHex("EDEDF0");
        public static Color MenuColor = Color.FromHex("FFFFFF");

        public static Color Color1 = Color.FromHex("f0f8ff");

        /// <summary>
        /// Both entry backgrounds use alpha 26 (38 of 255, about 15 percent opacity), so white or
        /// red shows only faintly over whatever lies behind the entry.
        /// </summary>
        public static Color EntrySemiTransparentBackgroundColor = Color.FromHex("26FFFFFF");
        public static Color EntryErrorSemiTransparentBackgroundColor = Color.FromHex("26FF0500");

        public static Color ProgressBarProgressColor = Color.FromHex("27CC77");

        /// <summary>
        /// Holds the same hex value as TabSectionColor, just as MenuColor, WelcomeColor and
        /// WhiteColor all hold the same white.
        /// </summary>
        public static Color TableViewBackgroundColor = Color.FromHex("EDEDF0");
        public static Color ButtonDisabledColor = Color.FromHex("D3D2DB");
        public static Color TableViewSeparatorColor = Color.FromHex("F2F2F5");
        public static Color PlaceholderGreyColor = Color.FromHex("C7C4D1");
        public static Color SingleSelectionButtonTextColor = Color.FromHex("9994AB");
        public static Color GroupHeaderBackgroundColor = Color.FromHex("F3F3F6");
        public static Color EntryOnWhiteBackgroundColor = Color.FromHex("F5F5F7");
        /// <summary>
        /// The light red fills an entry's background on error, while the stronger red on the next
        /// line, despite its name, is used as the text color of EntryFontError.
        /// </summary>
        public static Color EntryOnWhiteErrorBackgroundColor = Color.FromHex("FFCCCC");
        public static Color EntryOnWhiteFontErrorBackgroundColor = Color.FromHex("FF3232");




        public static Color EmptyStateSubHeaderFontColor = Color.FromHex("8F8AA3");

        /// <summary>
        /// Static fields initialize in textual order, so AppOrangeColor2 and FontFamilyNormal must
        /// stay above this line. If they moved below it, they would still hold their default values
        /// when this font is built.
        /// </summary>
        public static BCFont HighlightedNavBarOrangeFont = new BCFont(fontFamily: FontFamilyNormal, fontSize: 16,
            fontColor: AppOrangeColor2, characterSpacing: 0.3f);

        /// <summary>
        /// Global passes this font on every ShowHud call. The family is named, while size, color
        /// and spacing follow by position; C# accepts a positional argument after a named one only
        /// because each sits in its own parameter's position.
        /// </summary>
        public static BCFont HudFont = new BCFont(fontFamily: FontFamilyNormal, 14, Color.White, -0.15f);


        public static BCFont OrangeFont = new BCFont(fontFamily: FontFamilyNormal, 14, fontColor: AppOrangeColor, characterSpacing: 0.3f);
        public static BCFont PurpleFont = new BCFont(fontFamily: FontFamilyNormal, 14, fontColor: AppPurpleColor, characterSpacing: 0.3f);
        /// <summary>
        /// Global sets this as the alert title font. It is the only style here built on the medium
        /// family.
        /// </summary>
        public static BCFont MediumPurpleFont = new BCFont(fontFamily: FontFamilyMedium, 15, fontColor: AppPurpleColor, characterSpacing: -0.3f);

		public static BCFont EntryFontWhite = new BCFont(fontFamily: FontFamilyLight, 16, fontColor: WhiteColor, characterSpacing: 0.3f);

        /// <summary>
        /// Global sets this as the alert message font.
        /// </summary>
        public static BCFont EntryFontPurple = new BCFont(fontFamily: FontFamilyLight, 16, AppPurpleColor, 0.3f);

        /// <summary>
        /// Matches EntryFontWhite, EntryFontPurple and EntryPlaceholderFont in family, size 16 and
        /// spacing 0.3, differing only in color, so switching an entry between them changes its
        /// color alone.
        /// </summary>
        public static BCFont EntryFontError = new BCFont(fontFamily: FontFamilyLight, fontSize: 16,
            fontColor: EntryOnWhiteFontErrorBackgroundColor, characterSpacing: 0.3f);

        public static BCFont EntryPlaceholderFont = new BCFont(fontFamily: FontFamilyLight, 16, fontColor: PlaceholderGreyColor, characterSpacing: 0.3f);


        /// <summary>
        /// From here on, the fields hold the Vietnamese text shown to users, grouped loosely by
        /// screen: sign-in and device registration, menus, scanner feedback, gas readings, settings
        /// and notifications.
        /// </summary>
        public static string Error_No_Connection = "Hãy kiểm tra lại kết nối mạng";
        public static string Not_Found = "Không tìm thấy thông tin";
        public static string user_name = "Tên người dùng:";
        public static string password = "Mật khẩu:";
        public static string active_app = "Kích hoạt ứng dụng";
        public static string active = "Kích hoạt";
        public static string register_device = "Đăng ký thiết bị";
        public static string setting_device = "Cài đặt thiết bị";
        public static string register = "Đăng ký";
        public static string laterRegister = "Đăng ký sau";
        public static string unregister = "Bỏ đăng ký";
        public static string unregister_by_camera = "Bỏ đăng ký thiết bị bằng camera";
        public static string register_by_camera = "Đăng ký thiết bị bằng camera";
        public static string register_by_code = "Mã thiết bị";
        public static string register_customer = "Đăng ký khách hàng";
        public static string phone_number = "Số điện thoại:";
        public static string search = "Tìm";
        public static string menu = "Menu";
        public static string address = "Địa chỉ";
        public static string customer_info = "Thông tin khách hàng";
        public static string device = "Thiết bị: ";
        public static string time_remain = "Còn sử dụng: ";
        public static string nearest_time_updated = "Cập nhật lần cuối: ";
        /// <summary>
        /// The menu numbers are labels, not a dense range: after menu_2 come menu_4 and menu_5, and
        /// then menu_10 through menu_15.
        /// </summary>
        public static string menu_0 = "Danh sách khách hàng";
        public static string menu_1 = "Lịch sử đăng ký";
        public static string menu_2 = "Đăng ký thiết bị";

        public static string menu_4 = "Xem thông tin cửa hàng gần nhất";
        public static string menu_5 = "Bỏ đăng ký thiết bị";

        public static string menu_10 = "Gọi gas";
        public static string menu_11 = "Xem gas";
        public static string menu_12 = "Mua sắm";
        public static string menu_13 = "Lịch sử mua hàng";
        public static string menu_14 = "Thông báo";
        public static string menu_15 = "Cài đặt";
        public static string logout = "Đăng xuất";
        public static string payment = "Thanh toán";
        public static string buy = "Mua hàng";
        public static string total_price = "Tổng tiền thanh toán:";
        public static string total = "Tổng: ";
        public static string scanner_top = "Giữ điện thoại trên barcode";
        public static string scanner_scanning = "Đang quét...";
        public static string scanner_success = "Quét thành công";
        public static string scanner_error = "Lỗi, thử lại nhé";

        /// <summary>
        /// These four strings form one confirmation prompt: a question, a success message, and the
        /// accept and decline button labels.
        /// </summary>
        public static string unregister_device_desc = "Bạn có muốn bỏ đăng ký thiết bị này?";
        public static string unregister_device_success = "Bỏ đăng ký thiết bị thành công";
        public static string unregister_device_confirm = "Đồng ý";
        public static string unregister_device_cancel = "Không";

        public static string gas_base_on_customer = "Danh sách khách hàng";
        public static string fake_name_store = "Cầu Giấy";
        public static string fake_address_store = "1 Đường Mẫu, P. Ví Dụ, Q. Ví Dụ, Hà Nội";
        public static string find_by_phone_or_address = "Nhập số điện thoại hay địa chỉ";
        public static string find_by_address_on_map = "Nhập vị trí giao hàng...";
        /// <summary>
        /// gas_leakage_3, unused_gas_2 and current_temperature_2 hold the same labels as
        /// gas_leakage_2, unused_gas and current_temperature below, without the trailing colon.
        /// </summary>
        public static string gas_leakage_3 = "Nồng độ";
        public static string unused_gas_2 = "Gas còn";
        public static string current_temperature_2 = "Nhiệt độ";

        public static string connection_status_1 = "Trạng thái:";
        public static string kitchen_info = "Thông tin nhà bếp:";
        public static string gas_leakage = "Nồng độ gas:";
        public static string gas_leakage_2 = "Nồng độ:";
        public static string current_gas_weight = "Khối lượng gas hiện tại";
        public static string current_temperature = "Nhiệt độ:";
        public static string other_info = "Thông tin khác:";
        public static string time_used = "Đã sử dụng:";
        public static string esimate_time_to_exhausted = "Ước lượng thời gian còn lại:";
        public static string unused_gas = "Gas còn:";

        public static string location = "Bản đồ:";

        public static string updating = "Đang cập nhật...";
        public static string update_at = "Thời gian cập nhật:";

        public static string history_date = "Ngày";
        public static string history_code = "Mã Hàng";
        public static string history_name = "Tên Hàng";
        public static string history_quality = "Số Lượng";

        /// <summary>
        /// Three labels for a gas concentration level, ordered from lowest to highest risk.
        /// </summary>
        public static string leakage_safe = "An toàn";
        public static string leakage_warning = "Cảnh báo";
        public static string leakage_danger = "Nguy hiểm";

        public static string contact_info_1 = "Quý khách hàng cần hỗ trợ xin liên hệ:";
        public static string contact_info_2 = "Hotline:";
        public static string contact_info_3 = "Website:";

        public static string result_title = "Kết quả đo lường:";
        public static string result_title_1 = "Loại gas:";
        public static string result_title_2 = "Trọng lượng vỏ bình gas:";
        public static string result_title_3 = "Trọng lượng bộ điều áp:";
        public static string result_title_4 = "Lượng gas còn lại:";
        public static string result_title_5 = "Nồng độ gas hiện tại:";
        public static string result_title_6 = "Nhiệt độ môi trường:";



        public static string setting_title_1 = "Theo dõi mức gas sử dụng";
        public static string setting_title_2 = "Xem vị trí thiết bị";
        public static string setting_title_3 = "Thông tin thiết bị";
        public static string setting_title_4 = "Phiên bản phần mềm";
        public static string setting_title_5 = "Loại bình gas";

        //Tự động cài đặt
        public static string setting_1 = "Hiển thị thông báo trên màn hình";
        public static string setting_2 = "Tự động phát văn bản";
        public static string setting_3 = "Đổ chuông khi có thông báo";
        public static string setting_4 = "Chính sách bảo mật";
        public static string setting_5 = "Điều khoản sử dụng";
        public static string setting_6 = "Về chúng tôi";
        public static string statistic_week = "Thống kê theo tuần";
        public static string statistic_month = "Thống kê theo tháng";
        public static string statistic_1 = "Ngày đổi gas gần nhất:";
        public static string statistic_2 = "Bình quân mỗi ngày sử dụng:";
        public static string statistic_3 = "Dự kiến còn sử dụng trong:";

        public static string status_connected = "Đã kết nối";
        public static string status_disconnected = "Chưa kết nối";
        public static string notify_1 = "Gọi Gas";
        public static string notify_2 = "Đơn Hàng";
        public static string notify_3 = "Khuyến Mãi";
        public static string notify_4 = "Xem Gas";
        public static string notify_5 = "Trò Chuyện";
        public static string notify_default = "Không có thông báo";
        public static string call = "Gọi ngay";

        //IMAGES
        public static string Ic_Logo = "logo";
        /// <summary>
        /// From here on, the values are image resource names given without a file extension, which
        /// each platform resolves to its own bundled image, so renaming a value means renaming the
        /// image as well.
        /// </summary>
        public static string Ic_AppIcon = "AppIcon";
        public static string Ic_Light = "light";
        public static string Ic_Refresh = "refresh";
        public static string Ic_Menu = "menu";
        /// <summary>
        /// Holds the same name as Ic_Gas_1, so both fields point to one image.
        /// </summary>
        public static string Ic_GasBottle = "gas_1";
        public static string Ic_Cached = "cached";
        public static string Bg_Scan_Crop = "scan_crop_bg";
        public static string Bg_Scan_Progress = "scan_crop_progress";
        public static string Ic_Gauge = "gauge";
        public static string Ic_Clock = "clock";
        public static string Ic_Plus = "ic_plus";
        public static string Ic_Caidat = "ic_caidat";
        public static string Ic_Goigas = "ic_goigas";
        public static string Ic_History = "ic_history";
        public static string Ic_Logout = "ic_logout";
        public static string Ic_Thongbao = "ic_thongbao";
        public static string Ic_Viewgas = "ic_viewgas";
        public static string Ic_Muasam = "ic_muasam";
        public static string Ic_Settings_Small = "ic_settings_small";
        public static string Ic_Navigate_Right = "ic_navigate_right";
        public static string Ic_Customers = "ic_customers";
        public static string Ic_Add_Device = "ic_add_device";
        public static string Ic_Remove_Device = "ic_remove_device";

        //Gas
        public static string Ic_Gas_0 = "gas_0";
        /// <summary>
        /// The gas series runs from gas_0 through gas_11, twelve images numbered from zero, while
        /// the roriga series below numbers its twelve images from one.
        /// </summary>
        public static string Ic_Gas_1 = "gas_1";
        public static string Ic_Gas_2 = "gas_2";
        public static string Ic_Gas_3 = "gas_3";
        public static string Ic_Gas_4 = "gas_4";
        public static string Ic_Gas_5 = "gas_5";
        public static string Ic_Gas_6 = "gas_6";
        public static string Ic_Gas_7 = "gas_7";
        public static string Ic_Gas_8 = "gas_8";
        public static string Ic_Gas_9 = "gas_9";
        public static string Ic_Gas_10 = "gas_10";
        public static string Ic_Gas_11 = "gas_11";
        //roriga
        public static string Ic_Rorigas_1 = "roriga_1";
        public static string Ic_Rorigas_2 = "roriga_2";
        public static string Ic_Rorigas_3 = "roriga_3";
        public static string Ic_Rorigas_4 = "roriga_4";
        public static string Ic_Rorigas_5 = "roriga_5";
        public static string Ic_Rorigas_6 = "roriga_6";
        public static string Ic_Rorigas_7 = "roriga_7";
        public static string Ic_Rorigas_8 = "roriga_8";
        public static string Ic_Rorigas_9 = "roriga_9";
        public static string Ic_Rorigas_10 = "roriga_10";
        public static string Ic_Rorigas_11 = "roriga_11";
        public static string Ic_Rorigas_12 = "roriga_12";
        public static string Ic_Gas_temp = "gas_image_temp";
        public static string Ic_Store = "Ic_store";
        //Nhiệt kế
        public static string Ic_Nhietke_Low = "nhietke_low";
        public static string Ic_Nhietke_Medium = "nhietke_medium";
        public static string Ic_Nhietke_High = "nhietke_high";
        //Slogan
        public static string Slogan = "slogan";

        public static string Ic_List = "ic_list";
        public static string Ic_Arrow_Back = "ic_arrow_back";
        public static string Ic_My_Location = "ic_my_location";

        /// <summary>
        /// Held as text rather than a number, so any use of it as a height goes through a
        /// conversion.
        /// </summary>
        public static string Entry_Height = "40";
    }
}
