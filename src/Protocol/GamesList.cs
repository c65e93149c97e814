using System.Collections.Generic;

namespace Protocol
{
    /// <summary>
    /// The server's list of games, as the games screen shows it.
    /// </summary>
    public class GamesList
    {
        public class Game
        {
            public int Id { get; set; }
            public int GamersCount { get; set; }
            public int SlotsCount { get; set; }
        }

        public List<Game> Games { get; set; }

        public GamesList()
        {
            Games = new List<Game>();
        }
    }
}
