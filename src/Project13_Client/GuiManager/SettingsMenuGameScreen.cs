/*
 * Lets the player change resolution, sound volume, full-screen mode and nickname, and return to
 * the main menu. Initialize creates seven buttons through CreateButton at the origin, wires each
 * click to a handler and copies the saved nickname. PlaceButtons then lays the buttons out around
 * the screen centre, and the same layout runs again whenever ScreenHelper reports a resolution
 * change. Each setting handler applies its change and at once writes the settings through
 * SettingsHelper.SaveSettings. The nickname is edited by Update from keyboard state and is
 * committed only when Save is clicked. Draw shows the current resolution string, the rounded
 * volume and the nickname box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GameSoundManager;
namespace Project13_Client.GuiManager
{
    internal class SettingsMenuGameScreen : IGameScreen
    {
        SoundManager _soundManager;

        Button _resolutionPlusBtn;
        Button _resolutionMinusBtn;
        Button _soundPlusBtn;
        Button _soundMinusBtn;
        Button _fullScreenSetBtn;
        Button _backToMainMenuBtn;
        Button _saveNickNameBtn;

        /// <summary>
        /// Nickname being typed. It starts as SettingsHelper.NickName and can differ from it until
        /// the Save handler copies it back.
        /// </summary>
        string _nickName;

        Texture2D _textbox;
        /// <summary>
        /// Shared KeyboardHelper instance whose current and previous states let UpdateKeyboardInput
        /// react to key presses rather than held keys.
        /// </summary>
        KeyboardHelper _keyboard;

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
        #endregion

        public void Initialize(SoundManager soundManager)
        {
            _keyboard = KeyboardHelper.GetInstance();

            _soundManager = soundManager;



            // Keeps the layout in step with any resolution change, because PlaceButtons reads the
            // screen size at the moment it is called.
            ScreenHelper.OnResolutionChanged += new EventHandler(ScreenHelper_OnResolutionChanged);

            _resolutionPlusBtn = CreateButton(0, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(50, 50), "R+", new Point(15, 13), FontsContainer.MainMenu, Color.Black);
            _resolutionPlusBtn.MouseClick += new EventHandler(resolutionPlusBtn_MouseClick);

            _resolutionMinusBtn = CreateButton(1, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(50, 50), "R-", new Point(15, 13), FontsContainer.MainMenu, Color.Black);
            _resolutionMinusBtn.MouseClick += new EventHandler(resolutionMinusBtn_MouseClick);

            _soundPlusBtn = CreateButton(2, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(50, 50), "V+", new Point(15, 13), FontsContainer.MainMenu, Color.Black);
            _soundPlusBtn.MouseClick += new EventHandler(soundPlusBtn_MouseClick);

            _soundMinusBtn = CreateButton(3, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(50, 50), "V-", new Point(15, 13), FontsContainer.MainMenu, Color.Black);
            _soundMinusBtn.MouseClick += new EventHandler(soundMinusBtn_MouseClick);

            _fullScreenSetBtn = CreateButton(4, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(250, 50), "FullScreen on/off", new Point(15, 13), FontsContainer.MainMenu, Color.Black);
            _fullScreenSetBtn.MouseClick += new EventHandler(fullScreenSetBtn_MouseClick);

            _backToMainMenuBtn = CreateButton(5, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(90, 90), "Back", new Point(20, 30), FontsContainer.MainMenu, Color.Black);
            _backToMainMenuBtn.MouseClick += new EventHandler(backToMainMenuBtn_MouseClick);

            _saveNickNameBtn = CreateButton(6, TextureContainer.MainMenuButtonNormal,
                TextureContainer.MainMenuButtonHover, TextureContainer.MainMenuButtonPressed,
                new Vector2(90, 40), "Save", new Point(20, 5), FontsContainer.MainMenu, Color.Black);
            _saveNickNameBtn.MouseClick += new EventHandler(saveNickNameBtn_MouseClick);
            _nickName = SettingsHelper.NickName;
            // Buttons are created at (0, 0) and get their real positions only here.
            PlaceButtons();
        }

        /// <summary>
        /// Positions are offsets from the screen centre. For 800x600: R+ at (300, 240), R- at (500,
        /// 240), V+ at (300, 300), V- at (500, 300), full-screen at (300, 360) and Save at (460,
        /// 190). Back stays at (30, 30) whatever the size. Draw uses matching centre offsets for
        /// the labels and the text box, so the two must change together.
        /// </summary>
        void PlaceButtons()
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            _resolutionPlusBtn.Position = new Point(screenWidth / 2 - 100, screenHeight / 2 - 60);
            _resolutionMinusBtn.Position = new Point(screenWidth / 2 + 100, screenHeight / 2 - 60);

            _soundPlusBtn.Position = new Point(screenWidth / 2 - 100, screenHeight / 2);
            _soundMinusBtn.Position = new Point(screenWidth / 2 + 100, screenHeight / 2);

            _fullScreenSetBtn.Position = new Point(screenWidth / 2 - 100, screenHeight / 2 + 60);

            _saveNickNameBtn.Position = new Point(screenWidth / 2 + 60, screenHeight / 2 - 110);
            _backToMainMenuBtn.Position = new Point(30, 30);
        }

        void ScreenHelper_OnResolutionChanged(object sender, EventArgs e)
        {
            PlaceButtons();
        }

        public void LoadContent(ContentManager content)
        {
            // Draw uses this texture, so LoadContent has to run before the first Draw.
            _textbox = content.Load<Texture2D>("Textures\\buttons\\NickNameTextBox");
        }

        #region Create button
        /// <summary>
        /// Common factory: the size vector is truncated to int, the position starts at (0, 0) for
        /// PlaceButtons to set, and every button gets the hover sound. The caller attaches the
        /// click handler.
        /// </summary>
        Button CreateButton(int id, Texture2D textureNormal, Texture2D textureHover, Texture2D texturePressed, Vector2 size,
                                                  string text, Point textCoords, SpriteFont font, Color textColor)
        {
            Button button = new Button(id, new Point(0, 0), (int)size.X, (int)size.Y,
                                        textureNormal, textureHover, texturePressed, text, textCoords, font);
            button.FontColor = textColor;
            button.MouseEnter += new EventHandler(btn_MouseEnter);

            return button;
        }
        #endregion

        public void Activate()
        {
        }

        public void Update(GameTime gameTime)
        {
            // Keyboard input is read before the buttons update on every frame, with no focus
            // check, so any key typed on this screen goes into the nickname.
            UpdateKeyboardInput(ref _nickName);
            _resolutionPlusBtn.Update();
            _resolutionMinusBtn.Update();
            _soundPlusBtn.Update();
            _soundMinusBtn.Update();
            _fullScreenSetBtn.Update();
            _backToMainMenuBtn.Update();
            _saveNickNameBtn.Update();
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            batch.Draw(TextureContainer.MainMenuBackground, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            _resolutionPlusBtn.Draw(batch);
            _resolutionMinusBtn.Draw(batch);
            _soundPlusBtn.Draw(batch);
            _soundMinusBtn.Draw(batch);
            _fullScreenSetBtn.Draw(batch);

            _backToMainMenuBtn.Draw(batch);
            _saveNickNameBtn.Draw(batch);

            // The resolution label is looked up by CurrentResolutionIndex. At 800x600 it is drawn
            // at (375, 255), between the R+ and R- buttons.
            batch.DrawString(FontsContainer.MainMenu, ScreenHelper.ResolutionList[ScreenHelper.CurrentResolutionIndex], 
                             new Vector2(screenWidth / 2 - 25, screenHeight / 2 - 45), Color.Black);
            // Volume is rounded to one decimal place for display, so a value like 0.70000005 after
            // repeated 0.1 steps shows as 0.7.
            batch.DrawString(FontsContainer.MainMenu, Math.Round(_soundManager.VolumeLevel, 1).ToString(),
                             new Vector2(screenWidth / 2 + 5, screenHeight / 2 + 15), Color.Black);
            batch.Draw(_textbox, new Rectangle(screenWidth / 2 - 100, screenHeight / 2 - 105, 150, 30), Color.White);
            batch.DrawString(FontsContainer.Arial_10_Regular, _nickName, new Vector2(screenWidth / 2 - 85, screenHeight / 2 - 100), Color.Black);
        }

        void btn_MouseEnter(object sender, EventArgs e)
        {
            _soundManager.PlaySound(SoundType.BUTTON_MOUSE_ENTER);
        }

        void resolutionPlusBtn_MouseClick(object sender, EventArgs e)
        {
            // Stops at the last entry of ResolutionList, so ChangeResolution only gets indexes
            // inside the list, and nothing is saved when nothing changed.
            if (ScreenHelper.CurrentResolutionIndex >= ScreenHelper.ResolutionList.Count - 1)
            {
                return;
            }

            ScreenHelper.ChangeResolution(ScreenHelper.CurrentResolutionIndex + 1);
            SettingsHelper.SaveSettings(SettingsHelper.SettingsFileName, _soundManager);
        }

        void resolutionMinusBtn_MouseClick(object sender, EventArgs e)
        {
            // Mirrors the plus handler, with index 0 as the lower bound.
            if (ScreenHelper.CurrentResolutionIndex <= 0)
            {
                return;
            }

            ScreenHelper.ChangeResolution(ScreenHelper.CurrentResolutionIndex - 1);
            SettingsHelper.SaveSettings(SettingsHelper.SettingsFileName, _soundManager);
        }

        void soundPlusBtn_MouseClick(object sender, EventArgs e)
        {
            _soundManager.VolumeLevel += 0.1f;
            SettingsHelper.SaveSettings(SettingsHelper.SettingsFileName, _soundManager);
        }

        void soundMinusBtn_MouseClick(object sender, EventArgs e)
        {
            _soundManager.VolumeLevel -= 0.1f;
            SettingsHelper.SaveSettings(SettingsHelper.SettingsFileName, _soundManager);
        }

        void fullScreenSetBtn_MouseClick(object sender, EventArgs e)
        {
            // The toggle only takes effect once ApplyChanges pushes it to the graphics device. The
            // new state is then saved with the other settings.
            ScreenHelper.Graphics.IsFullScreen = !ScreenHelper.Graphics.IsFullScreen;
            ScreenHelper.Graphics.ApplyChanges();
            SettingsHelper.SaveSettings(SettingsHelper.SettingsFileName, _soundManager);
        }

        void backToMainMenuBtn_MouseClick(object sender, EventArgs e)
        {
            FireScreenChange(GameScreenType.MENU_MAIN);
        }

        void saveNickNameBtn_MouseClick(object sender, EventArgs e)
        {
            // Commit order: the settings copy first, then the settings file, then the live
            // ClientLogic player name, so the name the client uses matches what was saved.
            SettingsHelper.NickName = _nickName;
            SettingsHelper.SaveSettings(SettingsHelper.SettingsFileName, _soundManager);
            ClientLogic.GetInstance().PlayerName = _nickName;
        }

        #region Helper functions

        /// <summary>
        /// Edge-triggered text entry: a key counts only if it was up in the previous state, so
        /// holding a key adds one character. Backspace removes the last character and does nothing
        /// on an empty string, Space appends a blank, and Enter is ignored. Any other key appends
        /// its Keys enum name, so A gives "A" and the 1 key gives "D1".
        /// </summary>
        private void UpdateKeyboardInput(ref string str)
        {
            var keys = _keyboard.TrueKeyboardState.GetPressedKeys();
            //Loop for all pressed keys
            foreach (Keys k in keys)
            {
                if (_keyboard.PrevKeyboardState.IsKeyUp(k))
                {
                    if (k == Keys.Back)
                    {
                        if (str != "")
                            str = str.Remove(str.Length - 1, 1);
                    }
                    else if (k == Keys.Space)
                    {
                        str = str.Insert(str.Length, " ");
                    }
                    else if (k != Keys.Enter)
                    {
                        str = str + k.ToString();
                    }
                }
            }
        }
        #endregion
    }
}
