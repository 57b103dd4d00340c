// The phone's command line: `dotnet Phone.dll [--home DIR]`, commands on standard input, screens on standard output.
using System;
using System.IO;
using System.Text;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--home" && i + 1 < args.Length)
                    home = args[++i];
                else if (args[i].StartsWith("--home="))
                    home = args[i].Substring("--home=".Length);
            }
            var screen = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
            // The app's own console output goes to stderr: stdout is the screen.
            Console.SetOut(Console.Error);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                screen.Write("! exception: " + ((Exception)e.ExceptionObject).Message + "\n! the app crashed\n");
                Console.Error.WriteLine("! exception: " + e.ExceptionObject);
            };
            var phone = new PhoneSession();
            screen.Write(phone.Start(home));
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                screen.Write("> " + line + "\n");
                if (line == "quit")
                    break;
                screen.Write(phone.Run(line));
            }
            screen.Flush();
            Environment.Exit(0);
            return 0;
        }
    }
}
