/*
 * The lobby screen where the player creates a game, joins one or goes back. Initialize builds
 * three fixed buttons, stacks them in the bottom-right corner and repositions them whenever the
 * resolution changes. The list of game buttons is built from the client logic's GamesInfo, both in
 * Activate and again whenever the number of reported games changes. Clicking a game row stores its
 * index, and Connect later passes that index to the logic. Screen changes and errors go out
 * through events, so the screen manager decides what happens next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Project13_Client.GuiManager
{
    class ChooseGameMenuGameScreen : IGameScreen
    {
        #region Fields
        GameSoundManager.SoundManager _soundManager;
        ClientLogic _logic;
        #endregion

        #region Properties

        Button _createGameBtn;
        Button _connectToGameBtn;
        Button _backBtn;

        List<Button> _gamesBtnList;
        /// <summary>
        /// Starts at 0, so the first game is selected until a row is clicked.
        /// </summary>
        int _selectedGameIndex;
        #endregion

        #region EVENTS

        #region ScreenChange event
        public event GameScreenChangeEventHandler OnScreenChange;
        void FireScreenChange(GameScreenType newScreenType)
        {
            if (OnScreenChange != null)
            {
                OnScreenChange(this, newScreenType);
            }
        }
        #endregion

        #region ErrorMessage event
        public event ErrorMessageEventHandler OnErrorMessage;
        void FireErrorMessage(string message)
        {
            if (OnErrorMessage != null)
            {
                OnErrorMessage(this, message);
            }
        }
        #endregion

        #region ExitFromGame event

        public event ExitFromGameEventHandler ExitFromGame;

        #endregion
        #endregion

        #region METHODS

        public void Initialize(GameSoundManager.SoundManager soundManager)
        {
            _soundManager = soundManager;
            _logic = ClientLogic.GetInstance();

            ScreenHelper.OnResolutionChanged += new EventHandler(ScreenHelper_OnResolutionChanged);

            // All three buttons are 230x70 and share index 0. Their positions come from
            // PlaceButtons, not from CreateButton.
            _createGameBtn = CreateButton(0,
                    TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                    new Vector2(230, 70), "Create game",
                    new Point(30, 23), FontsContainer.MainMenu, Color.Black);
            _createGameBtn.MouseClick += new EventHandler(createGameBtn_MouseClick);

            _connectToGameBtn = CreateButton(0,
                    TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                    new Vector2(230, 70), "Connect to game",
                    new Point(30, 23), FontsContainer.MainMenu, Color.Black);
            _connectToGameBtn.MouseClick += new EventHandler(connectToGameBtn_MouseClick);

            _backBtn = CreateButton(0,
                    TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                    new Vector2(230, 70), "Back",
                    new Point(30, 23), FontsContainer.MainMenu, Color.Black);
            _backBtn.MouseClick += new EventHandler(backBtn_MouseClick);

            PlaceButtons();

            // An empty list lets Update and Draw run before Activate has built any game rows.
            _gamesBtnList = new List<Button>(0);
        }

        /// <summary>
        /// The list is replaced first, so the count check only skips building when the server
        /// reports no games. Each button's Index is the game's position in Games, which is the
        /// value later passed to ConnectToGame.
        /// </summary>
        private void InitGameBtns()
        {
            _gamesBtnList = new List<Button>(0);
            if (_logic.GamesInfo != null)
            {
                if (_gamesBtnList.Count != _logic.GamesInfo.Games.Count)
                {
                    _gamesBtnList.Clear();

                    int gameYoffset = 100;
                    Button gameBtn;
                    foreach (Protocol.GamesList.Game game in _logic.GamesInfo.Games)
                    {
                        gameBtn = CreateButton(_logic.GamesInfo.Games.IndexOf(game),
                            TextureContainer.GamesListButtonNormal, TextureContainer.GamesListButtonClick, TextureContainer.GamesListButtonClick,
                            new Vector2(300, 30), "Game: " + game.Id + " Players: " + game.GamersCount + "/" + game.SlotsCount,
                            new Point(35, 5), FontsContainer.GameMenu, Color.White);
                        // Rows start at y=100 and sit 30 pixels apart, so the third game is drawn
                        // at y=160.
                        gameBtn.Position = new Point(40, gameYoffset);
                        gameBtn.MouseClick += new EventHandler(gameBtn_MouseClick);
                        _gamesBtnList.Add(gameBtn);

                        gameYoffset += 30;
                    }
                }
            }
        }

        private void PlaceButtons()
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            // On an 800x600 screen with 70-pixel-high buttons, all three sit at x=555. Back is at
            // y=515, Connect at 435 and Create at 355, leaving a 10-pixel gap between buttons.
            _createGameBtn.Position = new Point(screenWidth - _createGameBtn.Width - 15, screenHeight - _createGameBtn.Height - _connectToGameBtn.Height - _backBtn.Height - 20 - 15);
            _connectToGameBtn.Position = new Point(screenWidth - _connectToGameBtn.Width - 15, screenHeight - _connectToGameBtn.Height - _backBtn.Height - 10 - 15);
            _backBtn.Position = new Point(screenWidth - _backBtn.Width - 15, screenHeight - _backBtn.Height - 15);
        }

        void ScreenHelper_OnResolutionChanged(object sender, EventArgs e)
        {
            PlaceButtons();
        }

        public void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Builds the button at (0, 0) and attaches the hover sound. Callers set the position and
        /// the click handler.
        /// </summary>
        private Button CreateButton(int id,
            Texture2D textureNormal, Texture2D textureHover, Texture2D texturePressed,
            Vector2 size, string text, Point textCoords, SpriteFont font, Color textColor)
        {
            Button button = new Button(id, new Point(0, 0), (int)size.X, (int)size.Y, textureNormal, textureHover, texturePressed, text, textCoords, font);
            button.FontColor = textColor;
            button.MouseEnter += new EventHandler(btn_MouseEnter);

            return button;
        }

        /// <summary>
        /// Blocks the calling thread for 500 ms, then builds rows from whatever GamesInfo holds at
        /// that moment.
        /// </summary>
        public void Activate()
        {
            Thread.Sleep(500);
            InitGameBtns();
        }

        public void Update(GameTime gameTime)
        {
            _createGameBtn.Update();
            _connectToGameBtn.Update();
            _backBtn.Update();

            // Rows are only rebuilt when the number of games changes, so a new player count on an
            // existing game does not refresh its label. On a rebuild frame the game buttons are
            // not updated.
            if (_logic.GamesInfo != null && _gamesBtnList.Count != _logic.GamesInfo.Games.Count)
            {
                InitGameBtns();
            }
            else
            {
                for (int i = 0; i < _gamesBtnList.Count; i++)
                {
                    _gamesBtnList[i].Update();
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            batch.Draw(TextureContainer.MainMenuBackground, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            batch.DrawString(FontsContainer.MainMenu, "Games", new Vector2(50, 50), Color.White);
            _createGameBtn.Draw(batch);
            _connectToGameBtn.Draw(batch);
            _backBtn.Draw(batch);
            if (_gamesBtnList != null)
            {
                foreach (Button btn in _gamesBtnList)
                {
                    // The selected row's normal texture is swapped on every frame so that the
                    // highlight persists. List position equals Index because both come from the
                    // same ordering.
                    if (_gamesBtnList.IndexOf(btn) == _selectedGameIndex)
                    {
                        btn.TextureNormal = TextureContainer.GamesListButtonClick;
                    }
                    else
                    {
                        btn.TextureNormal = TextureContainer.GamesListButtonNormal;
                    }
                    btn.Draw(batch);
                }
            }
        }

        #endregion

        #region EVENT HANDLERS
        private void btn_MouseEnter(object sender, EventArgs e)
        {
            _soundManager.PlaySound(GameSoundManager.SoundType.BUTTON_MOUSE_ENTER);
        }

        void gameBtn_MouseClick(object sender, EventArgs e)
        {
            _selectedGameIndex = ((Button)sender).Index;
        }

        /// <summary>
        /// On any exception the screen stays where it is and only an error message is raised.
        /// </summary>
        void createGameBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                _logic.CreateNewGame(0);
                FireScreenChange(GameScreenType.READY_TO_PLAY);
            }
            catch (Exception)
            {
                FireErrorMessage("CreateNewGame error!");
            }
        }

        void backBtn_MouseClick(object sender, EventArgs e)
        {
            FireScreenChange(GameScreenType.MENU_MAIN);
        }

        /// <summary>
        /// Uses the stored index even if no row was clicked, which means game 0 by default.
        /// </summary>
        void connectToGameBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                _logic.ConnectToGame(_selectedGameIndex);
                FireScreenChange(GameScreenType.READY_TO_PLAY);
            }
            catch (Exception)
            {
                FireErrorMessage("ConnectToGame error!");
            }
        }
        #endregion
    }
}
