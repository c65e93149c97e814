using System.Collections.Generic;

namespace Protocol
{
    /// <summary>
    /// The state of one game as the server sends it: the map, the players, whose turn it is and
    /// what each action costs.
    /// </summary>
    public class GameState
    {
        public Map MapOfTheGame { get; set; }
        public List<GamerInfo> PlayerList { get; set; }
        public int currentPlayer { get; set; }

        public int FACTORYCOST { get; set; }
        public int BARRAKCOST { get; set; }
        public int UNITCOST { get; set; }
        public int TELEPORTCOST { get; set; }
        public int CANONCOST { get; set; }
        public int CORECOST { get; set; }
        public int TILEUPCOST { get; set; }

        public GameState()
        {
            PlayerList = new List<GamerInfo>();
        }
    }
}
