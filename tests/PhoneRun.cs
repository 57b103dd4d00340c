// Runs the phone program as a child process against an in-process server over seed.json (optionally edited).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SupplierServer;

namespace AppTests
{
    /// <summary>
    /// Owns a temporary folder and a server for one test; Run can be called several times on the
    /// same Home so that app state carries over between starts.
    /// </summary>
    public sealed class PhoneRun : IDisposable
    {
        public static readonly string[] Login = { "type UserNameEntry nhanvien1", "type PasswordEntry matkhau1", "tap Kích hoạt" };
        /// <summary>
        /// A no-op command used as a sync point: reading its echo line "&gt; wait 0" shows that the
        /// phone has processed every command before it.
        /// </summary>
        const string Mark = "wait 0";
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(120);

        /// <summary>
        /// A new GUID per instance keeps the homes and seed copies of parallel tests apart.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "phonerun-" + Guid.NewGuid().ToString("N"));
        public readonly GasServer Server;
        public string Home => Path.Combine(dir, "home");

        /// <summary>
        /// Reads the default seed, lets the test edit it, writes the copy into the temporary
        /// folder, and starts the server on that copy.
        /// </summary>
        public PhoneRun(Action<JObject> editSeed = null)
        {
            Directory.CreateDirectory(dir);
            var data = JObject.Parse(File.ReadAllText(GasServer.DefaultDataFile));
            editSeed?.Invoke(data);
            var file = Path.Combine(dir, "data.json");
            File.WriteAllText(file, data.ToString());
            Server = GasServer.Start(null, file);
        }

        // Logs in on a new home, then runs the steps; screen 0 is the one after logging in.
        public List<string> AfterLogin(params object[] steps)
        {
            // Run returns 1 + 3 + n screens for n extra steps; skipping Login.Length (3) screens
            // leaves the screen after the login tap at index 0.
            return Run(Login.Concat(steps).ToArray()).Skip(Login.Length).ToList();
        }

        // Starts the phone on Home and runs the steps (a string is a command, an Action runs once the screen before it is
        // shown); screen 0 is the start, screen i the one after the i-th command.
        public List<string> Run(params object[] steps)
        {
            // UTF8Encoding(false) writes no byte order mark, so the first command reaches the
            // phone without stray bytes.
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardInputEncoding = new UTF8Encoding(false), StandardOutputEncoding = Encoding.UTF8, UseShellExecute = false
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Phone.dll"));
            info.ArgumentList.Add("--home");
            info.ArgumentList.Add(Home);
            info.Environment["GAS_SERVER"] = Server.Url;
            var output = new StringBuilder();
            var errors = new StringBuilder();
            // Released once for each marker echo read, so each Action waits for its own marker.
            var marked = new SemaphoreSlim(0);
            using var phone = Process.Start(info);
            phone.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            phone.BeginErrorReadLine();
            // Reads stdout line by line, adding '\n' back, under a lock because the catch block
            // reads the same buffer.
            var reading = Task.Run(() =>
            {
                string line;
                while ((line = phone.StandardOutput.ReadLine()) != null)
                {
                    lock (output) output.Append(line).Append('\n');
                    if (line == "> " + Mark)
                        marked.Release();
                }
            });
            try
            {
                foreach (var step in steps)
                {
                    // Writes the marker and blocks until its echo arrives, so the action runs only
                    // after the phone has shown the screen for the previous command.
                    if (step is Action action)
                    {
                        phone.StandardInput.Write(Mark + "\n");
                        phone.StandardInput.Flush();
                        if (!marked.Wait(Limit))
                            throw new TimeoutException("the phone did not reach " + Mark);
                        action();
                    }
                    else
                        phone.StandardInput.Write(step + "\n");
                }
                // Closing stdin ends the command stream; the phone must then exit and the reader
                // must reach end of stream within Limit.
                phone.StandardInput.Close();
                if (!reading.Wait(Limit) || !phone.WaitForExit(Limit))
                    throw new TimeoutException("the phone did not finish");
            }
            catch (Exception e)
            {
                // Kills the whole process tree and adds the captured stdout and stderr to the
                // exception, so the failing screen is visible.
                if (!phone.HasExited)
                    phone.Kill(true);
                lock (output) lock (errors)
                    throw new Exception(e.Message + "\n" + output + "\n--- stderr:\n" + errors, e);
            }
            // Any output line that starts with "! " fails the run, even when the process exits
            // normally.
            if (Regex.IsMatch(output.ToString(), "^! ", RegexOptions.Multiline))
                throw new Exception("the phone reported a fault:\n" + output + "\n--- stderr:\n" + errors);
            // The capturing group keeps the "> command" lines at odd indices and the screen texts
            // at even ones. For example, "S0> a\nS1> wait 0\nS2" gives ["S0","> a","S1","> wait
            // 0","S2"], which the filter reduces to ["S0","S1"], dropping the text after each
            // marker.
            var parts = Regex.Split(output.ToString(), "^(> .*)\n", RegexOptions.Multiline);
            return parts.Where((p, i) => i % 2 == 0 && (i == 0 || parts[i - 1] != "> " + Mark)).ToList();
        }

        // A step that gives the customer a new cylinder on the server, as the supplier's other systems would.
        public Action NewCylinder(string customerCode, double bottleWeight)
        {
            return () =>
            {
                using var http = new HttpClient();
                var body = new JObject { ["gas-info-update"] = new JObject { ["customer_code"] = customerCode, ["gas_bottle_weight"] = bottleWeight } };
                // The action blocks on the reply and throws on a non-success status, which Run's
                // catch reports with the phone output.
                http.PostAsync(Server.Url + "/client-gate", new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            };
        }

        // What the app keeps in SimpleStorage, its files as one text.
        public string Storage()
        {
            // Joins every SimpleStorage file in Home/Documents into one string, so tests search it
            // with Contains or Regex.
            return string.Concat(Directory.GetFiles(Path.Combine(Home, "Documents"), "SimpleStorage.*.json").Select(File.ReadAllText));
        }

        public void Dispose()
        {
            Server.Dispose();
            try
            {
                // An IOException while deleting is ignored so that cleanup cannot fail a test that
                // has already passed.
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
