/*
 * Splash screen that draws the game logo centred over the menu background. Once more than 3000 ms
 * of game time have built up since Activate, it asks the screen manager to switch to the main
 * menu. Activate has to reset the timer each time the screen is shown, and LoadContent has to
 * store the logo before Draw runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameSoundManager;

namespace Project13_Client.GuiManager
{
    internal class StartGameScreen : IGameScreen
    {
        /// <summary>
        /// Milliseconds of game time since the last Activate.
        /// </summary>
        int _activateTimeMs;

        #region Events
        public event GameScreenChangeEventHandler OnScreenChange;
        private void FireScreenChange(GameScreenType newScreenType)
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
        private void FireExitFromGame(string message)
        {
            if (ExitFromGame != null)
            {
                ExitFromGame(this);
            }
        }
        #endregion

        public void Initialize(SoundManager soundManager)
        {

        }

        public void LoadContent(ContentManager content)
        {
            TextureContainer.StartScreenLogo = content.Load<Texture2D>("Textures\\gameLogo");
        }

        public void Activate()
        {
            _activateTimeMs = 0;
        }

        public void Update(GameTime gameTime)
        {
            // Adds the Milliseconds component of each frame's elapsed time; at 16 ms per frame the
            // 3000 ms threshold is passed on frame 188. From then on the change event fires on
            // every Update until the screen is switched.
            _activateTimeMs += gameTime.ElapsedGameTime.Milliseconds;

            if (_activateTimeMs > 3000)
            {
                FireScreenChange(GameScreenType.MENU_MAIN);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            Texture2D logo = TextureContainer.StartScreenLogo;

            // Centring: a 400x200 logo on an 800x600 screen gets its top-left corner at (200, 200)
            // and is drawn at its native size.
            int logoLeft = (screenWidth - logo.Width) / 2;
            int logoTop = (screenHeight - logo.Height) / 2;

            batch.Draw(TextureContainer.MainMenuBackground, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);
            batch.Draw(logo, new Rectangle(logoLeft, logoTop, logo.Width, logo.Height), Color.White);
        }
    }
}
