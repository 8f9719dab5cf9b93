// Sustituto (stand-in) del servidor del API: lo arranca en el puerto dado (8080 si no se da) hasta que se cierre.
using System;
using System.IO;
using System.Threading;

namespace Tordatro.Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var server = new ApiServer(port, Path.Combine(AppContext.BaseDirectory, "accounts.txt"));
            server.Start();
            Console.WriteLine("API stand-in en " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
