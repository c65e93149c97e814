extern alias server;

using System;
using System.Diagnostics;
using System.Threading;

using Protocol;

namespace Project13_Client.Tests
{
    /// <summary>
    /// The stand-in game server, run once in this process on the port that the client uses, and
    /// other players that reach it through their own ClientLogic.
    /// </summary>
    static class StandIn
    {
        static server::GameServer.Server _server;

        public static void Start()
        {
            if (_server == null)
            {
                _server = new server::GameServer.Server();
                _server.Start(Message.Port);
            }
        }

        /// <summary>
        /// Another player: a ClientLogic of its own, connected to 127.0.0.1 and logged in.
        /// </summary>
        public static ClientLogic Connect(string name)
        {
            Start();
            ClientLogic client = (ClientLogic)Activator.CreateInstance(typeof(ClientLogic), true);
            client.TempServerIP = "127.0.0.1";
            client.ConnectToServer(name);
            return client;
        }

        /// <summary>
        /// Waits up to the given seconds for what the server sends.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
