// Stand-in for the program's servers: command line that runs the content HTTP server and the room server until Ctrl+C.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace VrPlayer.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort = 8080, roomPort = 9090;
            string catalogue = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--http" when int.TryParse(value, out httpPort): i++; break;
                    case "--room" when int.TryParse(value, out roomPort): i++; break;
                    case "--catalogue" when value != null: catalogue = value; i++; break;
                    default:
                        Console.Error.WriteLine("usage: VrPlayer.Server [--http PORT] [--room PORT] [--catalogue PATH]");
                        return 2;
                }
            }
            using ManualResetEventSlim stop = new ManualResetEventSlim();
            // Ctrl+C or a termination signal stops the servers; closing stdin does not (it may run in the background).
            using PosixSignalRegistration onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); });
            using PosixSignalRegistration onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
            using (StandInServer server = StandInServer.Start(httpPort, roomPort, catalogue, line => Console.WriteLine(line)))
            {
                Console.WriteLine("HTTP " + server.HttpBase);
                Console.WriteLine("ROOM " + server.RoomAddress);
                stop.Wait();
            }
            return 0;
        }
    }
}
