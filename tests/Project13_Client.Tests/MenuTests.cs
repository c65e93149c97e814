/*
 * Walks the menu screens in the game window: the start logo's timing and menu theme, the server
 * list on the main menu, settings written to and read back from SettingsHelper's file, the guide's
 * pages and the about screen. Each test opens its screen with Player.Show, clicks buttons by field
 * name or by point, types keys and reads private fields through Player.Get. The server list and
 * settings live in shared state.
 */
using System.IO;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using Project13_Client.GuiManager;
using Xunit;

namespace Project13_Client.Tests
{
    public class MenuTests
    {
        readonly Player _player = Player.GetInstance();

        [Fact]
        public void StartShowsTheLogoForThreeSecondsThenTheMainMenuWithItsTheme()
        {
            _player.Show(GameScreenType.START_SCREEN);

            int elapsedMs = 0;
            // Frames of 100 ms run until the screen changes, capped at 5000 ms so a stuck logo
            // fails the assert instead of looping. The logo is still up after 30 frames (3000 ms),
            // and the switch on the 31st gives 3100, inside 3001 to 3100.
            while (_player.Screen is StartGameScreen && elapsedMs < 5000)
            {
                _player.Frame(100);
                elapsedMs += 100;
            }

            Assert.IsType<MainMenuGameScreen>(_player.Screen);
            Assert.InRange(elapsedMs, 3001, 3100);
            // The sound object's _currentTheme must be the menu cue and must be playing.
            Cue theme = Player.Get<Cue>(_player.Sound, "_currentTheme");
            Assert.Equal("MenuTheme", theme.Name);
            Assert.True(theme.IsPlaying);
        }

        [Fact]
        public void MainMenuAddsSelectsAndDeletesServersAndShowsItsErrors()
        {
            ClientLogic logic = ClientLogic.GetInstance();
            logic.ServersIp.Clear();
            _player.Show(GameScreenType.MENU_MAIN);

            // With the list empty, connect has no server selected and shows the error; a click
            // anywhere, here at 1, 1, closes it.
            _player.Click("_connectToServerBtn");
            Assert.True(_player.ErrorShown);
            _player.ClickAt(1, 1);
            Assert.False(_player.ErrorShown);

            _player.Type(Enumerable.Repeat(Keys.Back, 12).ToArray());
            // NumPad0 and Decimal count like D0 and OemPeriod, A is not taken, and Back removes
            // the 5, leaving 127.0.0.1.
            _player.Type(Keys.D1, Keys.D2, Keys.D7, Keys.OemPeriod, Keys.NumPad0, Keys.Decimal, Keys.D0,
                Keys.OemPeriod, Keys.D1, Keys.A, Keys.D5, Keys.Back);
            Assert.Equal("127.0.0.1", Player.Get<string>(_player.Screen, "_address"));
            _player.Click("_addServerBtn");
            _player.Type(Keys.Back, Keys.D2);
            _player.Click("_addServerBtn");
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, logic.ServersIp);

            // A trailing space makes the address invalid, so adding it shows the error and the
            // list keeps two entries.
            _player.Type(Keys.Space);
            _player.Click("_addServerBtn");
            Assert.True(_player.ErrorShown);
            _player.ClickAt(1, 1);
            Assert.Equal(2, logic.ServersIp.Count);

            // Clicking inside the second server button selects it, so delete removes 127.0.0.2.
            Button second = Player.Get<System.Collections.Generic.List<Button>>(_player.Screen, "_serverBtnList")[1];
            _player.ClickAt(second.Position.X + 10, second.Position.Y + 10);
            _player.Click("_deleteServerBtn");
            Assert.Equal(new[] { "127.0.0.1" }, logic.ServersIp);
        }

        [Fact]
        public void SettingsWritesEachChangeAndTheNextStartReadsItBack()
        {
            _player.Show(GameScreenType.MENU_SETINGS);
            // Each click rewrites the file: the first line holds the resolution index, the second
            // the volume, the third full screen and the fourth the nickname.
            string file = SettingsHelper.SettingsFileName;

            // Two minus clicks end at index 0 with a width of 800; one plus then gives 1.
            _player.Click("_resolutionMinusBtn");
            _player.Click("_resolutionMinusBtn");
            Assert.Equal("0", File.ReadAllLines(file)[0]);
            Assert.Equal(800, ScreenHelper.ScreenWidth);
            _player.Click("_resolutionPlusBtn");
            Assert.Equal("1", File.ReadAllLines(file)[0]);

            // Plus gives 1 and minus gives 0.9, a step of 0.1; the 0.9 checks allow 3 decimal
            // places for float rounding.
            _player.Click("_soundPlusBtn");
            Assert.Equal(1f, float.Parse(File.ReadAllLines(file)[1]));
            _player.Click("_soundMinusBtn");
            Assert.Equal(0.9f, float.Parse(File.ReadAllLines(file)[1]), 3);

            _player.Click("_fullScreenSetBtn");
            Assert.Equal("True", File.ReadAllLines(file)[2]);
            _player.Click("_fullScreenSetBtn");
            Assert.Equal("False", File.ReadAllLines(file)[2]);

            // Back removes the first K and the second K puts it back; the client's PlayerName
            // takes the saved name as well.
            _player.Type(Keys.N, Keys.I, Keys.C, Keys.K, Keys.Back, Keys.K);
            _player.Click("_saveNickNameBtn");
            Assert.EndsWith("NICK", File.ReadAllLines(file)[3]);
            Assert.Equal(SettingsHelper.NickName, ClientLogic.GetInstance().PlayerName);

            // The values are moved away from what the file holds, so LoadSettings has to restore
            // index 1, volume 0.9 and the name.
            ScreenHelper.ChangeResolution(4);
            _player.Sound.VolumeLevel = 0.2f;
            SettingsHelper.NickName = "";
            SettingsHelper.LoadSettings(file, _player.Sound);
            Assert.Equal(1, ScreenHelper.CurrentResolutionIndex);
            Assert.Equal(0.9f, _player.Sound.VolumeLevel, 3);
            Assert.EndsWith("NICK", SettingsHelper.NickName);

            // Read before the graphics device and the sound exist, a missing file falls back to
            // the defaults without a crash.
            GraphicsDeviceManager graphics = ScreenHelper.Graphics;
            // Graphics is nulled and no sound object is passed, and the path points into a new
            // empty temp folder, so the load must fall back without throwing. The finally block
            // restores the device for the later tests.
            ScreenHelper.Graphics = null;
            try
            {
                SettingsHelper.LoadSettings(Path.Combine(Directory.CreateTempSubdirectory().FullName, file), null);
            }
            finally
            {
                ScreenHelper.Graphics = graphics;
            }
            Assert.EndsWith("NICK", SettingsHelper.NickName);
        }

        [Fact]
        public void GuideTurnsItsThreePagesAndGoesBack()
        {
            _player.Show(GameScreenType.GUIDE);
            // Four right clicks over three pages stop at 3, and four left clicks stop at 1, so the
            // page index stays within 1 to 3.
            for (int i = 0; i < 4; i++)
            {
                _player.Click("_right");
            }
            Assert.Equal(3, Player.Get<int>(_player.Screen, "_tempScreen"));
            for (int i = 0; i < 4; i++)
            {
                _player.Click("_left");
            }
            Assert.Equal(1, Player.Get<int>(_player.Screen, "_tempScreen"));
            _player.Click("_right");
            Assert.Equal(2, Player.Get<int>(_player.Screen, "_tempScreen"));

            _player.Click("_backBtn");
            Assert.IsType<MainMenuGameScreen>(_player.Screen);
        }

        [Fact]
        public void AboutGoesBackToTheMainMenu()
        {
            _player.Show(GameScreenType.MENU_MAIN);
            _player.Click("_aboutBtn");
            Assert.IsType<AboutGameScreen>(_player.Screen);
            _player.Click("_backBtn");
            Assert.IsType<MainMenuGameScreen>(_player.Screen);
        }
    }
}
