/*
 * A clickable GUI button. Each frame it compares the shared cursor's current and previous mouse
 * states to move between Normal, Hover and Pressed, and raises enter, out, down, up and click
 * events. Update reports a click through both its return value and the MouseClick event. Draw maps
 * the state to one of three textures and then draws the label on top. The owning screen should
 * call Update before Draw so that the drawn texture matches the latest input.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Project13_Client.GuiManager
{
    class Button
    {
        /// <summary>
        /// One cursor instance is shared by every button, so all buttons see the same pair of mouse
        /// states in a frame.
        /// </summary>
        static CursorHelper _cursor = CursorHelper.GetInstance();

        public enum VisibleState
        {
            Normal,
            Pressed,
            Hover
        }
        #region Fields

        int _index;

        Rectangle _rectangle;

        /// <summary>
        /// Draw overwrites this on every call, so a value set through Texture only lasts until the
        /// next Draw.
        /// </summary>
        Texture2D _textureTemp;
        Texture2D _textureNormal;
        Texture2D _textureHover;
        Texture2D _texturePressed;

        VisibleState _curButtonState;

        string _text;
        /// <summary>
        /// Offset of the label from the button's top-left corner, not a screen position.
        /// </summary>
        Point _textPos;

        SpriteFont _font;

        Color _fontColor;

        #endregion
        #region Properties

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public int Width
        {
            get { return _rectangle.Width; }
            set { _rectangle.Width = value; }
        }

        public int Height
        {
            get { return _rectangle.Height; }
            set { _rectangle.Height = value; }
        }

        public Point Position
        {
            get { return new Point(_rectangle.X, _rectangle.Y); }
            set { _rectangle.X = value.X; _rectangle.Y = value.Y; }
        }

        public Texture2D Texture
        {
            get { return _textureTemp; }
            set { _textureTemp = value; }
        }

        public Texture2D TextureNormal
        {
            get { return _textureNormal; }
            set { _textureNormal = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Point TextPosition
        {
            get { return _textPos; }
            set { _textPos = value; }
        }

        public SpriteFont Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public Color FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }

        public VisibleState State
        {
            get { return _curButtonState; }
        }

        #endregion
        #region Events

        public event EventHandler MouseClick;
        private void OnMouseClick(EventArgs e)
        {
            if (MouseClick != null)
            {
                MouseClick(this, e);
            }
        }
        public event EventHandler MouseDown;
        private void OnMouseDown(EventArgs e)
        {
            if (MouseDown != null)
            {
                MouseDown(this, e);
            }
        }
        public event EventHandler MouseUp;
        private void OnMouseUp(EventArgs e)
        {
            if (MouseUp != null)
            {
                MouseUp(this, e);
            }
        }

        public event EventHandler MouseEnter;
        private void OnMouseEnter(EventArgs e)
        {
            if (MouseEnter != null)
            {
                MouseEnter(this, e);
            }
        }

        public event EventHandler MouseOut;
        private void OnMouseOut(EventArgs e)
        {
            if (MouseOut != null)
            {
                MouseOut(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Every button starts in Normal with a black label. The hover and pressed textures cannot
        /// be changed after construction.
        /// </summary>
        public Button(int index, Point position, int width, int height, Texture2D textureNormal, Texture2D textureHover, Texture2D texturePressed, string text, Point textPosition, SpriteFont font)
        {
            _index = index;

            _rectangle = new Rectangle(position.X, position.Y, width, height);

            _textureNormal = textureNormal;
            _textureHover = textureHover;
            _texturePressed = texturePressed;

            _text = text;
            _textPos = textPosition;
            _font = font;
            _fontColor = Color.Black;

            _curButtonState = VisibleState.Normal;
            _textureTemp = _textureNormal;
        }

        /// <summary>
        /// Returns true only on the frame when the left button goes from pressed to released while
        /// the cursor is inside. Only the last two mouse states are checked, so a press that began
        /// outside and was released inside also counts.
        /// </summary>
        public bool Update()
        {
            bool click = false;
            if (_rectangle.Contains(_cursor.TrueMouseState.X, _cursor.TrueMouseState.Y))
            {
                // This fires only on the frame the cursor crosses in from outside, so MouseEnter
                // is not repeated while the cursor hovers.
                if (!_rectangle.Contains(_cursor.PrevMouseState.X, _cursor.PrevMouseState.Y))
                {
                    _curButtonState = VisibleState.Hover;
                    
                    OnMouseEnter(EventArgs.Empty);
                }
                if (_cursor.TrueMouseState.LeftButton == ButtonState.Pressed)
                {
                    // A button already held down when the cursor enters stays in Hover, because
                    // this needs the previous state to be Released.
                    if (_cursor.PrevMouseState.LeftButton == ButtonState.Released)
                    {
                        _curButtonState = VisibleState.Pressed;
                        OnMouseDown(EventArgs.Empty);
                    }
                }
                else if (_cursor.PrevMouseState.LeftButton == ButtonState.Pressed)
                {
                    _curButtonState = VisibleState.Hover;
                    click = true;
                    OnMouseClick(EventArgs.Empty);
                }
            }
            else if (_curButtonState == VisibleState.Hover || _curButtonState == VisibleState.Pressed)
            {
                _curButtonState = VisibleState.Normal;
                
                OnMouseOut(EventArgs.Empty);
            }
            // This test ignores the cursor's position, so every button raises MouseUp on any
            // release anywhere on screen.
            if (_cursor.TrueMouseState.LeftButton == ButtonState.Released)
            {
                if (_cursor.PrevMouseState.LeftButton == ButtonState.Pressed)
                {
                    OnMouseUp(EventArgs.Empty);
                }
            }
            return click;
        }

        /// <summary>
        /// The texture is picked here from the current state, so a TextureNormal change made just
        /// before Draw shows in the same frame.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            switch (_curButtonState)
            {
                case VisibleState.Normal:
                    _textureTemp = _textureNormal;
                    break;
                case VisibleState.Hover:
                    _textureTemp = _textureHover;
                    break;
                case VisibleState.Pressed:
                    _textureTemp = _texturePressed;
                    break;
            }

            batch.Draw(_textureTemp, _rectangle, Color.White);
            // For example, a button at (100, 200) with a TextPosition of (30, 23) draws its label
            // at (130, 223).
            batch.DrawString(_font, _text, new Vector2(_rectangle.X + _textPos.X, _rectangle.Y + _textPos.Y), _fontColor);
        }
    }
}
