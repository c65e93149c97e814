// A plain stand-in for the game's server, not the real one: it keeps a list of games on one
// 8 x 8 map, starts them when every player is ready and applies the in-game actions with simple
// rules, so that the client can be played locally. Usage: GameServer [port]
using System;
using System.Threading;
using Protocol;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : Message.Port;
            Server server = new Server();
            server.Start(port);
            Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
