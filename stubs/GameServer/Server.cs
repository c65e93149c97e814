using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Protocol;

namespace GameServer
{
    /// <summary>
    /// The stand-in server: one thread accepts, one thread per connection reads requests and one
    /// ticker thread runs the countdowns and turn timers. All game state is guarded by one lock,
    /// and every message is sent while holding it, so updates reach a client before its Answer.
    /// </summary>
    public class Server
    {
        const int CountdownSeconds = 5;
        const int TurnSeconds = 60;
        const int StartMoney = 100;
        const int DrillIncome = 10;
        const int MaxCores = 5;     // the client's COUNTOFCORES
        const int MaxLevel = 5;
        static readonly int[][] StartTiles = { new[] { 1, 1 }, new[] { 6, 6 }, new[] { 1, 6 }, new[] { 6, 1 } };

        readonly object gate = new object();
        readonly List<Connection> connections = new List<Connection>();
        readonly List<Game> games = new List<Game>();
        readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        readonly Dictionary<string, Func<Connection, Message, string>> handlers;
        TcpListener listener;
        Thread acceptThread;
        Thread tickerThread;
        int nextGameId = 1;
        bool stopping;

        public int Port { get; private set; }

        public Server()
        {
            handlers = new Dictionary<string, Func<Connection, Message, string>>
            {
                { MessageType.Login, Login }, { MessageType.CreateGame, CreateGame },
                { MessageType.JoinGame, JoinGame }, { MessageType.Ready, Ready }, { MessageType.Leave, Leave },
            };
            string[] actions =
            {
                MessageType.NextStep, MessageType.BuildDrill, MessageType.DestroyDrill, MessageType.BuildBarrack,
                MessageType.BuildCannon, MessageType.LoadCannon, MessageType.FireCannon, MessageType.RaiseTile,
                MessageType.BuyUnits, MessageType.CreateTransport, MessageType.MoveUnits,
            };
            foreach (string type in actions)
            {
                handlers[type] = Action;
            }
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            tickerThread = new Thread(TickLoop) { IsBackground = true, Name = "GameServer ticker" };
            acceptThread.Start();
            tickerThread.Start();
        }

        public void Stop()
        {
            List<Connection> all;
            lock (gate)
            {
                if (listener == null || stopping) return;
                stopping = true;
                all = new List<Connection>(connections);
            }
            stopEvent.Set();
            listener.Stop();
            all.ForEach(c => c.Close());
            acceptThread.Join();
            tickerThread.Join();
            all.ForEach(c => c.Thread.Join());
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;     // the listener was stopped
                }
                Connection connection = new Connection(client);
                lock (gate)
                {
                    if (stopping)
                    {
                        connection.Close();
                        return;
                    }
                    connections.Add(connection);
                    connection.Thread = new Thread(() => ReadLoop(connection)) { IsBackground = true, Name = "GameServer client" };
                    connection.Thread.Start();
                }
            }
        }

        void ReadLoop(Connection connection)
        {
            try
            {
                string line;
                while ((line = connection.Reader.ReadLine()) != null)
                {
                    Message request;
                    try
                    {
                        request = Message.FromJson(line);
                    }
                    catch (JsonException)
                    {
                        request = null;
                    }
                    lock (gate)
                    {
                        connection.Send(Handle(connection, request));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // the connection broke or the server stopped: same as end of stream
            }
            lock (gate)
            {
                connections.Remove(connection);
                if (!stopping && connection.Game != null)
                {
                    LeaveGame(connection);
                    SendGamesList();
                }
            }
            connection.Close();
        }

        void TickLoop()
        {
            while (!stopEvent.WaitOne(1000))
            {
                lock (gate)
                {
                    foreach (Game game in games)
                    {
                        if (game.Started)
                        {
                            game.TimeLeft--;
                            SendToGame(game, TimeMessage(game.TimeLeft));
                            if (game.TimeLeft <= 0)
                            {
                                NextTurn(game);
                            }
                        }
                        else if (game.Countdown > 0)
                        {
                            game.Countdown--;
                            SendToGame(game, TimeMessage(game.Countdown));
                            if (game.Countdown == 0)
                            {
                                StartGame(game);
                            }
                        }
                    }
                }
            }
        }

        Message Handle(Connection player, Message request)
        {
            Func<Connection, Message, string> handler = null;
            string error =
                request == null ? "Bad message" :
                request.Type == null || !handlers.TryGetValue(request.Type, out handler) ? "Unknown request" :
                handler(player, request);
            return new Message { Type = MessageType.Answer, Error = error, PlayerId = player.PlayerId };
        }

        // ---- Lobby ----

        string Login(Connection player, Message request)
        {
            player.Login = request.Login ?? "";
            player.Send(GamesListMessage());
            return null;
        }

        string CreateGame(Connection player, Message request)
        {
            LeaveGame(player);
            Game game = new Game { Id = nextGameId++ };
            game.State = new GameState
            {
                MapOfTheGame = new Map(8, 8, 4), // 8 rows by 8 columns, all neutral, 4 slots
                FACTORYCOST = 10, BARRAKCOST = 20, UNITCOST = 5, TELEPORTCOST = 30,
                CANONCOST = 10, CORECOST = 20, TILEUPCOST = 30,
            };
            games.Add(game);
            AddPlayer(player, game);
            return null;
        }

        string JoinGame(Connection player, Message request)
        {
            Game game = games.FirstOrDefault(g => g.Id == request.GameId);
            if (game == null) return "No such game";
            if (game == player.Game) return "Already in this game";
            if (game.State.PlayerList.Count >= game.State.MapOfTheGame.MaxPlayers) return "The game is full";
            if (game.Started) return "The game has started";
            LeaveGame(player);
            AddPlayer(player, game);
            return null;
        }

        void AddPlayer(Connection player, Game game)
        {
            int id = Enumerable.Range(1, 4).First(i => !game.State.PlayerList.Any(g => g.Id == i));
            player.Game = game;
            player.PlayerId = id;
            player.Ready = false;
            game.Players.Add(player);
            game.State.PlayerList.Add(new GamerInfo { Id = id, Login = player.Login });
            game.State.PlayerList.Sort((a, b) => a.Id.CompareTo(b.Id));
            UpdateCountdown(game);
            SendToGame(game, StateMessage(game));
            SendGamesList();
        }

        string Ready(Connection player, Message request)
        {
            if (player.Game == null) return "Not in a game";
            if (player.Game.Started) return "The game has started";
            player.Ready = true;
            UpdateCountdown(player.Game);
            return null;
        }

        string Leave(Connection player, Message request)
        {
            if (player.Game != null)
            {
                LeaveGame(player);
                SendGamesList();
            }
            return null;
        }

        // Takes the player out of its game, if any, and tells the players left. The caller sends the
        // games list.
        void LeaveGame(Connection player)
        {
            Game game = player.Game;
            if (game == null) return;
            int id = player.PlayerId;
            game.Players.Remove(player);
            game.State.PlayerList.RemoveAll(g => g.Id == id);
            player.Game = null;
            player.PlayerId = 0;
            player.Ready = false;
            if (game.Players.Count == 0)
            {
                games.Remove(game);
                return;
            }
            if (!game.Started)
            {
                UpdateCountdown(game);
                SendToGame(game, StateMessage(game));
                return;
            }
            if (game.Players.Count == 1)
            {
                game.Players[0].Send(new Message { Type = MessageType.GameFinished });
            }
            if (game.State.currentPlayer == id)
            {
                NextTurn(game);     // sends the State too
            }
            else
            {
                SendToGame(game, StateMessage(game));
            }
        }

        // Starts the countdown when every player is ready and stops it when one is not.
        void UpdateCountdown(Game game)
        {
            if (!game.Players.All(p => p.Ready))
            {
                game.Countdown = 0;
            }
            else if (game.Countdown == 0)
            {
                game.Countdown = CountdownSeconds;
                SendToGame(game, TimeMessage(game.Countdown));
            }
        }

        void StartGame(Game game)
        {
            GameState state = game.State;
            game.Started = true;
            foreach (GamerInfo gamer in state.PlayerList)
            {
                int[] start = StartTiles[gamer.Id - 1];
                Tile tile = state.MapOfTheGame.GetTile(start[0], start[1]);
                tile.UserID = gamer.Id;
                tile.LevelOfTheTile = 1;
                gamer.Money = StartMoney;
            }
            state.currentPlayer = state.PlayerList[0].Id;
            game.TimeLeft = TurnSeconds;
            SendToGame(game, StateMessage(game));
            SendToGame(game, new Message { Type = MessageType.GameStarted });
            SendToGame(game, TimeMessage(game.TimeLeft));
            SendGamesList();
        }

        // ---- In-game actions ----

        string Action(Connection player, Message request)
        {
            Game game = player.Game;
            if (game == null || !game.Started) return "Not in a started game";
            GameState state = game.State;
            if (state.currentPlayer != player.PlayerId) return "Not your turn";
            if (request.Type == MessageType.NextStep)
            {
                NextTurn(game);
                return null;
            }
            if (!Inside(state.MapOfTheGame, request.Row, request.Col)) return "Outside the map";
            GamerInfo me = state.PlayerList.First(g => g.Id == player.PlayerId);
            string error = Apply(request, me, state, state.MapOfTheGame.GetTile(request.Row, request.Col));
            if (error == null)
            {
                SendToGame(game, StateMessage(game));
            }
            return error;
        }

        // Checks one action's rule and applies it. Money is paid last, once everything else holds.
        static string Apply(Message request, GamerInfo me, GameState state, Tile tile)
        {
            Map map = state.MapOfTheGame;
            bool own = tile.UserID == me.Id;
            Tile from = null;
            if (request.Type == MessageType.FireCannon || request.Type == MessageType.MoveUnits)
            {
                if (!Inside(map, request.FromRow, request.FromCol)) return "Outside the map";
                from = map.GetTile(request.FromRow, request.FromCol);
                if (from.UserID != me.Id) return "Not your tile";
            }
            else if (!own && request.Type != MessageType.RaiseTile)
            {
                return "Not your tile";
            }

            switch (request.Type)
            {
                case MessageType.BuildDrill:
                    if (tile.Drill != null) return "There is a drill already";
                    if (!Pay(me, state.FACTORYCOST)) return "Not enough money";
                    tile.Drill = new Drill();
                    return null;

                case MessageType.DestroyDrill:
                    if (tile.Drill == null) return "There is no drill";
                    tile.Drill = null;
                    return null;

                case MessageType.BuildBarrack:
                    if (tile.Barrak != null) return "There is a barrack already";
                    if (!Pay(me, state.BARRAKCOST)) return "Not enough money";
                    tile.Barrak = new Barrak();
                    return null;

                case MessageType.BuildCannon:
                    if (tile.Cannon != null) return "There is a cannon already";
                    if (!Pay(me, state.CANONCOST)) return "Not enough money";
                    tile.Cannon = new Cannon();
                    return null;

                case MessageType.LoadCannon:
                    if (tile.Cannon == null) return "There is no cannon";
                    if (tile.Cannon.CountOfCores >= MaxCores) return "The cannon is full";
                    if (!Pay(me, state.CORECOST)) return "Not enough money";
                    tile.Cannon.CountOfCores++;
                    return null;

                case MessageType.FireCannon:
                    if (from.Cannon == null || from.Cannon.CountOfCores == 0) return "No loaded cannon";
                    if (tile.LevelOfTheTile == 0) return "Nothing to hit";
                    from.Cannon.CountOfCores--;
                    tile.LevelOfTheTile--;
                    if (tile.LevelOfTheTile == 0)
                    {
                        // a fresh tile: neutral, with no buildings and no units
                        map.ListOfTiles[map.ListOfTiles.IndexOf(tile)] = new Tile();
                    }
                    return null;

                case MessageType.RaiseTile:
                    if (!own && tile.UserID != 0) return "Not your tile";
                    if (tile.LevelOfTheTile >= MaxLevel) return "The tile is at the top level";
                    if (!Pay(me, state.TILEUPCOST)) return "Not enough money";
                    tile.LevelOfTheTile++;
                    tile.UserID = me.Id;
                    return null;

                case MessageType.BuyUnits:
                    if (request.Count < 1) return "Bad count";
                    if (tile.Barrak == null) return "There is no barrack";
                    if (!Pay(me, (long)state.UNITCOST * request.Count)) return "Not enough money";
                    for (int i = 0; i < request.Count; ++i)
                    {
                        tile.ListOfUnits.Add(new Unit());
                    }
                    return null;

                case MessageType.CreateTransport:
                    if (!Pay(me, state.TELEPORTCOST)) return "Not enough money";
                    me.Plane++;
                    return null;

                case MessageType.MoveUnits:
                    if (request.Count < 1 || from.ListOfUnits.Count < request.Count) return "Not enough units";
                    if (from == tile) return "Same tile";
                    if (!own && tile.UserID != 0) return "Another player's tile";
                    from.ListOfUnits.RemoveRange(from.ListOfUnits.Count - request.Count, request.Count);
                    for (int i = 0; i < request.Count; ++i)
                    {
                        tile.ListOfMovedUnits.Add(new Unit());
                    }
                    if (tile.UserID == 0)
                    {
                        tile.UserID = me.Id;
                        tile.LevelOfTheTile = Math.Max(tile.LevelOfTheTile, 1);
                    }
                    return null;
            }
            return "Unknown request";
        }

        static bool Inside(Map map, int row, int col)
        {
            return row >= 0 && row < map.LengthOfTheMap && col >= 0 && col < map.WidthOfTheMap;
        }

        static bool Pay(GamerInfo me, long cost)
        {
            if (me.Money < cost) return false;
            me.Money -= (int)cost;
            return true;
        }

        // Passes the turn to the next player by Id, who gets its moved units back and the drills'
        // income, and tells the game's players.
        void NextTurn(Game game)
        {
            GameState state = game.State;
            GamerInfo next = state.PlayerList.FirstOrDefault(g => g.Id > state.currentPlayer) ?? state.PlayerList[0];
            state.currentPlayer = next.Id;
            game.TimeLeft = TurnSeconds;
            foreach (Tile tile in state.MapOfTheGame.ListOfTiles.Where(t => t.UserID == next.Id))
            {
                tile.ListOfUnits.AddRange(tile.ListOfMovedUnits);
                tile.ListOfMovedUnits.Clear();
                if (tile.Drill != null)
                {
                    next.Money += DrillIncome;
                }
            }
            SendToGame(game, StateMessage(game));
            SendToGame(game, TimeMessage(game.TimeLeft));
        }

        // ---- Sending ----

        void SendToGame(Game game, Message message)
        {
            string line = message.ToJson();
            foreach (Connection player in game.Players)
            {
                player.SendLine(line);
            }
        }

        // Sends the games list to every logged-in player who is not in a started game.
        void SendGamesList()
        {
            string line = GamesListMessage().ToJson();
            foreach (Connection connection in connections)
            {
                if (connection.Login != null && (connection.Game == null || !connection.Game.Started))
                {
                    connection.SendLine(line);
                }
            }
        }

        Message GamesListMessage()
        {
            GamesList list = new GamesList();
            list.Games.AddRange(games.Select(g => new GamesList.Game
            {
                Id = g.Id, GamersCount = g.State.PlayerList.Count, SlotsCount = g.State.MapOfTheGame.MaxPlayers
            }));
            return new Message { Type = MessageType.Games, Games = list };
        }

        static Message StateMessage(Game game)
        {
            return new Message { Type = MessageType.State, Game = game.State };
        }

        static Message TimeMessage(int time)
        {
            return new Message { Type = MessageType.Time, Time = time };
        }
    }
}
