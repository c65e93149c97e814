using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Protocol;

namespace GameServer
{
    // One client's socket and what the server knows of the player. The fields are guarded by the
    // server's lock; writes are serialized by the connection's own lock.
    class Connection
    {
        readonly Socket socket;
        readonly StreamWriter writer;
        readonly object writeLock = new object();

        public readonly StreamReader Reader;
        public Thread Thread;
        public string Login;
        public Game Game;
        public int PlayerId;
        public bool Ready;

        public Connection(TcpClient client)
        {
            socket = client.Client;
            socket.NoDelay = true;
            socket.SendTimeout = 5000;  // a client that stops reading is dropped instead of blocking the server
            UTF8Encoding utf8 = new UTF8Encoding(false);
            Reader = new StreamReader(client.GetStream(), utf8);
            writer = new StreamWriter(client.GetStream(), utf8) { NewLine = "\n", AutoFlush = true };
        }

        public void Send(Message message)
        {
            SendLine(message.ToJson());
        }

        public void SendLine(string line)
        {
            lock (writeLock)
            {
                try
                {
                    writer.WriteLine(line);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    Close();    // the reader thread then sees the end and cleans up
                }
            }
        }

        // Closes the socket, also when already closed; a thread blocked reading it then gets end of
        // stream or an exception.
        public void Close()
        {
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // already closed
            }
            socket.Close();
        }
    }

    // One game: its state as the clients see it, plus the lobby countdown and the turn timer.
    class Game
    {
        public int Id;
        public GameState State;
        public List<Connection> Players = new List<Connection>();
        public bool Started;
        public int Countdown;   // seconds until the start; 0 while no countdown runs
        public int TimeLeft;    // seconds left in the current turn
    }
}
