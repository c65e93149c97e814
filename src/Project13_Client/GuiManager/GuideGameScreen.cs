/*
 * Shows a three-page guide: the menu background with one guide image inset 50 pixels from each
 * edge, a Back button that asks for the main menu screen, and left and right arrow buttons that
 * step a 1-based page counter between 1 and 3. Initialize builds the buttons and sets the page to
 * 1. Update refreshes the buttons, and Draw picks the image from the page counter, so Initialize
 * has to run before either of them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameSoundManager;

namespace Project13_Client.GuiManager
{
    internal class GuideGameScreen : IGameScreen
    {
        SoundManager _soundManager;
        SpriteFont _font;

        Button _backBtn;
        Button _left;
        Button _right;

        /// <summary>
        /// Current guide page, 1-based and held within 1..3 by the arrow handlers; Draw subtracts
        /// one to index GuideScreens.
        /// </summary>
        int _tempScreen;

        #region Events
        public event GameScreenChangeEventHandler OnScreenChange;
        /// <summary>
        /// Raises OnScreenChange only when something has subscribed; with no handlers the request
        /// is dropped without effect.
        /// </summary>
        private void FireScreenChangedEvent(GameScreenType newScreenType)
        {
            if (OnScreenChange != null)
            {
                OnScreenChange(this, newScreenType);
            }
        }

        public event ErrorMessageEventHandler OnErrorMessage;
        private void FireErrorMessage(string message)
        {
            if (OnErrorMessage != null)
            {
                OnErrorMessage(this, message);
            }
        }

        public event ExitFromGameEventHandler ExitFromGame;
        #endregion

        public void Initialize(SoundManager soundManager)
        {
            _soundManager = soundManager;

            _font = FontsContainer.MainMenu;

            _backBtn = new Button(0, new Point(10, 10), 150, 50,
            TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover,
            TextureContainer.MainMenuButtonPressed, "Back", new Point(20, 13), _font);
            _backBtn.FontColor = Color.Black;

            _backBtn.MouseEnter += new EventHandler(btn_MouseEnter);
            _backBtn.MouseClick += new EventHandler(backBtn_MouseClick);

            // Arrow buttons are 40 wide and 150 tall and placed relative to the vertical centre;
            // at a screen height of 600 the top edge lands at 265. Their text is empty, so the
            // font and text offset only satisfy the constructor.
            _left = new Button(1, new Point(20, ScreenHelper.ScreenHeight / 2 - 35), 40, 150,
                TextureContainer.LeftBtn, TextureContainer.LeftBtnClick, TextureContainer.LeftBtnClick, "",
                new Point(20, 13), _font);
            _left.FontColor = Color.Black;

            _left.MouseEnter += new EventHandler(btn_MouseEnter);
            _left.MouseClick += new EventHandler(leftBtn_MouseClick);

            _right = new Button(2, new Point(ScreenHelper.ScreenWidth - 60, ScreenHelper.ScreenHeight / 2 - 35), 40, 150,
                TextureContainer.RightBtn, TextureContainer.RightBtnClick, TextureContainer.RightBtnClick, "",
                new Point(20, 13), _font);
            _right.FontColor = Color.Black;

            _right.MouseEnter += new EventHandler(btn_MouseEnter);
            _right.MouseClick += new EventHandler(rightBtn_MouseClick);

            _tempScreen = 1;
        }

        public void LoadContent(ContentManager content)
        {
            // The content manager passed in is not used; the guide textures come from
            // TextureContainer.LoadGuide.
            TextureContainer.LoadGuide();
        }

        public void Activate()
        {
        }

        public void Update(GameTime gameTime)
        {
            // The arrow buttons are rebuilt on every frame, with positions taken from the current
            // ScreenHelper size and handlers attached to the new instances. The Back button keeps
            // its Initialize instance at a fixed (10, 10).
            _left = new Button(1, new Point(20, ScreenHelper.ScreenHeight / 2 - 35), 40, 150,
                TextureContainer.LeftBtn, TextureContainer.LeftBtnClick, TextureContainer.LeftBtnClick, "",
                new Point(20, 13), _font);
            _left.FontColor = Color.Black;

            _left.MouseEnter += new EventHandler(btn_MouseEnter);
            _left.MouseClick += new EventHandler(leftBtn_MouseClick);

            _right = new Button(2, new Point(ScreenHelper.ScreenWidth - 60, ScreenHelper.ScreenHeight / 2 - 35), 40, 150,
                TextureContainer.RightBtn, TextureContainer.RightBtnClick, TextureContainer.RightBtnClick, "",
                new Point(20, 13), _font);
            _right.FontColor = Color.Black;

            _right.MouseEnter += new EventHandler(btn_MouseEnter);
            _right.MouseClick += new EventHandler(rightBtn_MouseClick);

            _backBtn.Update();
            _left.Update();
            _right.Update();
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            batch.Draw(TextureContainer.MainMenuBackground, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            // Inset rectangle: x = w/2 - (w-100)/2 with width w-100, and the same for height. For
            // an 800x600 screen that gives (50, 50, 700, 500), a 50-pixel margin on every side.
            batch.Draw(TextureContainer.GuideScreens[_tempScreen-1], new Rectangle(screenWidth / 2 - (screenWidth - 100) / 2, screenHeight / 2 - (screenHeight - 100) / 2, screenWidth - 100, screenHeight - 100), Color.White);

            _backBtn.Draw(batch);
            _left.Draw(batch);
            _right.Draw(batch);
        }

        void btn_MouseEnter(object sender, EventArgs e)
        {
            _soundManager.PlaySound(SoundType.BUTTON_MOUSE_ENTER);
        }

        void backBtn_MouseClick(object sender, EventArgs e)
        {
            FireScreenChangedEvent(GameScreenType.MENU_MAIN);
        }

        void leftBtn_MouseClick(object sender, System.EventArgs e)
        {
            // Clamps at page 1, so Draw never indexes GuideScreens below 0.
            if (_tempScreen > 1)
            {
                _tempScreen--;
            }
        }

        void rightBtn_MouseClick(object sender, System.EventArgs e)
        {
            // The upper bound of 3 is fixed here, so Draw reads at most GuideScreens[2].
            if (_tempScreen < 3)
            {
                _tempScreen++;
            }
        }
    }
}
