// Stand-in for the game-centre server: runs Server on 127.0.0.1 at the port given as the first
// argument (default 8765) until Ctrl+C.
using System;
using System.Threading;

namespace ZennotixServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            Server server = new Server();
            server.Log = Console.WriteLine;
            server.Start(port);
            Console.WriteLine("Game-centre stand-in for '" + server.Handle + "' on " + server.Url + " (Ctrl+C stops it)");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
