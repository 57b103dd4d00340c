// The phone: starts the app as Android does (MainApplication, then the launcher activity and its lifecycle
// callbacks), waits for it to settle after each command and shows the screen as text. Usable as a library.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Runtime;
using Android.Widget;
using AndroidHUD;
using Firebase.Iid;
using Firebase.Messaging;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;

namespace Phone
{
    public class PhoneSession
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150);
        static readonly TimeSpan SoftLimit = TimeSpan.FromSeconds(10);
        static readonly TimeSpan HardLimit = TimeSpan.FromSeconds(30);
        static readonly TimeSpan RealWaitLimit = TimeSpan.FromSeconds(5);

        readonly List<string> messages = new List<string>();
        Assembly appAssembly;

        public static string Server
        {
            get
            {
                var server = Environment.GetEnvironmentVariable("GAS_SERVER");
                return string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server.TrimEnd('/');
            }
        }

        // Makes HOME the app's private folder, points the app at the server, starts the app; returns the first screen.
        public string Start(string home)
        {
            home = Path.GetFullPath(string.IsNullOrEmpty(home) ? "phone-home" : home);
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            HttpWatch.Start();
            MainThread.UnhandledException += Report;
            MainThread.Start();
            App.Classes.Managers.ApiManager.APIUrl = Server + "/client-gate";
            App.Classes.Managers.LocationManager.APIUrl = Server + "/maps/api/geocode/json";
            App.Classes.Managers.DistanceManager.APIUrl = Server + "/maps/api/distancematrix/json";
            appAssembly = Assembly.Load("AppDroid");
            Invoke(Launch);
            return Screen();
        }

        void Launch()
        {
            var types = appAssembly.GetTypes();
            var applicationType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var application = (Android.App.Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            var activityType = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.PerformCreate(null);
            application.DispatchActivityCreated(activity, null);
            application.DispatchActivityStarted(activity);
            application.DispatchActivityResumed(activity);
        }

        // Once the app has settled: the lines said since the last screen, then the screen.
        public string Screen()
        {
            Settle();
            var lines = new List<string>();
            Invoke(() => lines = ScreenReader.Read(PhonePlatform.Application).Lines);
            lock (messages)
            {
                lines.InsertRange(0, messages);
                messages.Clear();
            }
            return string.Concat(lines.Select(l => l + "\n"));
        }

        // Runs one command line and returns the screen after it.
        public string Run(string command)
        {
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            switch (verb)
            {
                case "tap":
                    OnScreen(screen => Act(screen, Unquote(rest), t => t.Tap, "tap"));
                    break;
                case "type":
                    var target = FirstWord(rest, out var text);
                    if (target == "dialog")
                        Invoke(() =>
                        {
                            var field = Dialog.Shown.OfType<AlertDialog>().LastOrDefault()?.View as EditText;
                            if (field == null)
                                Say("! no dialog field");
                            else
                                field.Text = text;
                        });
                    else
                        OnScreen(screen => Act(screen, target, t => t.Type == null ? null : () => t.Type(text), "type into"));
                    break;
                case "toggle":
                    OnScreen(screen => Act(screen, Unquote(rest), t => t.Toggle, "toggle"));
                    break;
                case "pick":
                    Pick(rest);
                    break;
                case "press":
                    Invoke(() => Press(Unquote(rest)));
                    break;
                case "scan":
                    OnScreen(screen =>
                    {
                        var scanner = screen.Targets.Select(t => t.Scanner).LastOrDefault(s => s != null);
                        if (scanner == null)
                            Say("! no camera");
                        else
                            scanner.RaiseScanResult(new ZXing.Result(rest, null, null, ZXing.BarcodeFormat.QR_CODE));
                    });
                    break;
                case "back":
                    Invoke(Back);
                    break;
                case "menu":
                    Invoke(() =>
                    {
                        var menu = Pages().OfType<MasterDetailPage>().FirstOrDefault();
                        if (menu == null)
                            Say("! no menu");
                        else
                            menu.IsPresented = true;
                    });
                    break;
                case "wait":
                    double seconds;
                    if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
                        Wait(TimeSpan.FromSeconds(seconds));
                    else
                        Say("! wait SECONDS");
                    break;
                case "network":
                    // The command sets IsConnected directly in this stub, unlike
                    // Plugin.Connectivity, where IsConnected has only a getter and follows the
                    // device's network.
                    if (rest == "on" || rest == "off")
                        CrossConnectivity.Current.IsConnected = rest == "on";
                    else
                        Say("! network on|off");
                    break;
                case "gps":
                    var parts = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    double latitude, longitude;
                    // The command sets CurrentPosition directly in this stub, unlike
                    // Plugin.Geolocator, which has no settable position and takes positions from
                    // the device's location provider.
                    if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                        && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                        CrossGeolocator.Current.CurrentPosition = new Plugin.Geolocator.Abstractions.Position(latitude, longitude);
                    else
                        Say("! gps LAT LNG");
                    break;
                case "token":
                    // The command sets the token directly in this stub and then runs the app's
                    // refresh callback, unlike Firebase on Android, where the instance token is
                    // read-only and is issued by Firebase's servers.
                    FirebaseInstanceId.Instance.Token = rest;
                    OnWorker(() => MakeService<FirebaseInstanceIdService>().OnTokenRefresh());
                    break;
                case "push":
                    var bar = rest.IndexOf('|');
                    var title = bar < 0 ? rest : rest.Substring(0, bar).Trim();
                    var body = bar < 0 ? null : rest.Substring(bar + 1).Trim();
                    OnWorker(() => MakeService<FirebaseMessagingService>().OnMessageReceived(new RemoteMessage("phone", title, body)));
                    break;
                case "quit":
                    return "";
                default:
                    Say("! unknown command: " + verb);
                    break;
            }
            return Screen();
        }

        void OnScreen(Action<ScreenReader> action)
        {
            Invoke(() =>
            {
                var screen = ScreenReader.Read(PhonePlatform.Application);
                if (Dialog.Shown.Count > 0)
                    Say("! a dialog is open");
                else if (AndHUD.Shared.IsShowing)
                    Say("! the hud is up");
                else
                    action(screen);
            });
        }

        // Finds the target by x:Name, then by its visible text (exact, any case, then a unique part), and runs the action.
        void Act(ScreenReader screen, string query, Func<Target, Action> actionOf, string what)
        {
            var tests = new Func<Target, bool>[]
            {
                t => t.Name == query,
                t => t.Texts.Contains(query),
                t => t.Texts.Any(x => string.Equals(x, query, StringComparison.OrdinalIgnoreCase)),
                t => t.Texts.Any(x => x.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)
            };
            foreach (var test in tests)
            {
                var found = screen.Targets.Where(test).ToList();
                if (found.Count == 0)
                    continue;
                var able = found.Where(t => actionOf(t) != null).GroupBy(t => t.Key).ToList();
                if (able.Count == 1)
                    actionOf(able[0].First())();
                else if (able.Count > 1)
                    Say("! ambiguous " + query);
                else
                    Say("! cannot " + what + " " + query);
                return;
            }
            Say("! no " + query);
        }

        void Pick(string rest)
        {
            var space = rest.LastIndexOf(' ');
            int row;
            if (space < 0 || !int.TryParse(rest.Substring(space + 1), out row))
            {
                Say("! pick LIST N");
                return;
            }
            var name = Unquote(rest.Substring(0, space).Trim());
            OnScreen(screen =>
            {
                var lists = screen.Targets.Where(t => t.List != null).ToList();
                var target = lists.FirstOrDefault(t => t.Name == name) ?? (lists.Count == 1 && name == "list" ? lists[0] : null);
                if (target == null)
                {
                    Say("! no " + name);
                    return;
                }
                var cells = ((ITemplatedItemsView<Cell>)target.List).TemplatedItems;
                if (row < 1 || row > cells.Count)
                    Say("! no row " + row);
                else
                    target.List.NotifyRowTapped(row - 1, cells[row - 1]);
            });
        }

        void Press(string text)
        {
            var dialog = Dialog.Shown.OfType<AlertDialog>().LastOrDefault();
            if (dialog == null)
            {
                Say("! no dialog");
                return;
            }
            var choices = dialog.Choices.ToList();
            var choice = choices.FirstOrDefault(c => c == text)
                ?? choices.FirstOrDefault(c => string.Equals(c, text, StringComparison.OrdinalIgnoreCase));
            if (choice == null)
            {
                var parts = choices.Where(c => c != null && c.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                choice = parts.Count == 1 ? parts[0] : null;
            }
            if (choice == null)
                Say("! no " + text);
            else
                dialog.Press(choice);
        }

        // Android's back key: cancels an open dialog, else the pages handle it (the menu closes, the top page pops).
        void Back()
        {
            var dialog = Dialog.Shown.LastOrDefault();
            if (dialog != null)
            {
                dialog.Cancel();
                return;
            }
            var menu = Pages().OfType<MasterDetailPage>().FirstOrDefault(m => m.IsPresented);
            if (menu != null)
            {
                menu.IsPresented = false;
                return;
            }
            var main = PhonePlatform.Application?.MainPage;
            if (main != null && main.Navigation.ModalStack.Count > 0)
                main.Navigation.PopModalAsync();
            else if (main == null || !main.SendBackButtonPressed())
                Say("! nothing to go back to");
        }

        IEnumerable<Page> Pages()
        {
            var chain = new List<Page>();
            ScreenReader.VisiblePage(PhonePlatform.Application?.MainPage, chain);
            return chain;
        }

        // Lets time pass: up to a few seconds really, the rest on the phone's clock, running the timers due in order.
        void Wait(TimeSpan time)
        {
            var end = MainThread.Now + time;
            var real = time < RealWaitLimit ? time : RealWaitLimit;
            Thread.Sleep(real);
            Settle();
            while (true)
            {
                var due = MainThread.NextTimerDue;
                if (due == null || due.Value > end)
                    break;
                MainThread.AdvanceTo(due.Value);
                Settle();
            }
            MainThread.AdvanceTo(end);
        }

        T MakeService<T>()
        {
            var type = appAssembly.GetTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
                throw new InvalidOperationException("no " + typeof(T).Name + " in " + appAssembly.GetName().Name);
            return (T)Activator.CreateInstance(type);
        }

        // Waits until the main thread has nothing to do, no HTTP request is in flight, no pool work is queued and
        // the HUD is down, for a short quiet period (animation ticks do not count).
        void Settle()
        {
            var clock = Stopwatch.StartNew();
            var calmSince = TimeSpan.MinValue;
            while (clock.Elapsed < HardLimit)
            {
                var soft = clock.Elapsed > SoftLimit || (PoolIdle() && !AndHUD.Shared.IsShowing);
                var calm = soft && MainThread.IsIdle && HttpWatch.InFlight == 0
                    && MainThread.SinceLastWork >= Quiet && HttpWatch.SinceLastActivity >= Quiet;
                if (!calm)
                    calmSince = TimeSpan.MinValue;
                else if (calmSince == TimeSpan.MinValue)
                    calmSince = clock.Elapsed;
                else if (clock.Elapsed - calmSince >= Quiet)
                    return;
                Thread.Sleep(10);
            }
        }

        // Queued work only: threads that a host (a test runner, a server in the same process) keeps busy don't count.
        static bool PoolIdle()
        {
            return ThreadPool.PendingWorkItemCount == 0;
        }

        // Runs the action on the phone's main thread and waits for it; an exception shows as `! exception: ...`.
        public void Invoke(Action action)
        {
            if (MainThread.IsMainThread)
            {
                Guard(action);
                return;
            }
            var done = new ManualResetEventSlim();
            MainThread.Post(() =>
            {
                Guard(action);
                done.Set();
            });
            if (!done.Wait(HardLimit))
                Say("! the main thread is blocked");
        }

        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // Runs a service callback on a worker thread, as Android runs Firebase's; its async continuations stay off the
        // main thread and their exceptions are reported.
        void OnWorker(Action action)
        {
            var done = new ManualResetEventSlim();
            new WorkerContext(this).Post(_ =>
            {
                try
                {
                    action();
                }
                finally
                {
                    done.Set();
                }
            }, null);
            done.Wait(HardLimit);
        }

        void Say(string line)
        {
            lock (messages)
                messages.Add(line);
        }

        internal void Report(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            Say("! exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine("! exception: " + e);
        }

        static string FirstWord(string text, out string rest)
        {
            text = text.Trim();
            int end;
            string word;
            if (text.StartsWith("\""))
            {
                end = text.IndexOf('"', 1);
                end = end < 0 ? text.Length : end + 1;
                word = Unquote(text.Substring(0, end));
            }
            else
            {
                end = text.IndexOf(' ');
                end = end < 0 ? text.Length : end;
                word = text.Substring(0, end);
            }
            rest = end < text.Length ? text.Substring(end + 1) : "";
            return word;
        }

        static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
        }

        class WorkerContext : SynchronizationContext
        {
            readonly PhoneSession phone;

            public WorkerContext(PhoneSession phone)
            {
                this.phone = phone;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    SetSynchronizationContext(this);
                    phone.Guard(() => d(state));
                    SetSynchronizationContext(null);
                });
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
