using System.Text.Json;
using System.Text.Json.Serialization;

namespace Protocol
{
    /// <summary>
    /// The names of the messages. The client sends the requests; the server answers each with
    /// Answer and sends the others whenever they change.
    /// </summary>
    public static class MessageType
    {
        // client to server
        public const string Login = "Login";
        public const string CreateGame = "CreateGame";
        public const string JoinGame = "JoinGame";
        public const string Ready = "Ready";
        public const string Leave = "Leave";
        public const string BuildDrill = "BuildDrill";
        public const string DestroyDrill = "DestroyDrill";
        public const string BuildBarrack = "BuildBarrack";
        public const string BuyUnits = "BuyUnits";
        public const string CreateTransport = "CreateTransport";
        public const string BuildCannon = "BuildCannon";
        public const string LoadCannon = "LoadCannon";
        public const string RaiseTile = "RaiseTile";
        public const string MoveUnits = "MoveUnits";
        public const string FireCannon = "FireCannon";
        public const string NextStep = "NextStep";

        // server to client
        public const string Answer = "Answer";
        public const string Games = "Games";
        public const string State = "State";
        public const string Time = "Time";
        public const string GameStarted = "GameStarted";
        public const string GameFinished = "GameFinished";
    }

    /// <summary>
    /// One message between client and server, sent over TCP as one line of JSON. Only the fields
    /// that a message type needs are set.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// The TCP port that the server listens on and the client connects to.
        /// </summary>
        public const int Port = 13013;

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault
        };

        public string Type { get; set; }
        /// <summary>
        /// Set on an Answer that refuses the request.
        /// </summary>
        public string Error { get; set; }
        public string Login { get; set; }
        public int MapNumber { get; set; }
        public int GameId { get; set; }
        public int PlayerId { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public int FromRow { get; set; }
        public int FromCol { get; set; }
        public int Count { get; set; }
        public int Time { get; set; }
        public GamesList Games { get; set; }
        public GameState Game { get; set; }

        public string ToJson()
        {
            return JsonSerializer.Serialize(this, Options);
        }

        public static Message FromJson(string line)
        {
            return JsonSerializer.Deserialize<Message>(line, Options);
        }
    }
}
