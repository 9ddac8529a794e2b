// Stand-in for the program's servers: starts the content HTTP server and the cinema room server on loopback for tests and the command line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace VrPlayer.Server
{
    public sealed class StandInServer : IDisposable
    {
        private readonly ContentApi http;
        private readonly RoomServer room;

        /// <summary>For example "http://127.0.0.1:8080".</summary>
        public string HttpBase { get; }

        /// <summary>For example "127.0.0.1:9090".</summary>
        public string RoomAddress { get; }

        /// <summary>The catalogue both sides answer from (read-only by convention).</summary>
        public Catalogue Catalogue { get; }

        private StandInServer(Catalogue catalogue, int httpPort, int roomPort, Action<string> log)
        {
            Catalogue = catalogue;
            room = new RoomServer(catalogue, roomPort, log);
            RoomAddress = "127.0.0.1:" + room.Port;
            // HttpListener cannot bind port 0, so a free port is found first; a lost race is retried.
            for (int attempt = 0; ; attempt++)
            {
                int port = httpPort != 0 ? httpPort : FreePort();
                try
                {
                    http = new ContentApi(catalogue, port, log);
                    HttpBase = "http://127.0.0.1:" + port;
                    break;
                }
                catch (HttpListenerException) when (httpPort == 0 && attempt < 10) { }
                catch { room.Dispose(); throw; }
            }
        }

        /// <summary>Port 0 picks a free loopback port; a null path uses catalogue.json next to this assembly.</summary>
        public static StandInServer Start(int httpPort = 0, int roomPort = 0, string cataloguePath = null, Action<string> log = null)
        {
            string path = cataloguePath ?? Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location) ?? AppContext.BaseDirectory, "catalogue.json");
            return new StandInServer(Catalogue.Load(path), httpPort, roomPort, log);
        }

        public void Dispose()
        {
            http?.Dispose();
            room.Dispose();
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
