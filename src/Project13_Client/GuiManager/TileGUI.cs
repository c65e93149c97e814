using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Protocol;

namespace Project13_Client.GuiManager
{
    /// <summary>
    /// One hex of the game map: draws the tile, its text and what stands on it, and reacts to the
    /// shared cursor the way Button does. Update must run once per frame.
    /// </summary>
    class TileGUI
    {
        static CursorHelper _cursor = CursorHelper.GetInstance();

        /// <summary>
        /// Rows are drawn 90 pixels apart and interlock, so the hit area is the 90 pixel high band
        /// in the middle of the 120 pixel hex: neighbouring areas touch and never overlap.
        /// </summary>
        const int HIT_HEIGHT = 90;

        public Texture2D _texture;
        public SpriteFont _font;
        /// <summary>
        /// X is the row and Y the column of the tile.
        /// </summary>
        public Point _plase;

        Vector2 _position;
        int _size;
        Rectangle _hitArea;

        #region Events
        public event EventHandler MouseClick;
        public event EventHandler MouseDown;
        public event EventHandler MouseUp;
        public event EventHandler MouseOut;
        public event EventHandler MouseWheel;
        public event EventHandler MouseRightClick;

        private void Fire(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// The texture starts as the neutral level 1 texture, which is what a level 0 tile shows.
        /// The tile and its text, the level, are read again from the server's last state when
        /// drawn, so they are not kept.
        /// </summary>
        public TileGUI(Tile tile, Vector2 position, int size, int row, int col, string text)
        {
            _position = position;
            _size = size;
            _plase = new Point(row, col);
            _texture = TextureContainer.PlayersColorList[0].LevelsTextureList[0];
            _hitArea = Rectangle.Empty;
        }

        /// <summary>
        /// The tile as the server last sent it.
        /// </summary>
        public Tile GetTile()
        {
            return ClientLogic.GetInstance().Game.MapOfTheGame.GetTile(_plase.X, _plase.Y);
        }

        public void Update()
        {
            MouseState mouse = _cursor.TrueMouseState;
            MouseState prevMouse = _cursor.PrevMouseState;

            if (_hitArea.Contains(mouse.X, mouse.Y))
            {
                if (mouse.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
                {
                    Fire(MouseDown);
                }
                else if (mouse.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
                {
                    Fire(MouseClick);
                }

                if (mouse.RightButton == ButtonState.Released && prevMouse.RightButton == ButtonState.Pressed)
                {
                    Fire(MouseRightClick);
                }

                if (mouse.ScrollWheelValue != prevMouse.ScrollWheelValue)
                {
                    Fire(MouseWheel);
                }
            }
            else if (_hitArea.Contains(prevMouse.X, prevMouse.Y))
            {
                Fire(MouseOut);
            }

            if (mouse.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
            {
                Fire(MouseUp);
            }
        }

        /// <summary>
        /// Draws at the tile's position moved by the camera offsets: the tile, its level, then the
        /// drill, barrack, cannon and units in the owner's colour.
        /// </summary>
        public void Draw(SpriteBatch batch, int topOffset, int leftOffset)
        {
            int left = (int)_position.X + leftOffset;
            int top = (int)_position.Y + topOffset;
            _hitArea = new Rectangle(left, top + (_size - HIT_HEIGHT) / 2, _size, HIT_HEIGHT);

            Tile tile = GetTile();
            Texture2D texture = _texture;
            if (tile.LevelOfTheTile == 0)
            {
                texture = TextureContainer.PlayersColorList[0].LevelsTextureList[0];
            }
            batch.Draw(texture, new Rectangle(left, top, _size, _size), Color.White);
            batch.DrawString(_font, tile.LevelOfTheTile.ToString(), new Vector2(left + _size / 2 - 4, top + 20), Color.White);

            PlayerColor color = TextureContainer.PlayersColorList[tile.UserID];
            int iconSize = _size / 4;
            int iconTop = top + _size / 2 - iconSize / 2;
            DrawIcon(batch, tile.Drill != null, color.DrillTexture, left + iconSize / 2, iconTop, iconSize);
            DrawIcon(batch, tile.Barrak != null, color.BarrackTexture, left + iconSize * 3 / 2, iconTop, iconSize);
            DrawIcon(batch, tile.Cannon != null, color.CannonTexture, left + iconSize * 5 / 2, iconTop, iconSize);

            int units = tile.ListOfUnits.Count + tile.ListOfMovedUnits.Count;
            if (DrawIcon(batch, units > 0, color.UnitTexture, left + _size / 2 - iconSize / 2, iconTop + iconSize, iconSize))
            {
                batch.DrawString(_font, units.ToString(), new Vector2(left + _size / 2 + iconSize / 2 + 2, iconTop + iconSize), Color.White);
            }
        }

        /// <summary>
        /// The neutral colour has no building or unit textures, so nothing is drawn for it.
        /// </summary>
        private bool DrawIcon(SpriteBatch batch, bool shown, Texture2D texture, int left, int top, int size)
        {
            if (!shown || texture == null)
            {
                return false;
            }
            batch.Draw(texture, new Rectangle(left, top, size, size), Color.White);
            return true;
        }
    }
}
