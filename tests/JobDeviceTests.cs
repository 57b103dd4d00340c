// One test a job (design.md "The jobs" 7-13): a customer's device settings, statistics, map and info; registering.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AppTests
{
    public class JobDeviceTests
    {
        /// <summary>
        /// Opens the first customer, its info and then its settings, so in every test that starts
        /// with these, s[4] is the screen after the first command that follows.
        /// </summary>
        static readonly string[] Settings = { "pick CustomerListview 1", "tap InfoContainer", "tap Cài đặt" };

        /// <summary>
        /// Seven commands: open the menu and the registration page, type the device code and the
        /// phone into the quoted fields, search, pick the first match and register.
        /// </summary>
        static string[] Register(string device, string phone)
        {
            return new[] { "menu", "tap Đăng ký thiết bị", "type \"Mã thiết bị\" " + device, "type \"Số điện thoại:\" " + phone, "tap Tìm",
                "pick lstListView 1", "tap Đăng ký" };
        }

        // The pages under settings don't poll while hidden: a later change on the server is not shown when they come back
        // without a network, and their status shows the last update again.
        [Fact]
        public void DeviceSettings_WeightPromptsChangeTheWeightsAndThePagesBeforeIt()
        {
            using var run = new PhoneRun();
            var s = run.AfterLogin(Settings.Concat(new object[] { "tap Container2", "type dialog 15.5", "press OK", "tap Container2", "press OK",
                "tap Container2", "type dialog abc", "press OK", "tap Container2", "type dialog 15,5", "press OK",
                "tap Container3", "type dialog 1,5", "press OK", run.NewCylinder("KH001", 14.5), "wait 601", "network off", "back", "press OK", "back", "press OK" }).ToArray());
            // s[i] is the screen after the i-th command, counting from one, and s[0] comes before
            // them; the empty entry at s[8], "abc" at s[11] and the comma in "15,5" at s[14] all
            // leave 15.5 kg without a dialog.
            Assert.Contains("dialog: Trọng lượng vỏ bình gas |  | [OK] [Cancel]", s[4]);
            Assert.Contains("entry Entry2: 15.5 kg\n", s[6]);
            foreach (var i in new[] { 8, 11, 14 })
            {
                Assert.Contains("entry Entry2: 15.5 kg\n", s[i]);
                Assert.DoesNotContain("dialog", s[i]);
            }
            Assert.Contains("entry Entry3: 1.5 kg\n", s[17]);
            // The NewCylinder entry takes no slot in s: s[20] and s[22] follow the two backs, each
            // showing the network dialog, and s[21] and s[23] follow the OKs that close them.
            Assert.Contains("Trọng lượng vỏ bình gas:\n15.5 kg\nTrọng lượng bộ điều áp:\n1.5 kg\nLượng gas còn lại:\n6.8 kg\n", s[21]);
            Assert.StartsWith("=== Phạm Thị Lan ===", s[23]);
            Assert.Contains("Gas còn\n6.8 kg\n", s[23]);
            foreach (var i in new[] { 20, 22 })
                Assert.Contains("dialog:  | Hãy kiểm tra lại kết nối mạng | [OK]", s[i]);
            foreach (var i in new[] { 21, 23 })
                Assert.DoesNotContain("Đang cập nhật", s[i]);
        }

        [Fact]
        public void UsageStatistics_WeeklyChartThenMonthlyThroughTheActionSheet()
        {
            using var run = new PhoneRun();
            var s = run.AfterLogin(Settings.Concat(new[] { "tap Btn1", "tap StatisticBtn", "press Thống kê theo tháng" }).ToArray());
            Assert.StartsWith("=== Theo dõi mức gas sử dụng ===", s[4]);
            // Points counts the entries of the first series line, so the weekly chart has 8 and
            // the monthly chart, after the action sheet at s[5], has 3.
            Assert.Equal(8, Points(s[4]));
            Assert.Contains("[Thống kê theo tuần] [Thống kê theo tháng]", s[5]);
            Assert.Contains("Thống kê theo tháng\nchart:", s[6]);
            Assert.Equal(3, Points(s[6]));
        }

        static int Points(string screen)
        {
            // Only the first "  series: " line counts, and . stops at its end; for "a=1, b=2, c"
            // this gives 2, and with no series line, Split returns one empty string and the count
            // is 0.
            return Regex.Match(screen, "  series: (.*)").Groups[1].Value.Split(", ").Count(p => p.Contains('='));
        }

        [Fact]
        public void DeviceMap_PinsTheGeocodedAddressOrTheFallback()
        {
            // The seed data is edited before the run so that the second customer has the address
            // "1 Phố Vắng, Huế".
            using var run = new PhoneRun(d => d["customers"][1]["address"] = "1 Phố Vắng, Huế");
            var s = run.AfterLogin(Settings.Concat(new[] { "tap Btn2", "back", "back", "back", "back", "pick CustomerListview 2",
                "tap InfoContainer", "tap Cài đặt", "tap Btn2" }).ToArray());
            Assert.StartsWith("=== Xem vị trí thiết bị ===", s[4]);
            Assert.Single(Regex.Matches(s[4], "  pin:"));
            Assert.Contains("  pin: Phạm Thị Lan | 25 Ngõ 68 Cầu Giấy, Quan Hoa, Cầu Giấy, Hà Nội @ 21.03350,105.80100", s[4]);
            // Four backs return to the customer list, so s[12] is the second customer's map; for
            // the edited address the test expects a fixed fallback position in place of a geocoded
            // one.
            Assert.Contains("  pin: Lê Văn Hùng | 1 Phố Vắng, Huế @ 21.02727,105.85545", s[12]);
        }

        [Fact]
        public void DeviceInfo_ShowsTheCodeAndUnregistersAfterConfirmation()
        {
            using var run = new PhoneRun();
            var s = run.AfterLogin(Settings.Concat(new[] { "tap Btn3", "tap Bỏ đăng ký", "press Đồng ý", "press OK", "pick CustomerListview 1" }).ToArray());
            Assert.StartsWith("=== Thông tin thiết bị ===\nqr: GS-1001\nMODEL: GS-1001\n", s[4]);
            Assert.Contains("S/N: XGW-971-GS-1001\n", s[4]);
            Assert.Contains("dialog:  | Bạn có muốn bỏ đăng ký thiết bị này? | [Đồng ý] [Không]", s[5]);
            // Confirming returns to the store page with the success dialog; after OK, the first
            // customer reads as not connected at s[8].
            Assert.StartsWith("=== Gas Minh An Cầu Giấy ===", s[6]);
            Assert.Contains("dialog:  | Bỏ đăng ký thiết bị thành công | [OK]", s[6]);
            Assert.Contains("Trạng thái:\nChưa kết nối\n", s[8]);
        }

        [Fact]
        public void RegisteredCustomers_KeptOnThePhoneNewestFirstSearchedAndOpened()
        {
            using var run = new PhoneRun();
            run.AfterLogin(Register("GS-2001", "0901000005").Concat(Register("GS-1003", "0901000003")).ToArray());
            var s = run.Run("menu", "tap Lịch sử đăng ký", "type \"Nhập số điện thoại hay địa chỉ\" Hoàng", "pick CustomerListview 1");
            // The two registrations take fourteen commands before Run, and Run numbers its own
            // screens from s[0]; the list shows the newest registration first.
            Assert.Contains("list CustomerListview:\n  1. Quán Phở Mai | 0901000003 | 7 Chùa Láng, Láng Thượng, Đống Đa, Hà Nội\n"
                + "  2. Đỗ Thị Hoa | 0901000005 | 15 Hoàng Quốc Việt", s[2]);
            // "Hoàng" matches only the second row's address, so the search covers addresses as
            // well as phone numbers.
            Assert.Contains("list CustomerListview:\n  1. Đỗ Thị Hoa | 0901000005", s[3]);
            Assert.DoesNotContain("  2.", s[3]);
            Assert.StartsWith("=== Đỗ Thị Hoa ===", s[4]);
            Assert.Contains("Gas còn\n12 kg\nNhiệt độ\n26 ⁰C\n", s[4]);
        }

        [Fact]
        public void RegisterDevice_BindsTheDeviceToThePickedCustomerOnce()
        {
            using var run = new PhoneRun();
            var s = run.AfterLogin(Register("GS-2001", "0901000005").Concat(new[] { "pick CustomerListview 5", "back" })
                .Concat(Register("GS-2001", "0901000005")).Concat(new[] { "menu", "tap Lịch sử đăng ký" }).ToArray());
            // Before a customer is picked, the Đăng ký button is disabled; after the pick at s[6]
            // it is enabled.
            Assert.Contains("list lstListView:\n  1. Đỗ Thị Hoa | 15 Hoàng Quốc Việt, Nghĩa Đô, Cầu Giấy, Hà Nội\n[Đăng ký] (disabled)", s[5]);
            Assert.Contains("[Đăng ký]\n", s[6]);
            Assert.StartsWith("=== Gas Minh An Cầu Giấy ===", s[7]);
            Assert.Contains("Gas còn\n12 kg\nNhiệt độ\n26 ⁰C\n", s[8]);
            Assert.Contains("Đã kết nối", s[8]);
            Assert.StartsWith("=== Gas Minh An Cầu Giấy ===", s[16]);
            // Registering the same device and phone twice still leaves one row in the history.
            Assert.Contains("list CustomerListview:\n  1. Đỗ Thị Hoa | 0901000005", s[18]);
            Assert.DoesNotContain("  2.", s[18]);
        }

        [Fact]
        public void UnregisterByScan_AsksFirstAndOnlyTheConfirmationUnregisters()
        {
            using var run = new PhoneRun();
            var scan = new[] { "menu", "tap Bỏ đăng ký thiết bị", "scan GS-1002", "tap Bỏ đăng ký" };
            var s = run.AfterLogin(scan.Concat(new[] { "press Không", "back", "pick CustomerListview 2", "back" }).Concat(scan)
                .Concat(new[] { "press Đồng ý", "press OK", "pick CustomerListview 2" }).ToArray());
            // After a scan, the camera is paused and the scanned code is shown, before any
            // confirmation.
            Assert.Contains("camera: paused\nGS-1002\n", s[3]);
            Assert.Contains("dialog:  | Bạn có muốn bỏ đăng ký thiết bị này? | [Đồng ý] [Không]", s[4]);
            Assert.Contains("GS-1002\n", s[5]);
            Assert.DoesNotContain("dialog", s[5]);
            // Answering Không leaves the device registered: customer 2 still shows its gas level
            // and Đã kết nối.
            Assert.Contains("Gas còn\n2.6 kg\n", s[7]);
            Assert.Contains("Trạng thái:\nĐã kết nối\n", s[7]);
            Assert.Contains("dialog:  | Bỏ đăng ký thiết bị thành công | [OK]", s[13]);
            // Only Đồng ý unregisters, and after it the same customer shows Chưa kết nối.
            Assert.Contains("Trạng thái:\nChưa kết nối\n", s[15]);
        }
    }
}
