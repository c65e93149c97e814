using System.Collections.Generic;

namespace Protocol
{
    /// <summary>
    /// One hex of the map. UserID 0 and level 0 is a neutral tile; units that moved this turn
    /// wait in ListOfMovedUnits.
    /// </summary>
    public class Tile
    {
        public int LevelOfTheTile { get; set; }
        public int UserID { get; set; }
        public Barrak Barrak { get; set; }
        public Cannon Cannon { get; set; }
        public Drill Drill { get; set; }
        public List<Unit> ListOfUnits { get; set; }
        public List<Unit> ListOfMovedUnits { get; set; }

        public Tile()
        {
            ListOfUnits = new List<Unit>();
            ListOfMovedUnits = new List<Unit>();
        }
    }

    public class Barrak
    {
    }

    public class Drill
    {
    }

    public class Cannon
    {
        public int CountOfCores { get; set; }
    }

    public class Unit
    {
    }
}
