// Stand-in for the Zenvivo document server (the Utopia API the clients call): a small working
// replacement for running and testing the clients here. Not the real service.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UtopiaServer
{
    public static class Program
    {
        /// <summary>
        /// UtopiaServer.exe PORT CONTENT_FOLDER [SEED_JSON]. Listens on http://127.0.0.1:PORT/ until
        /// its input ends, Ctrl-C or it is killed.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: mono UtopiaServer.exe PORT CONTENT_FOLDER [SEED_JSON]");
                return 2;
            }

            var seedPath = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            var baseUrl = $"http://127.0.0.1:{port}";
            var server = new Server(seedPath, args[1], baseUrl);
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Console.WriteLine("listening on " + baseUrl);

            new Thread(() =>
            {
                while (Console.In.ReadLine() != null) { }
                listener.Stop();
                Environment.Exit(0);
            }) { IsBackground = true }.Start();

            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    break;
                }
                ThreadPool.QueueUserWorkItem(_ => server.Handle(context));
            }
            return 0;
        }
    }
}
