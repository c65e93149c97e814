/*
 * Builds the main menu: a column of navigation buttons anchored to the bottom-right corner, a
 * field for typing a server address, and a clickable list of saved servers taken from ClientLogic.
 * Initialize creates the buttons and subscribes to resolution changes so PlaceButtons can
 * re-anchor them. LoadContent loads the field texture, and both must run before Update and Draw.
 * Each Update reads fresh key presses into _address, rebuilds the server buttons when the number
 * of saved servers changed, and polls every button. Clicks then call into ClientLogic or raise
 * screen-change, error or exit events, with the chosen server tracked by _selectedServerIndex.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Project13_Client.GuiManager
{
    internal class MainMenuGameScreen : IGameScreen
    {
        #region Const Data

        /// <summary>
        /// Название темы для данного экрана 
        /// </summary>
        private const string SCREEN_THEME_NAME = "MenuTheme";

        #endregion Const Data
        #region Data

        /// <summary>
        /// Интерфейс игровых звуков
        /// </summary>
        private GameSoundManager.SoundManager _soundManager;
        /// <summary>
        /// Shared keyboard state; UpdateKeyboardInput compares its current and previous states to
        /// find fresh presses.
        /// </summary>
        private KeyboardHelper _keyboard;
        /// <summary>
        /// Shared client logic instance that holds the saved server list, the connection and the
        /// player name.
        /// </summary>
        private ClientLogic _logic;
        //Элементы управления
        private Button _connectToServerBtn;

        private Button _settingsBtn;
        private Button _guideBtn;
        private Button _aboutBtn;
        private Button _addServerBtn;
        private Button _deleteServerBtn;
        private Button _exitBtn;
        /// <summary>
        /// Buttons that follow ClientLogic.ServersIp in order; UpdateServerList rebuilds them, and
        /// each button's Index is its server's position in that list.
        /// </summary>
        private List<Button> _serverBtnList;
        /// <summary>
        /// Texture drawn behind the typed address. It is loaded in LoadContent, so Draw needs
        /// LoadContent to have run first.
        /// </summary>
        private Texture2D _textbox;
        /// <summary>
        /// Text typed by the user, passed to ClientLogic.AddNewServer when Add new server is
        /// clicked; starts empty.
        /// </summary>
        private string _address;
        /// <summary>
        /// Index into ClientLogic.ServersIp, set by clicking a server button. It starts at 0; when
        /// the last server is deleted, it moves to the new last one.
        /// </summary>
        private int _selectedServerIndex;

        public MainMenuGameScreen()
        {
        }

        #endregion Data

        #region Events

        /// <summary>
        /// Событие перехода на другое окно
        /// </summary>
        public event GameScreenChangeEventHandler OnScreenChange;

        private void FireScreenChange(GameScreenType newScreenType)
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

        /// <summary>
        /// Raises OnErrorMessage, if subscribed; the click handlers call it when a ClientLogic call
        /// throws.
        /// </summary>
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
        /// Инициализация необходимых ресурсов для экрана навигации
        /// </summary>
        public void Initialize(GameSoundManager.SoundManager soundManager)
        {
            _keyboard = KeyboardHelper.GetInstance();
            _soundManager = soundManager;
            // The theme is registered once here, and Activate starts it each time the screen is
            // shown.
            _soundManager.AddTheme(MainMenuGameScreen.SCREEN_THEME_NAME);
            _logic = ClientLogic.GetInstance();
            // Обновляем положение кнопок спрарва при сменне разрешения экрана
            ScreenHelper.OnResolutionChanged += new System.EventHandler(ScreenHelper_OnResolutionChanged);

            //Создаем
            _connectToServerBtn = CreateButton(0, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(230, 50), "Connect to server", new Point(20, 13), FontsContainer.MainMenu, Color.Black);
            _connectToServerBtn.MouseClick += new System.EventHandler(connectToServerBtn_MouseClick);
            _settingsBtn = CreateButton(1, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(230, 50), "Settings", new Point(20, 13), FontsContainer.MainMenu, Color.Black);
            _settingsBtn.MouseClick += new System.EventHandler(settingsBtn_MouseClick);
            _guideBtn = CreateButton(2, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(230, 50), "Guide", new Point(20, 13), FontsContainer.MainMenu, Color.Black);
            _guideBtn.MouseClick += new System.EventHandler(guideBtn_MouseClick);
            _aboutBtn = CreateButton(3, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(230, 50), "About", new Point(20, 13), FontsContainer.MainMenu, Color.Black);
            _aboutBtn.MouseClick += new System.EventHandler(aboutBtn_MouseClick);
            _exitBtn = CreateButton(6, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(230, 50), "Exit", new Point(20, 7), FontsContainer.MainMenu, Color.Black);
            _exitBtn.MouseClick += new System.EventHandler(exitBtn_MouseClick);
            _addServerBtn = CreateButton(4, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(195, 40), "Add new server", new Point(20, 7), FontsContainer.MainMenu, Color.Black);
            _addServerBtn.MouseClick += new System.EventHandler(addServerBtn_MouseClick);
            _deleteServerBtn = CreateButton(5, TextureContainer.MainMenuButtonNormal, TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed, new Vector2(185, 40), "Delete server", new Point(20, 7), FontsContainer.MainMenu, Color.Black);
            _deleteServerBtn.MouseClick += new System.EventHandler(deleteServerBtn_MouseClick);
            //Расположение
            PlaceButtons();
            // Starts empty, so the first Update sees a count mismatch and builds the list whenever
            // any servers are saved.
            _serverBtnList = new List<Button>(0);
            _address = "";
        }

        /// <summary>
        /// The add and delete buttons sit at fixed points at the top. The five menu buttons stack
        /// upward from the bottom-right corner with a 15-pixel margin and 10 pixels between them.
        /// Each Y subtracts the heights of that button and every button below it, plus 10 per gap.
        /// On a 720-high screen with 50-pixel buttons, exit is at 720 - 50 - 15 = 655 and about is
        /// at 720 - 100 - 10 - 15 = 595.
        /// </summary>
        private void PlaceButtons()
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            _addServerBtn.Position = new Point(200, 15);
            _deleteServerBtn.Position = new Point(400, 15);
            _connectToServerBtn.Position = new Point(screenWidth - _connectToServerBtn.Width - 15, screenHeight - _connectToServerBtn.Height - _settingsBtn.Height - _guideBtn.Height - _aboutBtn.Height - _exitBtn.Height - 40 - 15);
            _settingsBtn.Position = new Point(screenWidth - _settingsBtn.Width - 15, screenHeight - _settingsBtn.Height - _guideBtn.Height - _aboutBtn.Height - _exitBtn.Height - 30 - 15);
            _guideBtn.Position = new Point(screenWidth - _guideBtn.Width - 15, screenHeight - _guideBtn.Height - _aboutBtn.Height - _exitBtn.Height - 20 - 15);
            _aboutBtn.Position = new Point(screenWidth - _aboutBtn.Width - 15, screenHeight - _aboutBtn.Height - _exitBtn.Height - 10 - 15);
            _exitBtn.Position = new Point(screenWidth - _exitBtn.Width - 15, screenHeight - _exitBtn.Height - 15);
        }

        /// <summary>
        /// Runs on every resolution change so the bottom-right column follows the new screen size.
        /// The server list and the top buttons use fixed coordinates and do not move.
        /// </summary>
        private void ScreenHelper_OnResolutionChanged(object sender, System.EventArgs e)
        {
            PlaceButtons();
        }

        /// <summary>
        /// Загрузить абинарник для данного экрана
        /// </summary>
        /// <param name="content"></param>
        public void LoadContent(ContentManager content)
        {
            _textbox = content.Load<Texture2D>(@"Textures\white");
        }

        /// <summary>
        /// Every button made here, server buttons included, plays the hover sound. Buttons start at
        /// (0,0), and callers set Position afterwards. The float size is truncated to int.
        /// </summary>
        private Button CreateButton(int id, Texture2D textureNormal, Texture2D textureHover, Texture2D texturePressed,
                                    Vector2 size, string text, Point textCoords, SpriteFont font, Color textColor)
        {
            Button newButton = new Button(id, new Point(0, 0), (int)size.X, (int)size.Y, textureNormal, textureHover, texturePressed,
                                          text, textCoords, font);
            newButton.FontColor = textColor;
            newButton.MouseEnter += new System.EventHandler(btn_MouseEnter);

            return newButton;
        }

        /// <summary>
        /// Активация окна
        /// </summary>
        public void Activate()
        {
            _soundManager.PlayTheme(MainMenuGameScreen.SCREEN_THEME_NAME);
        }

        /// <summary>
        /// Обновить игру меню навигации
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // The address is updated before the buttons are polled, so a click handled in the same
            // frame reads text that includes this frame's keys.
            UpdateKeyboardInput(ref _address);
            // A server added or deleted by a click later in this frame is picked up by the next
            // frame's call.
            UpdateServerList();
            _connectToServerBtn.Update();
            _settingsBtn.Update();
            _guideBtn.Update();
            _aboutBtn.Update();
            _addServerBtn.Update();
            _deleteServerBtn.Update();
            _exitBtn.Update();
            for (int i = 0; i < _serverBtnList.Count; i++)
            {
                _serverBtnList[i].Update();
            }
        }

        /// <summary>
        /// A character is appended only for a key that is down now and was up in the previous
        /// state, so holding a key adds it once. Digits from the top row or the numpad, period or
        /// decimal, and space are accepted. Back removes the last character and does nothing on an
        /// empty string, and Enter and every other key are ignored. Pressing 1, 9, 2, OemPeriod, 1
        /// from empty gives "192.1".
        /// </summary>
        private void UpdateKeyboardInput(ref string str)
        {
            Keys[] pressedKeys = _keyboard.TrueKeyboardState.GetPressedKeys();
            foreach(Keys key in pressedKeys)
            {
                if (_keyboard.PrevKeyboardState.IsKeyUp(key))
                {
                    if (key == Keys.Back)
                    {
                        if (str != "")
                        {
                            str = str.Remove(str.Length - 1, 1);
                        }
                    }
                    else if (key == Keys.Space)
                    {
                        str = str.Insert(str.Length, " ");
                    }
                    else if (key == Keys.Enter) { }
                    else if (key.ToString() == "D1" || key.ToString() == "NumPad1")
                    {
                        str = str + "1";
                    }
                    else if (key.ToString() == "D2" || key.ToString() == "NumPad2")
                    {
                        str = str + "2";
                    }
                    else if (key.ToString() == "D3" || key.ToString() == "NumPad3")
                    {
                        str = str + "3";
                    }
                    else if (key.ToString() == "D4" || key.ToString() == "NumPad4")
                    {
                        str = str + "4";
                    }
                    else if (key.ToString() == "D5" || key.ToString() == "NumPad5")
                    {
                        str = str + "5";
                    }
                    else if (key.ToString() == "D6" || key.ToString() == "NumPad6")
                    {
                        str = str + "6";
                    }
                    else if (key.ToString() == "D7" || key.ToString() == "NumPad7")
                    {
                        str = str + "7";
                    }
                    else if (key.ToString() == "D8" || key.ToString() == "NumPad8")
                    {
                        str = str + "8";
                    }
                    else if (key.ToString() == "D9" || key.ToString() == "NumPad9")
                    {
                        str = str + "9";
                    }
                    else if (key.ToString() == "D0" || key.ToString() == "NumPad0")
                    {
                        str = str + "0";
                    }
                    else if (key.ToString() == "Decimal" || key.ToString() == "OemPeriod")
                    {
                        str = str + ".";
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds only when the number of saved servers differs from the number of buttons, so a
        /// change that leaves the count equal does not trigger a rebuild. Buttons stack from Y = 70
        /// in 40-pixel steps, which puts the third server at Y = 150.
        /// </summary>
        private void UpdateServerList()
        {
            if (_serverBtnList.Count != _logic.ServersIp.Count)
            {
                _serverBtnList.Clear();
                int settingPositionY = 70;
                foreach (var server in _logic.ServersIp)
                {
                    // The Index comes from IndexOf on the server's address, and
                    // serverBtn_MouseClick later stores it as the selection.
                    Button newServerBtn = this.CreateButton(_logic.ServersIp.IndexOf(server), TextureContainer.GamesListButtonNormal, TextureContainer.GamesListButtonClick, TextureContainer.GamesListButtonClick, new Vector2(380, 40), server, new Point(70, 9), FontsContainer.GameMenu, Color.White);
                    newServerBtn.Position = new Point(15, settingPositionY);
                    newServerBtn.MouseClick += new System.EventHandler(serverBtn_MouseClick);
                    _serverBtnList.Add(newServerBtn);
                    settingPositionY += 40;
                }
            }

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
            _connectToServerBtn.Draw(batch);
            _settingsBtn.Draw(batch);
            _guideBtn.Draw(batch);
            _aboutBtn.Draw(batch);
            _addServerBtn.Draw(batch);
            _deleteServerBtn.Draw(batch);
            _exitBtn.Draw(batch);
            if (_serverBtnList != null)
            {
                foreach (var server in _serverBtnList)
                {
                    // The selection is shown by setting the selected button's normal texture to
                    // the click texture on every draw, while all others are reset to the normal
                    // texture.
                    if (_serverBtnList.IndexOf(server) == _selectedServerIndex)
                    {
                        server.TextureNormal = TextureContainer.GamesListButtonClick;
                    }
                    else
                    {
                        server.TextureNormal = TextureContainer.GamesListButtonNormal;
                    }
                    server.Draw(batch);
                }
            }
            // Address field: a fixed-position box with the typed text drawn on top in black.
            batch.Draw(_textbox, new Rectangle(25, 20, 170, 30), Color.White);
            batch.DrawString(FontsContainer.Arial_10_Regular, _address, new Vector2(25, 25), Color.Black);
        }

        private void btn_MouseEnter(object sender, System.EventArgs e)
        {
            _soundManager.PlaySound(GameSoundManager.SoundType.BUTTON_MOUSE_ENTER);
        }

        /// <summary>
        /// Stores the clicked button's Index, which UpdateServerList set to the server's position
        /// in ClientLogic.ServersIp.
        /// </summary>
        private void serverBtn_MouseClick(object sender, System.EventArgs e)
        {
            _selectedServerIndex = ((Button)sender).Index;
        }

        /// <summary>
        /// Any exception from AddNewServer becomes an error message. The new button appears once
        /// UpdateServerList sees the larger count.
        /// </summary>
        private void addServerBtn_MouseClick(object sender, System.EventArgs e)
        {
            try
            {
                _logic.AddNewServer(_address);
            }
            catch { FireErrorMessage("AddNewServer error!"); return; }
        }

        /// <summary>
        /// Any exception becomes an error message. If the removed entry was the last one, the
        /// selection moves back by one. With 3 servers and index 2 selected, the count drops to 2,
        /// matching the index, so the index becomes 1. Deleting the only server leaves the index at
        /// 0 with an empty list.
        /// </summary>
        private void deleteServerBtn_MouseClick(object sender, System.EventArgs e)
        {
            try
            {
                _logic.DeleteServer(_selectedServerIndex);
                if (_selectedServerIndex > 0 && _selectedServerIndex == _logic.ServersIp.Count)
                {
                    _selectedServerIndex--;
                }
            }
            catch { FireErrorMessage("DeleteServer error!"); return; }

        }

        /// <summary>
        /// Copies the selected address into TempServerIP before connecting. If the indexing or
        /// ConnectToServer throws, for example when the index is out of range, an error message is
        /// raised and the screen stays. The switch to the game choice screen happens only after
        /// both calls succeed.
        /// </summary>
        private void connectToServerBtn_MouseClick(object sender, System.EventArgs e)
        {
            try
            {
                _logic.TempServerIP = _logic.ServersIp[_selectedServerIndex];
                _logic.ConnectToServer(_logic.PlayerName);
            }
            catch { FireErrorMessage("Connect to server error!"); return; }
            FireScreenChange(GameScreenType.MENU_CHOICE_GAME);
        }

        private void aboutBtn_MouseClick(object sender, System.EventArgs e)
        {
            FireScreenChange(GameScreenType.ABOUT);
        }

        private void settingsBtn_MouseClick(object sender, System.EventArgs e)
        {
            FireScreenChange(GameScreenType.MENU_SETINGS);
        }

        private void guideBtn_MouseClick(object sender, System.EventArgs e)
        {
            FireScreenChange(GameScreenType.GUIDE);
        }

        private void exitBtn_MouseClick(object sender, System.EventArgs e)
        {
            ExitFromGame(this);
        }

        #endregion IGameScreen
    }
}
