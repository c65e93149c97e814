/*
 * Runs the game loop and routes everything through whichever screen is current. The constructor
 * and Initialize set up the shared cursor, keyboard and client-logic instances, build the sound
 * manager, and load settings. Initialize then creates the screens, loads fonts, textures and
 * per-screen content, initializes each screen and activates the start screen. Each frame, Update
 * reacts to focus changes, handles the global keys, clears the error popup on a mouse release and
 * forwards to the current screen. Draw renders that screen, the error popup and the cursor in one
 * sprite batch. Screens steer the flow by raising events that switch screens, show an error
 * message or exit.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameSoundManager;
using Protocol;


namespace Project13_Client.GuiManager
{
    public sealed class GUI : Game
    {
        #region Private Fields
        //const
        const int CURSOR_WIDTH = 35;
        const int CURSOR_HEIGHT = 35;

        //spriteBatch для вывода графики
        SpriteBatch spriteBatch;
        /// <summary>
        /// The keyboard, cursor and client logic come from their GetInstance calls in the
        /// constructor rather than being created here.
        /// </summary>
        KeyboardHelper _keyboard;
        CursorHelper _cursor;
        SoundManager _soundManager;

        /// <summary>
        /// Filled once by AddGameScreens with one screen per type; gameScreen_OnScreenChange
        /// switches screens by looking them up here.
        /// </summary>
        Dictionary<GameScreenType, IGameScreen> _screens;
        /// <summary>
        /// Only this screen receives Update and Draw, and only its screen-change requests are
        /// accepted.
        /// </summary>
        IGameScreen _currentGameScreen;

        ClientLogic _logic;

        /// <summary>
        /// Set by any screen's error event and cleared by DetectErrorWindowClose; while it is true,
        /// DrawErrorWindow overlays errorMessage and the current screen keeps updating underneath.
        /// </summary>
        bool errorWindowEnable;
        string errorMessage;
        #endregion
        

        #region Constructor
        public GUI()
        {
            Content.RootDirectory = "Content";
            // Stored in ScreenHelper so that its static width, height and ChangeResolution all act
            // on this device manager.
            ScreenHelper.Graphics = new GraphicsDeviceManager(this);

            // Set here because Initialize passes this name to LoadSettings.
            SettingsHelper.SettingsFileName = "settings.txt";

            _cursor = CursorHelper.GetInstance();
            _keyboard = KeyboardHelper.GetInstance();
            _logic = ClientLogic.GetInstance();

            // Starts true, so the first focused frame does not call ResumeTheme; an unfocused
            // first frame pauses the theme once.
            _gameWasActive = true;
        }
        #endregion

        #region Preparation
        protected override void Initialize()
        {
            _cursor.Rect = new Rectangle(0, 0, CURSOR_WIDTH, CURSOR_HEIGHT);

            // Points at the sound files under Content/Sounds; the names and the three 1.0 values
            // are passed as given.
            _soundManager = new SoundManager(
                "Content/Sounds/GameSounds.xgs",
                "Content/Sounds/Waves.xwb",
                "Content/Sounds/Themes.xsb",
                "Content/Sounds/Sounds.xsb",
                "Theme",
                "Sound", 
                1.0f,
                1.0f,
                1.0f
                );
            // Maps each sound type to a name; the three building-creation types share
            // "CreateBuilding".
            _soundManager.ChangeSound(SoundType.BUTTON_MOUSE_ENTER, "MouseEnter");
            _soundManager.ChangeSound(SoundType.BUTTON_MOUSE_CLICK, "MouseClick");
            _soundManager.ChangeSound(SoundType.UNITS_MOVE, "UnitsMove");
            _soundManager.ChangeSound(SoundType.UNITS_TRANSPORT, "UnitsTransport");
            _soundManager.ChangeSound(SoundType.SELECT_BARRACK, "SelectBarrack");
            _soundManager.ChangeSound(SoundType.SELECT_CANNON, "SelectCannon");
            _soundManager.ChangeSound(SoundType.SELECT_DRILL, "SelectDrill");
            _soundManager.ChangeSound(SoundType.SELECT_UNITS, "SelectUnits");
            _soundManager.ChangeSound(SoundType.CANNON_BUY_AMMO, "CannonBuyAmmo");
            _soundManager.ChangeSound(SoundType.CANNON_SHOT, "CannonShot");
            _soundManager.ChangeSound(SoundType.CREATE_BARRACK, "CreateBuilding");
            _soundManager.ChangeSound(SoundType.CREATE_CANNON, "CreateBuilding");
            _soundManager.ChangeSound(SoundType.CREATE_DRILL, "CreateBuilding");
            _soundManager.ChangeSound(SoundType.CREATE_UNITS, "CreateUnits");

            // Runs after the sound manager exists because it is handed to LoadSettings; PlayerName
            // is copied only after NickName has been loaded.
            SettingsHelper.LoadSettings(SettingsHelper.SettingsFileName, _soundManager);
            _logic.PlayerName = SettingsHelper.NickName;
            
            _screens = new Dictionary<GameScreenType, IGameScreen>(0);
            // Screens must exist before LoadContent so that the loop there can load each screen's
            // content.
            AddGameScreens();

            // Called here so that the fonts and textures are loaded before screen.Initialize and
            // the cursor setup below use them.
            LoadContent();

            foreach (IGameScreen screen in _screens.Values)
            {
                screen.Initialize(_soundManager);
            }

            _currentGameScreen = null;
            // AddGameScreens registers START_SCREEN, so this lookup finds a screen to activate.
            _screens.TryGetValue(GameScreenType.START_SCREEN, out _currentGameScreen);
            _currentGameScreen.Activate();

            // Uses the cursor from the first player-colour texture set, which is only available
            // after LoadContent.
            _cursor.Texture = TextureContainer.PlayersColorList[0].Cursor;
            _cursor.FontNumber = FontsContainer.Arial_10_Regular;

            base.Initialize();
        }
        /// <summary>
        /// Creates one instance of each screen and subscribes the GUI handlers to it. Only the
        /// start and main-menu screens subscribe ExitFromGame. Dictionary.Add throws on a repeated
        /// key, so each type can be registered once.
        /// </summary>
        void AddGameScreens()
        {
            IGameScreen screen;

            //start
            screen = new StartGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;
            screen.ExitFromGame += mainMenuGameScreen_ExitFromGame;

            _screens.Add(GameScreenType.START_SCREEN, screen);

            //main menu
            screen = new MainMenuGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;
            screen.ExitFromGame += mainMenuGameScreen_ExitFromGame;

            _screens.Add(GameScreenType.MENU_MAIN, screen);

            //about
            screen = new AboutGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;

            _screens.Add(GameScreenType.ABOUT, screen);

            //guide
            screen = new GuideGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;

            _screens.Add(GameScreenType.GUIDE, screen);

            //setting
            screen = new SettingsMenuGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;

            _screens.Add(GameScreenType.MENU_SETINGS, screen);

            //choice
            screen = new ChooseGameMenuGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;

            _screens.Add(GameScreenType.MENU_CHOICE_GAME, screen);

            //ready
            screen = new ReadyToPlayGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;

            _screens.Add(GameScreenType.READY_TO_PLAY, screen);

            //game
            screen = new GameGameScreen();

            screen.OnScreenChange += gameScreen_OnScreenChange;
            screen.OnErrorMessage += gameScreen_OnErrorMessage;

            _screens.Add(GameScreenType.GAME, screen);
        }
        /// <summary>
        /// Fills the static font and texture containers first, then lets each screen load its own
        /// content, so screens can rely on the shared containers.
        /// </summary>
        protected override void LoadContent()
        {
            //SpriteBatch
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //FontsContainer
            FontsContainer.Content = Content;
            FontsContainer.LoadFonts();  //шрифты

            //TexturesContainer
            TextureContainer.Content = Content;
            TextureContainer.LoadBackgrounds(); // все фоны
            TextureContainer.LoadButtons();     // все кнопки
            TextureContainer.LoadWindows();     // все окна
            TextureContainer.LoadNormal();      // не прозрачные объекты нормального класса
            TextureContainer.LoadBlue();        // не прозрачные объекты голубого класса
            TextureContainer.LoadGreen();       // не прозрачные объекты зелёного класса
            TextureContainer.LoadRed();         // не прозрачные объекты красного класса
            TextureContainer.LoadYellow();      // не прозрачные объекты жёлтого класса

            //GameScreens
            foreach (IGameScreen gameScreen in _screens.Values)
            {
                gameScreen.LoadContent(Content);
            }
        }
        #endregion

        protected override void UnloadContent()
        {
        }

        #region Auto Tasks
        bool _gameWasActive;
        protected override void Update(GameTime gameTime)
        {
            //проверяем, активно окно или нет
            if (!IsActive)
            {
                //оно стало неактивным
                if (_gameWasActive)
                {
                    IsMouseVisible = true;
                    _soundManager.PauseTheme();
                    _gameWasActive = false;
                }

                return;
            }

            //проверяем - оно стало активным
            if (!_gameWasActive)
            {
                _soundManager.ResumeTheme();
                IsMouseVisible = false;
                _gameWasActive = true;
            }

            //обновляем клавиатуру
            _keyboard.Update();
            KeyboardState keyboard = _keyboard.TrueKeyboardState;

            //обновление курсора
            _cursor.Update();

            /*  если нажаты ctrl + q - выходим из игры*/
            if ((keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl)) &&
                 keyboard.IsKeyDown(Keys.Q))
            { Exit();}
            else
                if (keyboard.IsKeyDown(Keys.Escape))
                    Exit();
                else
                    if (keyboard.IsKeyDown(Keys.Enter) && _keyboard.PrevKeyboardState.IsKeyUp(Keys.Enter))
                        if (keyboard.IsKeyDown(Keys.LeftAlt) ||
                            keyboard.IsKeyDown(Keys.RightAlt))
                            {
                                // Alt+Enter is checked only when neither Ctrl+Q nor Escape is
                                // down, and toggles once each time Enter goes down.
                                ScreenHelper.Graphics.ToggleFullScreen();
                            }
 

            // Checked before the current screen updates, so the same release that closes the popup
            // still reaches the screen.
            DetectErrorWindowClose();

            //обновление GameScreen
            _currentGameScreen.Update(gameTime);

            //обновление музыки
            _soundManager.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Closes the popup on a left-button release anywhere: pressed in the previous mouse state
        /// and released in the current one. A held button keeps the popup open until it is let go.
        /// </summary>
        void DetectErrorWindowClose()
        {
            if (errorWindowEnable)
            {
                MouseState prevMouse = _cursor.PrevMouseState;

                if (prevMouse.LeftButton == ButtonState.Pressed)
                    if (_cursor.TrueMouseState.LeftButton == ButtonState.Released)
                    {
                        errorWindowEnable = false;
                        errorMessage = "";
                    }
            }
        }
        #endregion

        #region Draw Method
        /// <summary>
        /// Nothing is drawn while the window is unfocused. The order (screen, popup, cursor) keeps
        /// the cursor on top of everything.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            //если игра не активна - просто выходим
            if (!IsActive)
                return;

            //очистка экрана
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            _currentGameScreen.Draw(gameTime, spriteBatch);

            DrawErrorWindow();

            //отрисовка курсора
            _cursor.Draw(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
        /// <summary>
        /// Centres the window by offsetting from the preferred back-buffer centre. At 1024x768 the
        /// window is drawn at (362, 334) and the text at (442, 374).
        /// </summary>
        void DrawErrorWindow()
        {
            if (errorWindowEnable)
            {
                int screenWidth = ScreenHelper.ScreenWidth;
                int screenHeight = ScreenHelper.ScreenHeight;

                Vector2 vector = new Vector2(screenWidth / 2 - 150, screenHeight / 2 - 50);
                spriteBatch.Draw(TextureContainer.ErrorWindow, vector, Color.White);

                vector = new Vector2(screenWidth / 2 - 70, screenHeight / 2 - 10);
                spriteBatch.DrawString(FontsContainer.Arial_10_Regular, errorMessage, vector, Color.Black);
                
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Requests from screens other than the current one are ignored, as are unknown screen
        /// types. Activate runs on the new screen even if it is the one already shown.
        /// </summary>
        void gameScreen_OnScreenChange(object sender, GameScreenType newScreen)
        {
            if (sender != _currentGameScreen)
                return;

            IGameScreen gameScreen = null;
            if (_screens.TryGetValue(newScreen, out gameScreen))
            {
                _currentGameScreen = gameScreen;
                _currentGameScreen.Activate();
            }
        }
        /// <summary>
        /// Any screen, current or not, can raise the popup; a newer message replaces the older one.
        /// </summary>
        void gameScreen_OnErrorMessage(object sender, string message)
        {
            errorWindowEnable = true;
            errorMessage = message;
        }
        void mainMenuGameScreen_ExitFromGame(object sender)
        {
            Exit();
        }
        

        #endregion
    }
}
