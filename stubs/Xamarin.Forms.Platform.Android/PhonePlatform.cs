// Stand-in for the Xamarin.Forms Android platform's renderers, as far as pages go: it enables each page it shows,
// sends Appearing/Disappearing as pages come to and leave the screen, answers DisplayActionSheet with an Android
// dialog, and keeps the URIs the app asked to open for the phone to show.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class PhonePlatform
    {
        static readonly object subscriber = new object();
        static readonly List<Uri> openedUris = new List<Uri>();
        static List<Page> shown = new List<Page>();

        public static Application Application { get; private set; }

        // Phone hook: true once the app asked to quit.
        public static bool HasQuit { get; private set; }

        // Phone hook: the URIs opened since the last call (a dialer, a browser).
        public static IList<Uri> TakeOpenedUris()
        {
            lock (openedUris)
            {
                var uris = openedUris.ToList();
                openedUris.Clear();
                return uris;
            }
        }

        internal static void OpenUri(Uri uri)
        {
            lock (openedUris)
                openedUris.Add(uri);
        }

        internal static void Quit()
        {
            HasQuit = true;
        }

        internal static void Load(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            Application = application;
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => ShowActionSheet(args));
            MainThread.AfterWork = Refresh;
            application.SendStart();
            Refresh();
        }

        // Enables every page that has a place on screen and sends Appearing/Disappearing to those that came or went.
        static bool Refresh()
        {
            var pages = new List<Page>();
            var modals = Application.MainPage?.Navigation.ModalStack ?? new List<Page>();
            Collect(modals.Count > 0 ? modals.Last() : Application.MainPage, pages);
            var gone = shown.Where(p => !pages.Contains(p)).ToList();
            var come = pages.Where(p => !shown.Contains(p)).ToList();
            shown = pages;
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in come)
                page.SendAppearing();
            return gone.Count > 0 || come.Count > 0;
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            Enable(page);
            pages.Add(page);
            if (page is MasterDetailPage masterDetail)
            {
                Collect(masterDetail.Master, pages);
                Collect(masterDetail.Detail, pages);
            }
            else if (page is NavigationPage navigation)
            {
                foreach (var below in navigation.Navigation.NavigationStack)
                    Enable(below);
                Collect(navigation.CurrentPage, pages);
            }
            else if (page is TabbedPage tabbed)
            {
                Collect(tabbed.CurrentPage, pages);
            }
        }

        static void Enable(Page page)
        {
            ((IVisualElementController)page).IsPlatformEnabled = true;
        }

        static void ShowActionSheet(ActionSheetArguments arguments)
        {
            var builder = new AlertDialog.Builder(Forms.Context);
            builder.SetTitle(arguments.Title);
            var items = arguments.Buttons.ToArray();
            builder.SetItems(items, (o, e) => arguments.SetResult(items[e.Which]));
            if (arguments.Cancel != null)
                builder.SetPositiveButton(arguments.Cancel, (o, e) => arguments.SetResult(arguments.Cancel));
            if (arguments.Destruction != null)
                builder.SetNegativeButton(arguments.Destruction, (o, e) => arguments.SetResult(arguments.Destruction));
            var dialog = builder.Create();
            dialog.CancelEvent += (o, e) => arguments.SetResult(null);
            dialog.Show();
        }
    }
}
