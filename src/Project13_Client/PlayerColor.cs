using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;

namespace Project13_Client
{
    /// <summary>
    /// The textures of one colour: tile levels 1 to 5 (normal and clicked), units, buildings,
    /// cursors and the player's info panel. TextureContainer fills one per colour.
    /// </summary>
    class PlayerColor
    {
        public List<Texture2D> LevelsTextureList { get; set; }
        public List<Texture2D> LevelsTextureListClick { get; set; }

        public Texture2D TransportTexture { get; set; }
        public Texture2D UnitTexture { get; set; }
        public Texture2D BarrackTexture { get; set; }
        public Texture2D CannonTexture { get; set; }
        public Texture2D DrillTexture { get; set; }
        public Texture2D Cursor { get; set; }
        public Texture2D CursorNumber { get; set; }
        public Texture2D Info { get; set; }
    }
}
