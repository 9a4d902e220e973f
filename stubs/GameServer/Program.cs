// Stands in for the game's servers. Starts the HTTP server and the SmartFox battle server on
// 127.0.0.1 and runs until Ctrl+C. Arguments: --http-port N (default 8088), --sfs-port N (default
// 9933), --zone NAME (default Dalritro), --match-wait MS (default 3000), --battle-seconds S
// (default 180).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort = 8088, sfsPort = 9933, matchWait = 3000, battleSeconds = 180;
            string zone = "Dalritro";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http-port": httpPort = int.Parse(args[i + 1]); break;
                    case "--sfs-port": sfsPort = int.Parse(args[i + 1]); break;
                    case "--zone": zone = args[i + 1]; break;
                    case "--match-wait": matchWait = int.Parse(args[i + 1]); break;
                    case "--battle-seconds": battleSeconds = int.Parse(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine("unknown argument " + args[i]);
                        return 2;
                }
            }

            HttpServer http = new HttpServer(httpPort);
            http.Start();
            Console.WriteLine("HTTP stand-in on 127.0.0.1:{0}", http.Port);

            SfsServer sfs = new SfsServer(sfsPort);
            sfs.Zone = zone;
            sfs.MatchWaitMs = matchWait;
            sfs.BattleDurationMs = battleSeconds * 1000;
            sfs.PointsAwarded = http.Lobby.AwardBattle;
            sfs.Start();
            Console.WriteLine("SmartFox stand-in on 127.0.0.1:{0}, zone {1}", sfs.Port, sfs.Zone);
            // The match answer ("rf") names this SmartFox server.
            http.Lobby.SfsPort = sfs.Port;
            http.Lobby.SfsZone = sfs.Zone;

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
            quit.WaitOne();
            sfs.Stop();
            http.Dispose();
            return 0;
        }
    }
}
