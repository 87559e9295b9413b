// Stand-in for the game's server: the command line that starts it on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StandInServer
{
    static class Program
    {
        const string Usage =
@"GameServer --port N [--account NAME=PASSWORD]... [--repeat N] [--split]
  Stand-in game/broadcast server on 127.0.0.1:N (N = 0 picks a free port; the chosen one is printed).
  Plain TCP and WebSocket clients (ws://127.0.0.1:N/, binary frames) share the port.
  Login (msg id 11052100, or 1136): with --account options only those accounts are accepted, each
  with its password; without them any non-empty account whose password equals its name is accepted.
  Accepted: ResultID 0, Uin 10001, 10002... per account in order of first login, 16 random LoginState
  bytes. Refused: ResultID 1 unknown account, 2 wrong password, 3 bad check code.
  Every other packet is echoed back (reply from the FE it was sent to: SrcFE = request's DstFE).
  --repeat N  write each reply N times in one write;  --split  write each reply in two halves 100 ms apart.";

        static int Main(string[] args)
        {
            int port = -1, repeat = 1;
            bool split = false;
            var accounts = new Dictionary<string, string>();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--port": port = int.Parse(args[++i]); break;
                        case "--repeat": repeat = int.Parse(args[++i]); break;
                        case "--split": split = true; break;
                        case "--account":
                            var kv = args[++i].Split(new[] { '=' }, 2);
                            accounts[kv[0]] = kv.Length > 1 ? kv[1] : "";
                            break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
            }
            catch (Exception) { port = -1; }
            if (port < 0 || port > 65535) { Console.Error.WriteLine(Usage); return 2; }

            var server = new GameServer(accounts.Count > 0 ? accounts : null) { Repeat = repeat, Split = split };
            server.Start(port);
            Console.WriteLine("listening 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
