/*
 * Starts one in-process server and one phone session on a fresh temporary home folder, pointing
 * the phone at the server through GAS_SERVER only while Phone.Start runs. Open and Top touch the
 * app's main page inside Phone.Invoke, and Dispose stops the server and removes the folder.
 */
using System;
using System.IO;
using Phone;
using SupplierServer;
using Xamarin.Forms;
using Xunit;

namespace AppTests
{
    // The app keeps process-wide singletons, so every in-process test shares one server and one phone.
    public sealed class AppFixture : IDisposable
    {
        public readonly GasServer Server = GasServer.Start(null, null);
        public readonly PhoneSession Phone = new PhoneSession();
        public readonly string Home = NewFolder();

        public AppFixture()
        {
            // The old value is restored in finally even if Start throws; setting null removes a
            // variable that was unset before.
            var old = Environment.GetEnvironmentVariable("GAS_SERVER");
            Environment.SetEnvironmentVariable("GAS_SERVER", Server.Url);
            try
            {
                Phone.Start(Home);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAS_SERVER", old);
            }
        }

        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "apptests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Opens the page as the app's main page, in a NavigationPage (the phone settles at the next command).
        public void Open(Func<Page> page)
        {
            Phone.Invoke(() => global::App.App.CurrentApp.MainPage = new NavigationPage(page()));
        }

        public T Top<T>() where T : Page
        {
            T top = null;
            // This gives null when the main page is not a NavigationPage or its current page is
            // not a T.
            Phone.Invoke(() => top = (global::App.App.CurrentApp.MainPage as NavigationPage)?.CurrentPage as T);
            return top;
        }

        public void Dispose()
        {
            Server.Dispose();
            try
            {
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// xUnit builds one AppFixture for all classes marked [Collection("app")] and disposes it after
    /// them.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
