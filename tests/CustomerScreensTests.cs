/*
 * Drives the shared phone with text commands: app.Open puts a page in place, Phone.Run returns the
 * rendered screen as text, and Phone.Invoke reads or changes app objects on the phone's thread.
 * State such as the registered device in StorageManager.Instance outlives each test, so a test
 * that needs a known start resets it. Views walks a page's logical tree to reach controls that no
 * command names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Classes.Managers;
using App.Classes.Screens;
using Xamarin.Forms;
using Xunit;

namespace AppTests
{
    // The customer build's screens, opened directly on the shared phone (no menu of the staff build reaches them).
    [Collection("app")]
    public class CustomerScreensTests
    {
        readonly AppFixture app;

        public CustomerScreensTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void ScanningRegistersThePhonesDeviceThenHistoryListsItsPurchases()
        {
            app.Open(() => new RegisterCusDevicePage());
            // With the network off, the scan must end in the network dialog without a progress
            // hud; the network is turned back on before the asserts so a failure leaves the shared
            // phone online.
            app.Phone.Run("network off");
            var offline = app.Phone.Run("scan GS-1001");
            app.Phone.Run("network on");
            Assert.Contains("dialog:  | Hãy kiểm tra lại kết nối mạng | [OK]", offline);
            Assert.DoesNotContain("hud:", offline);
            app.Phone.Run("press OK");
            app.Phone.Run("tap refresh");
            // The second scan no longer shows the registration heading, because the page has moved
            // on after registering.
            Assert.DoesNotContain("=== Đăng ký thiết bị ===", app.Phone.Run("scan GS-1001"));
            var device = StorageManager.Instance.RegisterDevice();
            // customer?.name turns a missing customer into an empty string, so a failure shows the
            // joined text rather than a NullReferenceException.
            Assert.Equal("GS-1001 KH001 Phạm Thị Lan", device.deviceId + " " + device.customerCode + " " + device.customer?.name);
            var main = false;
            app.Phone.Invoke(() => main = global::App.App.CurrentApp.MainPage is MainGlobalPage);
            Assert.True(main);
            app.Open(() => new PurchaseHistoryCusPage());
            // The history lists a header row first, then one numbered row per purchased item, so
            // two items bought on one day take two rows.
            Assert.Contains("  1. Ngày | Tên Hàng | Số Lượng\n  2. 2025-03-02 | Gas Minh An xanh 12kg | 1\n"
                + "  3. 2025-04-18 | Gas Minh An xanh 12kg | 1\n  4. 2025-04-18 | Van điều áp tự động | 1\n", app.Phone.Screen());
        }

        [Fact]
        public void StoreMapPinsNearestStoresHidesSuggestionsOnATapAndMovesToAPickedAddress()
        {
            // A device registered by another test would stay in the shared StorageManager, so it
            // is cleared before the map opens.
            StorageManager.Instance.UnregisterDevice();
            app.Phone.Run("gps 21.03 105.80");
            app.Open(() => new StoreListMapPage());
            // The region is centred on the gps position with a 3000 m radius, and the pins come
            // nearest first; \. escapes the dots and .* takes the rest of each pin line.
            Assert.Matches(@"region 21\.03000,105\.80000 radius 3000 m\n  pin: 2\.1 km - CH Gas Minh An Cầu Giấy .*\n"
                + @"  pin: 3\.1 km - CH Gas Minh An Đống Đa .*\n  pin: 3\.9 km - CH Gas Minh An Thanh Xuân .*\n", app.Phone.Screen());
            Assert.Contains("list AddressListview:", app.Phone.Run("type SearchBar Chùa Láng"));
            Assert.DoesNotContain("list AddressListview", app.Phone.Run("tap mapView"));
            Assert.Contains("list AddressListview:\n  1. 40 Láng Hạ, Thành Công, Ba Đình, Hà Nội\n", app.Phone.Run("type SearchBar Láng Hạ"));
            var screen = app.Phone.Run("pick AddressListview 1");
            // After the pick, the test expects the region to move to the picked address, with a
            // distance under one kilometre shown in metres (922 m) rather than km.
            Assert.Contains("region 21.01630,105.81570 radius 3000 m\n  pin: 922 m - CH Gas Minh An Đống Đa", screen);
            Assert.Contains("entry SearchBar: 40 Láng Hạ, Thành Công, Ba Đình, Hà Nội\n", screen);
            Assert.DoesNotContain("list AddressListview", screen);
        }

        [Fact]
        public void ShoppingCartChecksOutToTheManagerPage()
        {
            ShoppingPage shop = null;
            app.Open(() => shop = new ShoppingPage());
            app.Phone.Invoke(() =>
            {
                // The plus sign is an image with a tap recognizer, not a named button, so it is
                // found by its file name and tapped on the phone's thread.
                var plus = Views(shop).OfType<Image>().First(i => (i.Source as FileImageSource)?.File == "ic_plus");
                plus.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(plus);
            });
            Assert.Contains("[Thanh toán (1)]", app.Phone.Screen());
            Assert.Contains("CPS Gas Vàng 12kg\nTổng: 300000\n-\n1\n+\n", app.Phone.Run("tap CheckOutButton"));
            // TotalPrice is the price times the quantity as a string: 300000 for one, 600000 after
            // +, and 300000 again after -.
            Assert.Equal("300000", app.Top<ShoppingManagerPage>().TotalPrice);
            Assert.Contains("Tổng: 600000\n-\n2\n", app.Phone.Run("tap +"));
            Assert.Equal("600000", app.Top<ShoppingManagerPage>().TotalPrice);
            Assert.Contains("Tổng: 300000\n-\n1\n", app.Phone.Run("tap -"));
            Assert.Equal("300000", app.Top<ShoppingManagerPage>().TotalPrice);
        }

        // The staff build's scan page too: once a page is closed its scan line stops after the move under way.
        [Fact]
        public void ScanPagesStopTheirScanLineOnceClosed()
        {
            foreach (var make in new Func<Page>[] { () => new RegisterCusDevicePage(), () => new UnregisterDevicePage() })
            {
                Page page = null;
                app.Open(() => new EmptyPage());
                // page is assigned inside the Invoke so that the loop can still inspect it after
                // Back has popped it.
                app.Phone.Invoke(() => global::App.App.CurrentApp.MainPage.Navigation.PushAsync(page = make()));
                app.Phone.Run("back");
                // The two seconds let a move already under way finish; "LayoutTo" is the name
                // under which Xamarin.Forms runs a LayoutTo animation.
                app.Phone.Run("wait 2");
                var moving = true;
                app.Phone.Invoke(() => moving = Views(page).OfType<BoxView>().Any(b => b.AnimationIsRunning("LayoutTo")));
                Assert.False(moving);
            }
        }

        // Every dialog's task completes when the dialog is closed with Back instead of a button.
        [Fact]
        public async Task DialogsClosedWithBackCompleteTheirTasks()
        {
            var alerts = global::App.Global.Instance.AlertService;
            var tasks = new List<Task>();
            foreach (var show in new Func<Task>[] { () => alerts.DisplayAlert("t", "m"),
                () => alerts.DisplayYesNoAlert("t", "m"), () => alerts.DisplayTextInputAlert("t", "m") })
            {
                Task task = null;
                // Each dialog is opened on the phone's thread and closed at once with Back, before
                // the next one is shown.
                app.Phone.Invoke(() => task = show());
                app.Phone.Run("back");
                tasks.Add(task);
            }
            Assert.All(tasks, t => Assert.True(t.IsCompleted));
            // The casts throw if the yes/no or text-input alert returns another task type; Back
            // gives false for the yes/no dialog, and the test expects the text input to give back
            // "m".
            Assert.False(await (Task<bool>)tasks[1]);
            Assert.Equal("m", await (Task<string>)tasks[2]);
        }

        /// <summary>
        /// This yields the element first, then each logical child's subtree in turn (depth first),
        /// reached through IElementController.LogicalChildren.
        /// </summary>
        static IEnumerable<Element> Views(Element e)
        {
            return new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Views));
        }
    }
}
