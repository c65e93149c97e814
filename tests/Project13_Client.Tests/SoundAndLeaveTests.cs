/*
 * Tests that drive the one shared game window from Player and check the sound manager, the
 * reactions to focus and to Alt+Enter, and leaving the game. The first two tests call the shared
 * SoundManager and GUI.Update directly through reflection, so they depend on what earlier tests
 * left in that shared state. The theory instead launches the built game in a separate process and
 * window, steers it with xdotool, and checks that the process exits with code 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using GameSoundManager;
using Project13_Client.GuiManager;
using Xunit;

namespace Project13_Client.Tests
{
    public class SoundAndLeaveTests
    {
        /// <summary>
        /// Player.GetInstance returns one object for the whole run, so every test here shares the
        /// same GUI, current screen and theme cue.
        /// </summary>
        readonly Player _player = Player.GetInstance();

        [Fact]
        public void SoundManagerPlaysTheShippedThemesAndEffectsAndKeepsTheVolumeBetweenZeroAndOne()
        {
            SoundManager sound = _player.Sound;
            // Stopping first means the cue read back from _currentTheme is the one this test
            // started, whatever theme an earlier test left playing.
            sound.StopTheme();
            sound.PlayTheme("GameTheme");
            sound.Update();
            Cue theme = Player.Get<Cue>(sound, "_currentTheme");
            Assert.Equal("GameTheme", theme.Name);
            Assert.True(theme.IsPlaying);

            // Each SoundType value is played once, and this part passes as long as no call throws.
            foreach (SoundType effect in Enum.GetValues(typeof(SoundType)))
            {
                sound.PlaySound(effect);
            }

            // The setter clamps the volume: 1.7 reads back as 1 and -0.3 reads back as 0. Full
            // volume is set again at the end for the tests that share this manager.
            sound.VolumeLevel = 1.7f;
            Assert.Equal(1f, sound.VolumeLevel);
            sound.VolumeLevel = -0.3f;
            Assert.Equal(0f, sound.VolumeLevel);
            sound.VolumeLevel = 1f;
        }

        [Fact]
        public void LosingFocusPausesTheThemeRegainingItResumesItAndAltEnterTogglesFullScreenOncePerPress()
        {
            _player.Show(GameScreenType.MENU_MAIN);
            Cue theme = Player.Get<Cue>(_player.Sound, "_currentTheme");
            // Game.IsActive reads the platform's flag, which the window's focus events set.
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_player.Gui);
            PropertyInfo isActive = platform.GetType().GetProperty("IsActive");
            MethodInfo update = typeof(GUI).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
            GameTime gameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

            // With the platform marked inactive, one Update must pause the theme and show the
            // mouse, and marking it active again must reverse both.
            isActive.SetValue(platform, false);
            update.Invoke(_player.Gui, new object[] { gameTime });
            Assert.True(theme.IsPaused);
            Assert.True(_player.Gui.IsMouseVisible);

            isActive.SetValue(platform, true);
            update.Invoke(_player.Gui, new object[] { gameTime });
            Assert.False(theme.IsPaused);
            Assert.False(_player.Gui.IsMouseVisible);

            // Keyboard.GetState reads the list of held keys that the window's key events fill.
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            bool fullScreen = ScreenHelper.Graphics.IsFullScreen;
            // The first round expects the mode to flip and the second expects it to flip back.
            // Because the keys stay held across two Updates, a single flip per round shows that
            // the toggle fires once per press, not once per frame.
            foreach (bool expected in new[] { !fullScreen, fullScreen })
            {
                keys.AddRange(new[] { Keys.LeftAlt, Keys.Enter });
                for (int frame = 0; frame < 2; frame++)
                {
                    update.Invoke(_player.Gui, new object[] { gameTime });
                }
                keys.Clear();
                update.Invoke(_player.Gui, new object[] { gameTime });
                Assert.Equal(expected, ScreenHelper.Graphics.IsFullScreen);
            }
        }

        /// <summary>
        /// Starts the game as a player does, in its own process and window, and leaves it with the
        /// keys or the Exit button through xdotool.
        /// </summary>
        [Theory]
        [InlineData("Escape")]
        [InlineData("ctrl+q")]
        [InlineData("Exit")]
        public void TheGameClosesOnEscapeCtrlQAndItsExitButton(string leave)
        {
            // The game runs in an empty temporary folder, so any files it uses relative to its
            // working directory start fresh.
            string folder = Directory.CreateTempSubdirectory().FullName;
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GUI).Assembly.Location + "\"");
            start.WorkingDirectory = folder;
            using (Process game = Process.Start(start))
            {
                // With --sync, xdotool waits until the process has a visible window, and the first
                // window id it prints is used.
                string window = Xdotool("search --sync --onlyvisible --pid " + game.Id).Trim().Split('\n')[0];
                Xdotool("windowfocus " + window + " mousemove --window " + window + " 500 300");
                if (leave == "Exit")
                {
                    // The button shows once the logo has been up for 3 seconds.
                    for (int i = 0; i < 15 && !game.WaitForExit(1000); i++)
                    {
                        // Up to 15 attempts, one per second, click the spot where the Exit button
                        // sits, and the loop stops as soon as the process exits.
                        Xdotool("mousemove --window " + window + " 894 728 mousedown 1 sleep 0.2 mouseup 1");
                    }
                }
                else
                {
                    Xdotool("keydown " + leave + " sleep 0.2 keyup " + leave);
                }

                Assert.True(game.WaitForExit(15000));
                Assert.Equal(0, game.ExitCode);
            }
        }

        /// <summary>
        /// Standard output is read to the end before waiting, so a full pipe cannot stall xdotool,
        /// and the output (such as window ids) is returned.
        /// </summary>
        static string Xdotool(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments);
            start.RedirectStandardOutput = true;
            using (Process xdotool = Process.Start(start))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output;
            }
        }
    }
}
