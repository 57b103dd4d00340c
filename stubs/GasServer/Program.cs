// Stand-in for the supplier's server: the start command (--urls URL, --data FILE); runs until killed.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SupplierServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = GasServer.DefaultUrl, data = GasServer.DefaultDataFile;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                {
                    url = args[++i];
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: GasServer [--urls URL] [--data FILE]");
                    return 2;
                }
            }
            var done = new ManualResetEventSlim();
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            GasServer server;
            try
            {
                server = GasServer.Start(url, data);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("GasServer: " + ex.Message);
                return 1;
            }
            Console.WriteLine("GasServer listening on " + server.Url);
            done.Wait();
            server.Dispose();
            return 0;
        }
    }
}
