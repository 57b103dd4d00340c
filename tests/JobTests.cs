// One test a job (design.md "The jobs" 1-6, 14-16), the phone program driven against a server on a free port.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    /// <summary>
    /// Each test starts the phone program on an empty home folder with its own server and seed
    /// copy, so no state passes between tests; screens are indexed as Run and AfterLogin return
    /// them.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Title line of the customer list screen; tests check it with StartsWith because the rest
        /// of the screen text follows on later lines.
        /// </summary>
        const string List = "=== Gas Minh An Cầu Giấy ===";
        const string LoginTitle = "=== Kích hoạt ứng dụng ===";

        [Fact]
        public void Start_NewFolderShowsLoginThenASecondStartOpensTheCustomerList()
        {
            using var run = new PhoneRun();
            // Run returns the start screen and then one screen per command, so first[0] is the
            // login page on the empty home and first[3] is the screen after the third login step
            // taps the button.
            var first = run.Run(PhoneRun.Login);
            Assert.StartsWith(LoginTitle, first[0]);
            // The user name entry is empty on a fresh home, which the screen dump shows as the
            // entry name followed by nothing.
            Assert.Contains("entry UserNameEntry: \n", first[0]);
            Assert.StartsWith(List, first[3]);
            // Logging in must leave a non-empty database file under Home/Documents; the same Home
            // is reused by the next Run.
            var db = new FileInfo(Path.Combine(run.Home, "Documents", "appdata1.db"));
            Assert.True(db.Exists && db.Length > 0, "no SQLite schema in " + db.FullName);
            // A second start with no commands reuses the same Home, so the stored login takes the
            // phone straight to the list at screen 0.
            var second = run.Run();
            Assert.StartsWith(List, second[0]);
            Assert.Contains("5. Đỗ Thị Hoa | 0901000005", second[0]);
        }

        [Fact]
        public void Start_ServerOutOfReachKeepsTheStoredSettings()
        {
            using var run = new PhoneRun();
            run.Run(PhoneRun.Login);
            // The server is stopped between the two starts, so the second start cannot reach it.
            run.Server.Stop();
            Assert.StartsWith(LoginTitle, run.Run()[0]);
            // The contact number stored during the first start must still be in the storage files
            // after the unreachable start.
            Assert.Contains("\"phone_contact_1\":\"(024) 0000 0100\"", run.Storage());
        }

        [Fact]
        public void Login_NoNetworkAndWrongPasswordAreToldThenTheRightOneOpensTheList()
        {
            using var run = new PhoneRun();
            // Screens by index: 1 first tap with empty entries, 2 OK, 3 network off, 4 and 5
            // typing, 6 tap offline, 7 OK, 8 network on, 9 tap with the wrong password, 10 OK, 11
            // right password, 12 final tap.
            var s = run.Run("tap Kích hoạt", "press OK", "network off", "type UserNameEntry nhanvien1", "type PasswordEntry sai",
                "tap Kích hoạt", "press OK", "network on", "tap Kích hoạt", "press OK", "type PasswordEntry matkhau1", "tap Kích hoạt");
            Assert.Contains("dialog:  | 401 - Sai tên đăng nhập hoặc mật khẩu | [OK]", s[1]);
            Assert.Contains("dialog:  | Hãy kiểm tra lại kết nối mạng | [OK]", s[6]);
            // With the network back but the password still wrong, the phone stays on the login
            // page and shows the 401 dialog again.
            Assert.StartsWith(LoginTitle, s[9]);
            Assert.Contains("dialog:  | 401 - Sai tên đăng nhập hoặc mật khẩu | [OK]", s[9]);
            Assert.StartsWith(List, s[12]);
            Assert.Contains("1. Phạm Thị Lan | 0901000001 | 25 Ngõ 68 Cầu Giấy", s[12]);
            // No dialog is left on the list screen after a successful login.
            Assert.DoesNotContain("dialog:", s[12]);
        }

        [Fact]
        public void Menu_ShowsTheUserAndOpensEachEntryAndLogsOut()
        {
            using var run = new PhoneRun();
            // Entries and titles are paired by index; the third entry opens a page with a
            // different title, and the last one returns to the login page.
            var entries = new[] { "Lịch sử đăng ký", "Đăng ký thiết bị", "Bỏ đăng ký thiết bị", "Thông báo", "Cài đặt", "Đăng xuất" };
            var titles = new[] { "Lịch sử đăng ký", "Đăng ký khách hàng", "Bỏ đăng ký thiết bị", "Thông báo", "Cài đặt", "Kích hoạt ứng dụng" };
            // Each entry becomes a "menu" then "tap" pair, so s[2i+1] is the menu and s[2i+2] is
            // the page for entry i; s[1] is the first menu.
            var s = run.AfterLogin(entries.SelectMany(e => new[] { "menu", "tap " + e }).ToArray());
            Assert.StartsWith("=== Menu ===\n", s[1]);
            Assert.Contains("nhanvien1\nSố điện thoại:\n0900000001\n", s[1]);
            Assert.Contains("  1. Danh sách khách hàng\n  2. Lịch sử đăng ký\n  3. Đăng ký thiết bị\n  4. Bỏ đăng ký thiết bị\n"
                + "  5. Thông báo\n  6. Cài đặt\n  7. Đăng xuất\n", s[1]);
            for (var i = 0; i < titles.Length; i++)
                Assert.StartsWith("=== " + titles[i] + " ===", s[2 * i + 2]);
            // After the logout, a fresh start on the same Home shows the login page again.
            Assert.StartsWith(LoginTitle, run.Run()[0]);
        }

        [Fact]
        public void CustomerList_SearchesByAddressAndPhoneRefreshesAndOpensACustomer()
        {
            using var run = new PhoneRun();
            // The search entry is addressed by its placeholder, which is quoted because it
            // contains spaces.
            const string search = "type \"Nhập số điện thoại hay địa chỉ\" ";
            // s[1] is after refresh, s[2] after the address search, s[3] after the phone search,
            // and s[4] after picking the first remaining row.
            var s = run.AfterLogin("tap Refresh", search + "Láng", search + "0004", "pick CustomerListview 1");
            Assert.Contains("  5. Đỗ Thị Hoa", s[1]);
            Assert.DoesNotContain("  6.", s[1]);
            // The address text matches two customers and the list renumbers them from 1.
            Assert.Contains("list CustomerListview:\n  1. Lê Văn Hùng | 0901000002 | 40 Láng Hạ, Thành Công, Ba Đình, Hà Nội\n"
                + "  2. Quán Phở Mai | 0901000003 | 7 Chùa Láng", s[2]);
            Assert.DoesNotContain("  3.", s[2]);
            Assert.Contains("list CustomerListview:\n  1. Hoàng Văn Nam | 0901000004", s[3]);
            Assert.DoesNotContain("  2.", s[3]);
            Assert.StartsWith("=== Hoàng Văn Nam ===", s[4]);
            Assert.Contains("88 Nguyễn Trãi, Thượng Đình, Thanh Xuân, Hà Nội\n", s[4]);
        }

        [Fact]
        public void GasAtAGlance_ShowsTheReadingsAndRefreshesByItselfAfterThePollingPeriod()
        {
            // The seed edit gives the fourth device a fixed last update time and sets the low
            // leakage band start to 4 before the server starts.
            using var run = new PhoneRun(d =>
            {
                d["devices"][3]["last_update_time"] = "2025-01-02T03:04:05";
                d["app_config"]["leakage_low_s"] = 4;
            });
            // NewCylinder is an Action, so it adds no screen: s[1] is the first customer, s[2] is
            // after the wait, s[3] is the back step, and s[4] is the fourth customer.
            var s = run.AfterLogin("pick CustomerListview 1", run.NewCylinder("KH001", 13.5), "wait 601", "back", "pick CustomerListview 4");
            Assert.StartsWith("=== Phạm Thị Lan ===", s[1]);
            Assert.Contains("Gas Minh An xanh 12kg\n", s[1]);
            Assert.Contains("Gas còn\n8.8 kg\nNhiệt độ\n27.5 ⁰C\nimage: roriga_1\nNồng độ\n8%\nAn toàn\nTrạng thái:\nĐã kết nối\nCập nhật lần cuối: \n", s[1]);
            // The reading changes from 8.8 kg to 9.8 kg only after the wait step, with no command
            // asking for it.
            Assert.Contains("Gas còn\n9.8 kg\n", s[2]);
            // The fourth device shows as not connected, and its seeded update time is shown in
            // day-month-year form.
            Assert.Contains("Trạng thái:\nChưa kết nối\nCập nhật lần cuối: \n02-01-2025 03:04:05", s[4]);
        }

        [Fact]
        public void CustomerDetails_ShowsWeightsReadingsIconsAndContacts()
        {
            using var run = new PhoneRun();
            // s[1] is the customer page and s[2] is the page opened by tapping its info area.
            var s = run.AfterLogin("pick CustomerListview 3", "tap InfoContainer");
            Assert.StartsWith("=== Quán Phở Mai ===\ntoolbar: [Cài đặt]\n", s[2]);
            // High readings select the top icons and the danger status.
            Assert.Contains("image: gas_8\nGas còn\n30.5 kg\nimage: nhietke_high\nNhiệt độ\n42 ⁰C\nimage: roriga_10\nNồng độ\n72%\nNguy hiểm\n", s[2]);
            Assert.Contains("Loại gas:\n45 kg\nTrọng lượng vỏ bình gas:\n35 kg\nTrọng lượng bộ điều áp:\n1 kg\nLượng gas còn lại:\n30.5 kg\n"
                + "Nồng độ gas hiện tại:\n72%\nNhiệt độ môi trường:\n42 ⁰C\n", s[2]);
            Assert.Contains("Hotline:\n(024) 0000 0100\n0900 000 100\nWebsite:\nwww.gas-minhan.example", s[2]);
        }

        [Fact]
        public void NotificationAndSettingsPages_ARowOpensTheBlankPage()
        {
            using var run = new PhoneRun();
            // Screens by index: 2 notifications, 3 blank page, 4 back, 5 menu, 6 settings, 7 blank
            // page, 8 back.
            var s = run.AfterLogin("menu", "tap Thông báo", "tap CallGasContainer", "back", "menu", "tap Cài đặt", "tap Btn4", "back");
            Assert.Contains("Gọi Gas\nĐơn Hàng\nKhuyến Mãi\nXem Gas\nTrò Chuyện", s[2]);
            Assert.Contains("Chính sách bảo mật\nĐiều khoản sử dụng\nVề chúng tôi", s[6]);
            // Each row opens a page with an empty title, and back returns to the page that opened
            // it.
            foreach (var (first, title) in new[] { (3, "Thông báo"), (7, "Cài đặt") })
            {
                Assert.Equal("===  ===\n", s[first]);
                Assert.StartsWith("=== " + title + " ===", s[first + 1]);
            }
        }

        [Fact]
        public void Push_NewTokenIsSentAndAMessageWithABodyIsPosted()
        {
            using var run = new PhoneRun();
            // s[1] is after the token command, s[2] after the push with an empty body, and s[3]
            // after the push with a body.
            var s = run.AfterLogin("token tok-1", "push Trống |", "push Gas sắp hết | Bình gas còn 1 kg");
            var storage = run.Storage();
            // The app stores its active token in SimpleStorage; the server must map that token to
            // the push token the phone sent.
            var active = Regex.Match(storage, "\"active_token\":\"(\\w+)\"").Groups[1].Value;
            Assert.Equal("tok-1", run.Server.FirebaseTokenFor(active));
            // A push whose body is empty posts no notification.
            Assert.DoesNotContain("notification:", s[2]);
            Assert.Contains("notification: Gas sắp hết | Bình gas còn 1 kg", s[3]);
        }
    }
}
