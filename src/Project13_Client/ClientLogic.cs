using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Protocol;

namespace Project13_Client
{
    /// <summary>
    /// The client's side of the network game: the server list, the connection and every request
    /// that the screens make. A request waits for the server's answer and throws when the server
    /// refuses it; a reader thread keeps GamesInfo, Game, time and ISReady as the server sends
    /// them.
    /// </summary>
    public class ClientLogic
    {
        /// <summary>
        /// A tile of the map by its row and column.
        /// </summary>
        public class Point
        {
            public int Row { get; set; }
            public int Col { get; set; }
        }

        const int ANSWER_TIMEOUT_MS = 5000;

        #region Instance
        private static ClientLogic _instance;
        public static ClientLogic GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ClientLogic();
            }
            return _instance;
        }
        #endregion

        TcpClient _client;
        StreamWriter _writer;
        BlockingCollection<Message> _answers;
        Point _selectedTile;

        #region Properties
        public string PlayerName { get; set; }
        public List<string> ServersIp { get; private set; }
        public string TempServerIP { get; set; }

        public GamesList GamesInfo { get; private set; }
        public GameState Game { get; private set; }
        public int IDInGame { get; private set; }
        public int time { get; private set; }
        public bool ISReady { get; private set; }
        #endregion

        public event EventHandler OnGameFinished;

        private ClientLogic()
        {
            ServersIp = new List<string>();
        }

        #region Servers
        /// <summary>
        /// Throws FormatException when the text is not an IP address, such as an empty text or
        /// one with a space in it.
        /// </summary>
        public void AddNewServer(string address)
        {
            IPAddress.Parse(address);
            ServersIp.Add(address);
        }

        public void DeleteServer(int index)
        {
            ServersIp.RemoveAt(index);
        }

        /// <summary>
        /// Connects to TempServerIP and logs in under the given name; an older connection is
        /// closed first.
        /// </summary>
        public void ConnectToServer(string name)
        {
            if (_client != null)
            {
                _client.Close();
                _client = null;
                _writer = null;
            }

            TcpClient client = new TcpClient();
            client.Connect(TempServerIP, Message.Port);

            _client = client;
            _writer = new StreamWriter(client.GetStream());
            _writer.AutoFlush = true;
            _answers = new BlockingCollection<Message>();

            StreamReader reader = new StreamReader(client.GetStream());
            BlockingCollection<Message> answers = _answers;
            Thread readerThread = new Thread(() => ReadMessages(reader, answers));
            readerThread.IsBackground = true;
            readerThread.Start();

            Request(new Message { Type = MessageType.Login, Login = name });
        }

        void ReadMessages(StreamReader reader, BlockingCollection<Message> answers)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Message message = Message.FromJson(line);
                    switch (message.Type)
                    {
                        case MessageType.Answer:
                            answers.Add(message);
                            break;
                        case MessageType.Games:
                            GamesInfo = message.Games;
                            break;
                        case MessageType.State:
                            Game = message.Game;
                            break;
                        case MessageType.Time:
                            time = message.Time;
                            break;
                        case MessageType.GameStarted:
                            ISReady = true;
                            break;
                        case MessageType.GameFinished:
                            if (OnGameFinished != null)
                            {
                                OnGameFinished(this, EventArgs.Empty);
                            }
                            break;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }

            // The connection is gone: a request that still waits ends at once.
            answers.CompleteAdding();
        }

        /// <summary>
        /// Sends the request and waits for its answer. The server sends what the request changed
        /// before the answer, so the fields are current when this returns. Throws IOException
        /// when the connection is lost and InvalidOperationException when the server refuses.
        /// </summary>
        Message Request(Message request)
        {
            if (_writer == null)
            {
                throw new InvalidOperationException("Not connected to a server");
            }

            _writer.WriteLine(request.ToJson());

            Message answer;
            if (!_answers.TryTake(out answer, ANSWER_TIMEOUT_MS))
            {
                throw new IOException("No answer from the server");
            }
            if (answer.Error != null)
            {
                throw new InvalidOperationException(answer.Error);
            }
            return answer;
        }
        #endregion

        #region Games
        public void CreateNewGame(int mapNumber)
        {
            IDInGame = Request(new Message { Type = MessageType.CreateGame, MapNumber = mapNumber }).PlayerId;
        }

        /// <summary>
        /// Joins the game at that position of GamesInfo.Games.
        /// </summary>
        public void ConnectToGame(int index)
        {
            int gameId = GamesInfo.Games[index].Id;
            IDInGame = Request(new Message { Type = MessageType.JoinGame, GameId = gameId }).PlayerId;
        }

        public void ReadyToPlay()
        {
            Request(new Message { Type = MessageType.Ready });
        }

        /// <summary>
        /// Leaves the game. Outside a game, or with the connection gone, there is nothing to leave,
        /// so this does not throw.
        /// </summary>
        public void ExitFromGame()
        {
            ISReady = false;
            time = 0;
            if (_writer == null)
            {
                return;
            }

            try
            {
                Request(new Message { Type = MessageType.Leave });
            }
            catch (IOException) { }
        }
        #endregion

        #region In game
        /// <summary>
        /// Selects the tile that the tile actions act on.
        /// </summary>
        public void TileClick(int row, int col)
        {
            if (row < 0 || row >= Game.MapOfTheGame.LengthOfTheMap ||
                col < 0 || col >= Game.MapOfTheGame.WidthOfTheMap)
            {
                throw new ArgumentOutOfRangeException("row, col", "The tile is outside the map");
            }

            _selectedTile = new Point { Row = row, Col = col };
        }

        public void BuildDrillButtonClick()
        {
            SelectedTileRequest(MessageType.BuildDrill, 0);
        }

        public void DestroyDrillButtonClick()
        {
            SelectedTileRequest(MessageType.DestroyDrill, 0);
        }

        public void BuildBarrackButtonClick()
        {
            SelectedTileRequest(MessageType.BuildBarrack, 0);
        }

        public void BuyUnitsButtonClick(int count)
        {
            SelectedTileRequest(MessageType.BuyUnits, count);
        }

        public void CreateTransportButtonClick()
        {
            SelectedTileRequest(MessageType.CreateTransport, 0);
        }

        public void BuildCannonButtonClick()
        {
            SelectedTileRequest(MessageType.BuildCannon, 0);
        }

        /// <summary>
        /// Loads one core into the cannon on the selected tile.
        /// </summary>
        public void PushCanonButtonClick()
        {
            SelectedTileRequest(MessageType.LoadCannon, 0);
        }

        /// <summary>
        /// Raises the selected tile a level.
        /// </summary>
        public void AddTileLayourButtonClick()
        {
            SelectedTileRequest(MessageType.RaiseTile, 0);
        }

        /// <summary>
        /// Moves count units from the tile from to the selected tile.
        /// </summary>
        public void TransferUnits(Point from, int count)
        {
            FromTileRequest(MessageType.MoveUnits, from, count);
        }

        /// <summary>
        /// Fires the cannon on the tile from at the selected tile.
        /// </summary>
        public void ShotCannonButtonClick(Point from)
        {
            FromTileRequest(MessageType.FireCannon, from, 0);
        }

        public void NextStepButtonClick()
        {
            Request(new Message { Type = MessageType.NextStep });
        }

        void SelectedTileRequest(string type, int count)
        {
            FromTileRequest(type, new Point(), count);
        }

        void FromTileRequest(string type, Point from, int count)
        {
            if (_selectedTile == null)
            {
                throw new InvalidOperationException("No tile is selected");
            }

            Request(new Message
            {
                Type = type,
                Row = _selectedTile.Row,
                Col = _selectedTile.Col,
                FromRow = from.Row,
                FromCol = from.Col,
                Count = count
            });
        }
        #endregion
    }
}
