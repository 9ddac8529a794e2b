// Stand-in for the phone's native room socket: one line per message ("id|payload") to and from the room
// server, each received line delivered to the program's receiver object with UnitySendMessage. The
// connect state goes to the program as message 9998: a lost connection is reported as Connecting while
// it is retried (three times, three seconds apart), then as ConnectSuccess or ConnectFail.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace VrPlayer.Player
{
    public class RoomSocket
    {
        const int Reconnect = 9998;
        const int RetrySeconds = 3;
        const int Retries = 3;

        readonly object gate = new object();
        TcpClient client;
        StreamWriter writer;
        string address, login, receiver, method;
        bool stopped = true;
        int retriesLeft;
        TaskCompletionSource<bool> reply;

        public void Connect(string address, string userJson, string receiver, string method)
        {
            Stop();
            lock (gate)
            {
                this.address = address;
                login = userJson;
                this.receiver = receiver;
                this.method = method;
                stopped = false;
            }
            retriesLeft = 0;
            Task run = Task.Run(() => Open(false));
            EngineLoop.TrackIO(run);
        }

        public void Stop()
        {
            lock (gate)
            {
                stopped = true;
                if (client != null) client.Close();
                client = null;
                writer = null;
            }
        }

        public void Send(int proto, string msg)
        {
            lock (gate)
            {
                if (writer == null)
                {
                    Debug.LogWarning("room socket: not connected, dropped " + proto);
                    return;
                }
                Write(proto + "|" + msg);
            }
        }

        /// <summary>Writes a line; frames wait (in real time) for the answer, or a second, like any request in flight.</summary>
        void Write(string line)
        {
            reply = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EngineLoop.TrackIO(Task.WhenAny(reply.Task, Task.Delay(1000)));
            try
            {
                writer.Write(line + "\n");
                writer.Flush();
            }
            catch (IOException e)
            {
                Debug.LogWarning("room socket: send failed " + e.Message);
            }
        }

        void Deliver(string line)
        {
            AndroidJavaClass.UnitySendMessage(receiver, method, line);
        }

        void Open(bool again)
        {
            string[] hostPort = address.Split(':');
            TcpClient c = new TcpClient { NoDelay = true };
            try
            {
                c.Connect(hostPort[0], int.Parse(hostPort[1]));
            }
            catch (SocketException)
            {
                c.Dispose();
                Retry();
                return;
            }
            NetworkStream stream = c.GetStream();
            lock (gate)
            {
                if (stopped)
                {
                    c.Close();
                    return;
                }
                client = c;
                retriesLeft = Retries;
                writer = new StreamWriter(stream, new UTF8Encoding(false));
                Write((int)Protocal.Login + "|" + login);
            }
            if (again) Deliver(Reconnect + "|" + (int)EConnectState.ConnectSuccess);
            new Thread(() => Read(c, stream)) { IsBackground = true, Name = "room socket" }.Start();
        }

        void Read(TcpClient c, NetworkStream stream)
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Deliver(line);
                    TaskCompletionSource<bool> r = reply;
                    if (r != null) r.TrySetResult(true);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (gate)
            {
                if (stopped || client != c) return;
                client = null;
                writer = null;
            }
            Retry();
        }

        void Retry()
        {
            lock (gate)
            {
                if (stopped) return;
                if (retriesLeft == 0)
                {
                    Deliver(Reconnect + "|" + (int)EConnectState.ConnectFail);
                    return;
                }
                retriesLeft--;
            }
            Deliver(Reconnect + "|" + (int)EConnectState.Connecting);
            Task.Delay(TimeSpan.FromSeconds(RetrySeconds)).ContinueWith(t => Open(true));
        }
    }
}
