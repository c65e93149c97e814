/*
 * Shows a static credits block centered inside a dark panel over the menu background, with one
 * Back button that asks for a switch to the main menu. Initialize must run before Update or Draw,
 * because it fills the text lines, builds the button and precomputes the block height that Draw
 * uses for vertical centering. Update only polls the button. A click goes through
 * backBtn_MouseClick to FireScreenChangedEvent, and hovering plays a sound through the manager
 * passed to Initialize.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Project13_Client.GuiManager
{
    class AboutGameScreen : IGameScreen
    {
        private GameSoundManager.SoundManager _soundManager;

        //Components
        private SpriteFont _font;

        private Button _backBtn;
        private string[] _about;
        /// <summary>
        /// Total height of all lines of _about, gaps included, computed once in Initialize by
        /// calcTextHeight. It must follow the same per-line rules as the loop in Draw, or the block
        /// is no longer centered.
        /// </summary>
        private int _textHeight;

        #region Events

        /// <summary>
        /// Событие перехода на другое окно
        /// </summary>
        public event GameScreenChangeEventHandler OnScreenChange;

        /// <summary>
        /// Raises OnScreenChange only when it has subscribers; with none, the request is dropped
        /// silently.
        /// </summary>
        private void FireScreenChangedEvent(GameScreenType newScreenType)
        {
            if (OnScreenChange != null)
            {
                OnScreenChange(this, newScreenType);
            }
        }

        /// <summary>
        /// Событие вылетевшего сообщения об ошибке
        /// </summary>
        public event ErrorMessageEventHandler OnErrorMessage;

        private void FireErrorMessage(string message)
        {
            if (OnErrorMessage != null)
            {
                OnErrorMessage(this, message);
            }
        }

        /// <summary>
        /// Событие выхода из игры
        /// </summary>
        public event ExitFromGameEventHandler ExitFromGame;

        #endregion Events

        #region IGameScreen

        /// <summary>
        /// Инициализация необходимых ресурсов для экрана Об игре
        /// </summary>
        public void Initialize(GameSoundManager.SoundManager soundManager)
        {
            _soundManager = soundManager;
            _font = FontsContainer.MainMenu;
            //Кнопка Назад
            _backBtn = new Button(0, new Point(10, 10), 150, 50, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                "Back", new Point(20, 13), _font);
            _backBtn.FontColor = Color.Black;
            _backBtn.MouseEnter += new System.EventHandler(btn_MouseEnter);
            _backBtn.MouseClick += new System.EventHandler(backBtn_MouseClick);
            // Empty strings here act as spacers: Draw and calcTextHeight give them a fixed
            // 10-pixel height instead of measuring them.
            _about = new string[] { "Space Battle: Stay Alive","","Programming:", "Ivan Petrov", "Sergey Volkov","Andrey Sokolov","","Design:", "Nikolai Orlov",
            "Anna Kozlova","Andrey Sokolov","","Sound:","Anna Kozlova","Sergey Volkov","","Testing:","Nikolai Orlov","Dmitri Lebedev"};
            // Must come after _font and _about are set, since it measures every line with that
            // font.
            _textHeight = calcTextHeight();
        }

        /// <summary>
        /// Загрузить абинарник
        /// </summary>
        /// <param name="content"></param>
        public void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Показать экран Об игре
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// Обновить экран Об игре
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            _backBtn.Update();
        }

        /// <summary>
        /// Прорисовка меню
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="batch"></param>
        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            batch.Draw(TextureContainer.MainMenuBackground, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);
            // Panel inset by 50 pixels on each side: for a width of 1280, x = 640 - (1180 / 2) =
            // 50 and the width is 1180.
            batch.Draw(TextureContainer.BlackBackground, new Rectangle(screenWidth / 2 - (screenWidth - 100) / 2, screenHeight / 2 - (screenHeight - 100) / 2, screenWidth - 100, screenHeight - 100),Color.White);
            // The running Y of the next line. It starts so that the whole block of height
            // _textHeight is centered on the screen.
            int lineY = (screenHeight - _textHeight)/2;
            for (int i = 0; i < _about.Length; i++)
            {
                Vector2 size;
                // Blank lines are not measured and take a fixed 10-pixel height, so spacers still
                // leave a gap.
                if (_about[i] != "")
                {
                    size = _font.MeasureString(_about[i]);
                }
                else
                {
                    size = new Vector2(0, 10);
                }
                // Each line is centered on its own measured width; an empty line has width 0.
                Vector2 position = new Vector2((screenWidth - size.X) / 2, lineY);
                batch.DrawString(_font, _about[i], position, Color.White);
                // Steps down by the truncated line height plus 5 pixels, the same step
                // calcTextHeight sums.
                lineY = lineY + (int)size.Y + 5;
            }
            _backBtn.Draw(batch);
        }

        private void btn_MouseEnter(object sender, System.EventArgs e)
        {
            _soundManager.PlaySound(GameSoundManager.SoundType.BUTTON_MOUSE_ENTER);
        }

        private void backBtn_MouseClick(object sender, System.EventArgs e)
        {
            FireScreenChangedEvent(GameScreenType.MENU_MAIN);
        }

        /// <summary>
        /// Sums the same steps Draw takes: the measured height, or 10 for an empty line, plus 5.
        /// For lines of height 20, empty and 20, the sum is 25 + 15 + 25 = 65, and Draw then starts
        /// at (screenHeight - 65) / 2. The 5 after the last line is counted too.
        /// </summary>
        private int calcTextHeight()
        {
            int textHeight = 0;
            for (int i = 0; i < _about.Length; i++)
            {
                Vector2 size;
                if (_about[i] != "")
                {
                    size = _font.MeasureString(_about[i]);
                }
                else
                {
                    size = new Vector2(0, 10);
                }
                textHeight = textHeight + (int)size.Y + 5;
            }
            return textHeight;
        }

        #endregion IGameScreen
    }
}
