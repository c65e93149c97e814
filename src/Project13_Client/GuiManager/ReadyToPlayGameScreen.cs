/*
 * The waiting-room screen shown after creating or joining a game. It lists the map's tile count,
 * the players and a timer from the client logic. Activate sets the cursor's appearance from the
 * player's in-game ID. Ready asks the logic to mark the player ready, and Update moves to the game
 * screen once the logic reports ISReady. Back leaves the game and returns to the lobby.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Project13_Client.GuiManager
{
    class ReadyToPlayGameScreen : IGameScreen
    {
        #region Fields
        CursorHelper _cursor;
        GameSoundManager.SoundManager _soundManager;
        ClientLogic _logic;
        #endregion

        #region Properties
        Button _readyBtn;
        Button _backBtn;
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
            _cursor = CursorHelper.GetInstance();
            _logic = ClientLogic.GetInstance();

            ScreenHelper.OnResolutionChanged += new EventHandler(ScreenHelper_OnResolutionChanged);

            // Unlike the lobby buttons, this button's label uses the smaller GameMenu font.
            _readyBtn = new Button(0, new Point(0, 0), 230, 70,
                TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, "Ready", new Point(30, 23), FontsContainer.GameMenu);
            _readyBtn.FontColor = Color.Black;
            _readyBtn.MouseEnter += new EventHandler(btn_MouseEnter);
            _readyBtn.MouseClick += new EventHandler(readyBtn_MouseClick);

            _backBtn = new Button(0, new Point(0, 0), 230, 70,
                TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, "Back", new Point(30, 23), FontsContainer.GameMenu);
            _backBtn.FontColor = Color.Black;
            _backBtn.MouseEnter += new EventHandler(btn_MouseEnter);
            _backBtn.MouseClick += new EventHandler(backBtn_MouseClick);

            PlaceButtons();
        }

        private void PlaceButtons()
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            // The button is 70 high, so subtracting 35 centres it vertically. On a 600-pixel-high
            // screen its top is at y=265.
            _readyBtn.Position = new Point(400, screenHeight / 2 - 35);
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
        /// IDInGame must be a valid index into PlayersColorList. The cursor then keeps this
        /// player's colour until another screen changes it.
        /// </summary>
        public void Activate()
        {
            _cursor.Texture = TextureContainer.PlayersColorList[_logic.IDInGame].Cursor;
            _cursor.TextureNumber = TextureContainer.PlayersColorList[_logic.IDInGame].CursorNumber;
        }

        public void Update(GameTime gameTime)
        {
            _readyBtn.Update();
            _backBtn.Update();

            // The change is requested on every frame while ISReady is true, not just when it first
            // becomes true.
            if (_logic.ISReady)
            {
                FireScreenChange(GameScreenType.GAME);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            batch.Draw(TextureContainer.MainMenuBackground, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            // Draw reads _logic.Game without checking it, so Game and its map must be set before
            // this screen is shown.
            batch.DrawString(FontsContainer.MainMenu, "Map: tilesCount=" + _logic.Game.MapOfTheGame.ListOfTiles.Count, new Vector2(50, 50), Color.White);
            batch.DrawString(FontsContainer.Arial_10_Regular, "Players: " + _logic.Game.PlayerList.Count + "/" + _logic.Game.MapOfTheGame.MaxPlayers, new Vector2(50, 75), Color.White);

            int offset = 100;
            // Each player gets a 300x50 row starting at y=100, with the text 14 pixels down from
            // the top of the row.
            foreach (Protocol.GamerInfo player in _logic.Game.PlayerList)
            {
                batch.Draw(TextureContainer.GamesListButtonNormal, new Rectangle(40, offset, 300, 50), Color.White);
                batch.DrawString(FontsContainer.GameMenu, "ID: " + player.Id + "  Login:" + player.Login, new Vector2(70, offset + 14), Color.White);
                offset += 50;
            }

            // Drawn 15 pixels above the Ready button's top edge (h/2-50 against h/2-35) and within
            // its horizontal span.
            batch.DrawString(FontsContainer.Arial_10_Regular, "time: " + _logic.time.ToString() + "s.", new Vector2(490, screenHeight / 2 - 50), Color.Black);

            _readyBtn.Draw(batch);
            _backBtn.Draw(batch);
        }
        #endregion

        #region EVENT HANDLERS
        private void btn_MouseEnter(object sender, EventArgs e)
        {
            _soundManager.PlaySound(GameSoundManager.SoundType.BUTTON_MOUSE_ENTER);
        }
        /// <summary>
        /// This only sends the request. The move to the game screen happens later, in Update, once
        /// ISReady is true.
        /// </summary>
        void readyBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                _logic.ReadyToPlay();
            }
            catch (Exception)
            {
                FireErrorMessage("Ready error!");
            }
        }
        /// <summary>
        /// Unlike the other handlers, this one has no try block, so an exception from ExitFromGame
        /// stops the screen change.
        /// </summary>
        void backBtn_MouseClick(object sender, EventArgs e)
        {
            _logic.ExitFromGame();
            FireScreenChange(GameScreenType.MENU_CHOICE_GAME);
        }
        #endregion
    }
}
