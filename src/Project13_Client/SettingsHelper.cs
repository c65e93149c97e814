/*
 * Reads and writes a four-line settings file holding the resolution index, volume factor,
 * full-screen flag and nickname, in that order. LoadSettings applies these to ScreenHelper, a
 * SoundManager and NickName. When reading or parsing throws, it applies defaults and rewrites the
 * file, and SaveSettings writes the current state back in the same order.
 */
namespace Project13_Client
{
    using System;
    using System.IO;

    using GameSoundManager;

    using Project13_Client.GuiManager;

    class SettingsHelper
    {
        public static string SettingsFileName { get; set; }

        public static string NickName { get; set; } = "";

        public static void LoadSettings(string fileName, SoundManager soundManager)
        {
            try
            {
                int resolutionIndex;
                float volumeLevel;
                bool isFullScreen;
                string nickName;
                
                using (var reader = new StreamReader(fileName))
                {
                    // ReadLine returns null past the end, and Convert turns a null string into 0
                    // or false, so a short file yields those values rather than an exception.
                    resolutionIndex = Convert.ToInt32(reader.ReadLine());
                    // Parsed with the current culture, as WriteLine formats it in SaveSettings.
                    volumeLevel = Convert.ToSingle(reader.ReadLine());
                    isFullScreen = Convert.ToBoolean(reader.ReadLine());
                    nickName = reader.ReadLine();
                }

                if (ScreenHelper.Graphics != null)
                {
                    ScreenHelper.Graphics.IsFullScreen = isFullScreen;
                    ScreenHelper.ChangeResolution(resolutionIndex);
                }

                if (soundManager != null)
                {
                    soundManager.VolumeLevel = volumeLevel;    
                }

                // A missing fourth line leaves the current NickName unchanged.
                if (nickName != null)
                {
                    SettingsHelper.NickName = nickName;
                }
            }
            catch (Exception)
            {
                // Defaults, like the values above, are only applied to what exists.
                SettingsHelper.SetDefaultSettings(soundManager);
                // The rewritten file holds the defaults just applied, so the next load reads them.
                SettingsHelper.SaveSettings(fileName, soundManager);
            }
        }

        public static void SetDefaultSettings(SoundManager soundManager)
        {
            if (ScreenHelper.Graphics != null)
            {
                ScreenHelper.Graphics.IsFullScreen = false;
                ScreenHelper.ChangeResolution(1);
            }

            if (soundManager != null)
            {
                soundManager.VolumeLevel = 1;
            }
        }

        public static void SaveSettings(string fileName, SoundManager soundManager)
        {
            // Any exception, including one from a null soundManager or ScreenHelper.Graphics, is
            // swallowed, and the file may then hold only the lines written before it.
            try
            {
                using (var writer = new StreamWriter(fileName))
                {
                    writer.WriteLine(ScreenHelper.CurrentResolutionIndex);
                    writer.WriteLine(soundManager.VolumeLevel);
                    writer.WriteLine(ScreenHelper.Graphics.IsFullScreen);
                    writer.WriteLine(SettingsHelper.NickName);
                }
            }
            catch
            {
                return; 
            }
        }
    }
}
