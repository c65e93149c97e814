/*
 * Tracks the mouse and draws a cursor sprite at its position, optionally swapping to a second
 * texture with a number written beside it. One lazily created instance holds the cursor rectangle
 * and the current and previous mouse states. Update should run each frame before Draw, since Draw
 * uses the position Update copied into the rectangle. Update only moves the rectangle, so callers
 * must set its size through Width, Height or Rect.
 */
using System;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Project13_Client.GuiManager
{
    class CursorHelper
    {
        #region Variables
        /// <summary>
        /// The size starts at 0x0 and stays that way until set, so nothing visible is drawn before
        /// then.
        /// </summary>
        private Rectangle _cursorRect;
        #endregion

        #region Properties
        public int Width
        {
            get { return _cursorRect.Width; }
            set { _cursorRect.Width = value; }
        }

        public int Height
        {
            get { return _cursorRect.Height; }
            set { _cursorRect.Height = value; }
        }

        public int X
        {
            get { return _cursorRect.X; }
            set { _cursorRect.X = value; }
        }

        public int Y
        {
            get { return _cursorRect.Y; }
            set { _cursorRect.Y = value; }
        }

        public Rectangle Rect
        {
            get { return _cursorRect; }
            set { _cursorRect = value; }
        }

        public Texture2D Texture     { get; set; }
        public Texture2D TextureNumber { get; set; }
        /// <summary>
        /// Holds the state from the previous Update call, so comparing it with TrueMouseState shows
        /// presses and releases between two frames.
        /// </summary>
        public MouseState PrevMouseState { get; private set; }
        public MouseState TrueMouseState { get; private set; }
        public SpriteFont FontNumber { get; set; }
        public bool IsCursorNumber   { get; set; }
        public Int32 Number          { get; set; }
        #endregion

        #region Instance
        private static CursorHelper _instance;
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static CursorHelper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CursorHelper();
            }
            return _instance;
        }
        #endregion

        #region Constructors
        private CursorHelper()
        {
            _cursorRect       = new Rectangle(0, 0, 0, 0);
            this.PrevMouseState = new MouseState();
            this.TrueMouseState = new MouseState();
            this.Texture        = null;
            this.TextureNumber  = null;
            this.FontNumber     = null;
            this.IsCursorNumber = false;
            this.Number         = 0;
        }
        #endregion

        #region Operations
        public void Update()
        {
            // The old current state must be saved before the fresh poll overwrites it.
            this.PrevMouseState = this.TrueMouseState;
            this.TrueMouseState = Mouse.GetState();
            _cursorRect.Location = new Point(this.TrueMouseState.X, this.TrueMouseState.Y);
        }

        public void Draw(SpriteBatch batch)
        {
            // Without the base texture nothing is drawn, even when the number cursor is fully set
            // up.
            if( this.Texture == null ){
                return;
            }

            
            // Number mode needs the flag, the number texture and the font; if either asset is
            // missing, it falls back to the plain texture.
            if( this.IsCursorNumber && 
                 this.TextureNumber != null &&
                 this.FontNumber    != null ){

                batch.Draw(this.TextureNumber, _cursorRect, Color.White);
                // The text is offset from the mouse point: a mouse at (100, 50) puts the number at
                // (115, 60).
                batch.DrawString(this.FontNumber, this.Number.ToString(), new Vector2(this.TrueMouseState.X+15,this.TrueMouseState.Y+10), Color.White);

            }else{
                batch.Draw(this.Texture, _cursorRect, Color.White);
            }
        }
        #endregion
    }
}
