using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using VrPlayer.Server;

namespace VrPlayer.Tests
{
    /// <summary>
    /// One user's phone: a fresh data folder, the server stand-in on loopback, and runs of the
    /// program through the player stand-in (its own start and scene table) on typed commands.
    /// </summary>
    public sealed class PlayerRun : IDisposable
    {
        public const string SignedIn = "{\"id\":\"90001\",\"login_token\":\"tok-90001-a7c3\",\"username\":\"林夏\",\"sex\":2,\"age\":25}";

        public readonly string Data = Path.Combine(Path.GetTempPath(), "vrplayer-test-" + Guid.NewGuid().ToString("N"));
        public readonly StandInServer Server;
        /// <summary>Where the program's HTTP requests go; the server stand-in unless a test points it elsewhere.</summary>
        public string HttpBase;
        readonly bool ownServer;

        public PlayerRun(string userJson = SignedIn, StandInServer server = null)
        {
            Directory.CreateDirectory(Data);
            if (userJson != null) File.WriteAllText(Path.Combine(Data, "user.json"), userJson);
            ownServer = server == null;
            Server = server ?? StandInServer.Start();
            HttpBase = Server.HttpBase;
        }

        /// <summary>A run that has already walked the first-use guide.</summary>
        public static PlayerRun PastGuide(string userJson = SignedIn)
        {
            PlayerRun run = new PlayerRun(userJson);
            File.WriteAllText(Path.Combine(run.Data, "PlayerPrefs.json"), "{\"FirstUseFlag\":1}");
            return run;
        }

        public string PhoneFile(string name)
        {
            Directory.CreateDirectory(Path.Combine(Data, "phone"));
            return Path.Combine(Data, "phone", name);
        }

        /// <summary>Starts the program, types the commands and returns what it printed, errors included.</summary>
        public string Play(params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "VrPlayer.Player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Data
            };
            info.Environment["VRPLAYER_SERVER"] = HttpBase;
            info.Environment["VRPLAYER_ROOM"] = Server.RoomAddress;
            info.Environment["VRPLAYER_DATA"] = Data;
            using (Process p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                foreach (string c in commands) p.StandardInput.WriteLine(c);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(120000)) p.Kill();
                return output + error.Result;
            }
        }

        /// <summary>The screens printed by "screen" commands, in order.</summary>
        public static List<string> Screens(string output)
        {
            return output.Split(new[] { "scene " }, StringSplitOptions.None).Skip(1).Select(s => "scene " + s).ToList();
        }

        public static string Last(string output)
        {
            return Screens(output).Last();
        }

        /// <summary>The lines of one page (or scene object) in a screen.</summary>
        public static string Page(string screen, string page)
        {
            string[] blocks = screen.Split(new[] { "== " }, StringSplitOptions.None);
            return blocks.FirstOrDefault(b => b.StartsWith(page + "(Clone)") || b.StartsWith(page + "\n")) ?? string.Empty;
        }

        public void Dispose()
        {
            if (ownServer) Server.Dispose();
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
