/*
 * Keeps a map's size, its player slots and its tiles in one flat list, row after row, so a tile's
 * index is its row times the width plus its column.
 */
using System.Collections.Generic;

namespace Protocol
{
    /// <summary>
    /// A map of LengthOfTheMap rows by WidthOfTheMap columns, its tiles kept row by row.
    /// </summary>
    public class Map
    {
        public int LengthOfTheMap { get; set; }
        public int WidthOfTheMap { get; set; }
        public int MaxPlayers { get; set; }
        public List<Tile> ListOfTiles { get; set; }

        public Map()
        {
            ListOfTiles = new List<Tile>();
        }

        public Map(int length, int width, int maxPlayers) : this()
        {
            LengthOfTheMap = length;
            WidthOfTheMap = width;
            MaxPlayers = maxPlayers;
            // Adds one new tile for each cell, for example 64 tiles for an 8 by 8 map.
            for (int i = 0; i < length * width; ++i)
            {
                ListOfTiles.Add(new Tile());
            }
        }

        public Tile GetTile(int row, int col)
        {
            // With width 8, row 1 and column 6 give index 1 * 8 + 6 = 14.
            return ListOfTiles[row * WidthOfTheMap + col];
        }
    }
}
