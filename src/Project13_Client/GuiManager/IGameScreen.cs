using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameSoundManager;

namespace Project13_Client.GuiManager
{
    public enum GameScreenType
    {
        START_SCREEN,
        MENU_MAIN,
        ABOUT,
        GUIDE,
        MENU_SETINGS,
        MENU_CHOICE_GAME,
        READY_TO_PLAY,
        GAME
    }

    public delegate void GameScreenChangeEventHandler(object sender, GameScreenType newScreen);
    public delegate void ErrorMessageEventHandler(object sender, string message);
    public delegate void ExitFromGameEventHandler(object sender);

    /// <summary>
    /// One screen of the game window. GUI calls Initialize and LoadContent once, Activate each
    /// time the screen is shown, then Update and Draw every frame while it is current.
    /// </summary>
    interface IGameScreen
    {
        event GameScreenChangeEventHandler OnScreenChange;
        event ErrorMessageEventHandler OnErrorMessage;
        event ExitFromGameEventHandler ExitFromGame;

        void Initialize(SoundManager soundManager);
        void LoadContent(ContentManager content);
        void Activate();
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, SpriteBatch batch);
    }
}
