/*
 * Tests the app's rule and manager classes in-process, without the phone program. Icon and status
 * rules are checked against the AppConfig held by StorageManager, so the shared fixture must set
 * that up first. ApiManager and DistanceManager are pointed at a short-lived loopback HttpListener
 * that gives one fixed reply. Their static URLs are swapped for each test and restored in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using SupplierServer;
using Xunit;

namespace AppTests
{
    /// <summary>
    /// All tests in the "app" collection share the AppFixture, and xUnit runs them one after
    /// another, so the static URL swaps below do not overlap.
    /// </summary>
    [Collection("app")]
    public class RuleTests
    {
        /// <summary>
        /// Takes the fixture only so that xUnit creates it before these tests run.
        /// </summary>
        public RuleTests(AppFixture app)
        {
        }

        static AppConfig Config => StorageManager.Instance.AppConfig();

        /// <summary>
        /// Builds a reading with a 12 kg total by default; each test sets only the field it checks.
        /// </summary>
        static GasInfo Gas(float leakage = 0, float temperature = 0, float weight = 0, float total = 12)
        {
            return new GasInfo { gasLeakage = leakage, temperature = temperature, gasWeight = weight, gasTotalWeight = total };
        }

        // Icon n at the lower edge of its step shows n and its band's status; just below that edge shows n - 1.
        [Theory]
        [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)] [InlineData(6)]
        [InlineData(7)] [InlineData(8)] [InlineData(9)] [InlineData(10)] [InlineData(11)] [InlineData(12)]
        public void LeakageIconAndStatusFollowTheStoredBands(int icon)
        {
            var c = Config;
            // Icons 1-12 are three bands of four steps each. For example, icon 6 gives band 1 and
            // step 1, so the edge is leakageMid_s + (leakageHig_s - leakageMid_s)/4; with 20 and
            // 40 that is 25.
            int band = (icon - 1) / 4, step = (icon - 1) % 4;
            var starts = new[] { c.leakageLow_s, c.leakageMid_s, c.leakageHig_s };
            var ends = new[] { c.leakageMid_s, c.leakageHig_s, c.leakageHig_e };
            var delta = (ends[band] - starts[band]) / 4;
            var edge = starts[band] + delta * step;
            Assert.Equal("roriga_" + icon, Gas(edge).GasLeakageImage());
            Assert.Equal(new[] { "An toàn", "Cảnh báo", "Nguy hiểm" }[band], Gas(edge).GasLeakageStatus());
            // Icon 1 has no lower icon, so only the edges of icons 2-12 are checked from just
            // below.
            if (icon > 1)
                Assert.Equal("roriga_" + (icon - 1), Gas(edge - 0.01f).GasLeakageImage());
        }

        [Theory]
        [InlineData(false, -0.01f, "nhietke_low")]
        [InlineData(false, 0f, "nhietke_medium")]
        [InlineData(true, 0f, "nhietke_medium")]
        [InlineData(true, 0.01f, "nhietke_high")]
        public void TemperatureIconHasInclusiveMidBand(bool fromMidEnd, float offset, string icon)
        {
            var c = Config;
            // Both tempMid_s and tempMid_e give the medium icon; 0.01 below the start gives low,
            // and 0.01 above the end gives high.
            Assert.Equal(icon, Gas(temperature: (fromMidEnd ? c.tempMid_e : c.tempMid_s) + offset).TemperatureImage());
        }

        [Fact]
        public void GasWeightIconStepsEveryEightPoints()
        {
            for (var i = 1; i <= 11; i++)
            {
                // The argument is a fraction and the icon steps at each multiple of 0.08: 0.239
                // gives gas_2, and 0.241 gives gas_3.
                Assert.Equal("gas_" + (i - 1), Gas().GasWeightImage(i * 0.08f - 0.001f));
                Assert.Equal("gas_" + i, Gas().GasWeightImage(i * 0.08f + 0.001f));
            }
            // A fraction above 1 still gives gas_11, the highest icon.
            Assert.Equal("gas_11", Gas().GasWeightImage(1.5f));
        }

        [Theory]
        [InlineData(null, "gas_6")]
        [InlineData(0.5f, "gas_6")]
        [InlineData(24f, "gas_3")]
        public void DisplayGasInfoWeighsAgainstLastUsedOrTwelveKg(object lastUsedWeight, string icon)
        {
            // With 6 kg left: no record gives 6/12 = 0.5, and 0.5/0.08 = 6.25, so gas_6. A 24 kg
            // record gives 0.25, so gas_3. A 0.5 kg record expects the 12 kg result as well.
            var d = new DisplayGasInfo { GasInfo = new GasInfoDTO { gasInfo = Gas(weight: 6) } };
            if (lastUsedWeight != null)
                d.CustomerLastUsed = new CustomerLastUsed { GasWeight = (float)lastUsedWeight };
            Assert.Equal(icon, d.GasWeightImage());
            Assert.Equal("6 kg", d.GasRemainWeight());
        }

        [Fact]
        public async Task InsertCustomerRefusesAMissingCodeAndNull()
        {
            var db = DataManager.Instance;
            // A customer without a code and a null customer are both refused with false rather
            // than an exception.
            Assert.False(await db.InsertCustomerAsync(new CustomerInfo { name = "no code" }));
            Assert.False(await db.InsertCustomerAsync(null));
        }

        // Serves one fixed reply (status 0: nothing listens) at a loopback URL while call runs; returns the request URLs.
        static async Task<List<Uri>> Serving(int status, string body, Func<string, Task> call)
        {
            // A status of 0 leaves the listener unstarted, so nothing answers at the free URL and
            // the call fails to connect.
            var url = GasServer.FreeLoopbackUrl() + "/";
            var seen = new List<Uri>();
            using var listener = new HttpListener();
            if (status > 0)
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // Answers every request with the same status and body and records its URL, until
                // the listener is disposed when Serving returns.
                _ = Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        var context = await listener.GetContextAsync();
                        lock (seen)
                            seen.Add(context.Request.Url);
                        var bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.StatusCode = status;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }
            await call(url);
            return seen;
        }

        /// <summary>
        /// The failure cases are a 500 status with a JSON body, a 200 status with a body that is
        /// not JSON, and no server at all.
        /// </summary>
        [Theory]
        [InlineData(500, "{\"responseCode\":200,\"device-info\":{},\"app-config\":{\"website\":\"w\"}}")]
        [InlineData(200, "<html>not json</html>")]
        [InlineData(0, null)]
        public async Task ApiManagerGivesNullOnFailuresAndAnEmptyConfig(int status, string body)
        {
            var old = ApiManager.APIUrl;
            try
            {
                await Serving(status, body, async url =>
                {
                    ApiManager.APIUrl = url;
                    Assert.Null(await ApiManager.Instance.GetCustomerGasInfo("GS-1001", "KH001"));
                    Assert.Null(await ApiManager.Instance.GetCustomerLastUsedInfo("KH001"));
                    // GetAppConfig returns an object even on failure, with unset fields left at
                    // their defaults.
                    var config = await ApiManager.Instance.GetAppConfig();
                    Assert.Null(config.website);
                    Assert.Equal(0, config.leakageHig_s);
                });
            }
            finally
            {
                ApiManager.APIUrl = old;
            }
        }

        [Fact]
        public async Task DistanceElementsMapToStoresInOrder()
        {
            var old = DistanceManager.APIUrl;
            // The second store starts with old values so the test can see them replaced.
            var stores = new List<Store>
            {
                new Store { Latitude = 21.01, Longitude = 105.8 },
                new Store { Latitude = 20.5, Longitude = 106.5, Distance = 9, DistanceValue = "old" }
            };
            // The reply has three elements for two stores; the second element has no distance.
            const string reply = "{\"rows\":[{\"elements\":[{\"distance\":{\"value\":1200,\"text\":\"1.2 km\"}},{\"status\":\"NOT_FOUND\"},"
                + "{\"distance\":{\"value\":5,\"text\":\"5 m\"}}]}],\"status\":\"OK\"}";
            try
            {
                var seen = await Serving(200, reply, async url =>
                {
                    DistanceManager.APIUrl = url;
                    // The same list instance is returned after it is updated in place.
                    Assert.Same(stores, await DistanceManager.Instance.CalculateDistance(21.03, 105.8, stores));
                });
                // One request is sent, with the store coordinates joined by '|' as destinations.
                Assert.Contains("destinations=21.01,105.8|20.5,106.5|", WebUtility.UrlDecode(seen.Single().Query));
            }
            finally
            {
                DistanceManager.APIUrl = old;
            }
            // The first store gets 1200 and its text; the NOT_FOUND element resets the second
            // store to 0 and null; the third element, which has no store, is ignored.
            Assert.Equal(new object[] { 1200.0, "1.2 km", 0.0, null }, new object[] { stores[0].Distance, stores[0].DistanceValue, stores[1].Distance, stores[1].DistanceValue });
        }
    }
}
