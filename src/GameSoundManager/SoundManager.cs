/*
 * Wraps an XACT audio setup of one AudioEngine, one WaveBank and two SoundBanks, one bank for
 * themes and one for effects, each tied to an audio category. Each category's volume is the global
 * factor times that category's own level. Effects are looked up by SoundType through a name table
 * that ChangeSound fills. Themes must be registered with AddTheme before PlayTheme will start
 * them, and the pause, resume and stop calls act on the single cue held in _currentTheme.
 */
namespace GameSoundManager
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;

    public class SoundManager
    {
        private AudioEngine _engine;

        private WaveBank _waveBank;

        private SoundBank _themesSoundBank;

        private SoundBank _soundsSoundBank;

        private List<string> _themesNames;

        /// <summary>
        /// Cue name per SoundType, indexed by the enum's integer value; a null slot means PlaySound
        /// stays silent for that type.
        /// </summary>
        private List<string> _soundsNames;

        private AudioCategory _themesCategory;

        private AudioCategory _soundsCategory;
        
        /// <summary>
        /// Null until the first successful PlayTheme; the pause, resume and stop methods do nothing
        /// while it is null.
        /// </summary>
        private Cue _currentTheme;

        private float _globalVolumeLevelFactor;

        private float _themeVolumeLevel;

        private float _soundVolumeLevel;
        
        public float VolumeLevel
        {
            get
            {
                return _globalVolumeLevelFactor;
            }
            set
            {
                // Both categories are reset because each depends on this factor; for example 0.5
                // with a theme level of 0.8 sets the theme category to 0.4.
                _globalVolumeLevelFactor = MathHelper.Clamp(value, 0, 1);

                _themesCategory.SetVolume(_globalVolumeLevelFactor * _themeVolumeLevel);
                _soundsCategory.SetVolume(_globalVolumeLevelFactor * _soundVolumeLevel);
            }
        }

        public float ThemeVolumeLevel
        {
            get
            {
                return _themeVolumeLevel;
            }
            set
            {
                // Input such as 1.7 is clamped to 1 before the theme category is set to the global
                // factor times this level.
                _themeVolumeLevel = MathHelper.Clamp(value, 0, 1);

                _themesCategory.SetVolume(_globalVolumeLevelFactor * _themeVolumeLevel);
            }
        }

        public float SoundVolumeLevel
        {
            get
            {
                return _soundVolumeLevel;
            }
            set
            {
                _soundVolumeLevel = MathHelper.Clamp(value, 0, 1);

                _soundsCategory.SetVolume(_globalVolumeLevelFactor * _soundVolumeLevel);
            }
        }


        public SoundManager
        (
            string audioEnginePath,
            string waveBankName,
            string themesSoundBankName,
            string soundsSoundBankName,
            string themesCategoryName,
            string soundsCategoryName,
            float volumeLevel = 1,
            float themesLevel = 1,
            float soundLevel = 1
        )
        {
            // Each setter multiplies by another factor, so all three start at 1 rather than 0
            // before the setters below run.
            _globalVolumeLevelFactor = 1;
            _themeVolumeLevel = 1;
            _soundVolumeLevel = 1;
            
            _engine = new AudioEngine(audioEnginePath);
            
            _waveBank = new WaveBank(_engine, waveBankName);
            _themesSoundBank = new SoundBank(_engine, themesSoundBankName);
            _soundsSoundBank = new SoundBank(_engine, soundsSoundBankName);

            // These must exist before the volume setters run, since each setter calls SetVolume on
            // them.
            _themesCategory = _engine.GetCategory(themesCategoryName);
            _soundsCategory = _engine.GetCategory(soundsCategoryName);

            _themesNames = new List<string>(0);

            _soundsNames = new List<string>(0);
            // One null slot per SoundType name; an enum value outside 0 to count-1 makes
            // ChangeSound or PlaySound throw ArgumentOutOfRangeException.
            for (int i = 0; i < Enum.GetNames(typeof(SoundType)).Length; ++i)
            {
                _soundsNames.Add(null);
            }

            VolumeLevel = volumeLevel;
            ThemeVolumeLevel = themesLevel;
            SoundVolumeLevel = soundLevel;

            _currentTheme = null;
        }


        public void ChangeSound(SoundType soundToChange, string cueName)
        {
            int index = (int)soundToChange;

            _soundsNames[index] = cueName;
        }

        public void AddTheme(string themeName)
        {
            if (!_themesNames.Contains(themeName))
            {
                _themesNames.Add(themeName);
            }
        }

        public void Update()
        {
            // XACT cues only advance while the engine is updated, so this belongs in the per-frame
            // update.
            _engine.Update();
        }

        public void PlaySound(SoundType soundToPlay)
        {
            int soundIndex = (int)soundToPlay;

            if (_soundsNames[soundIndex] == null)
            {
                return;
            }
            
            // PlayCue keeps no reference, so effects cannot be paused or stopped through this
            // class.
            _soundsSoundBank.PlayCue(_soundsNames[soundIndex]);
        }

        public void PlayTheme(string themeName)
        {
            if (!_themesNames.Contains(themeName))
            {
                return;
            }

            // A request for the theme already held is ignored, whether that cue is playing, paused
            // or stopped.
            if (_currentTheme != null && _currentTheme.Name == themeName)
            {
                return;
            }

            // The previous cue is not stopped here; only the reference is replaced.
            _currentTheme = _themesSoundBank.GetCue(themeName);
            _currentTheme.Play();
        }

        public void PauseTheme()
        {
            if (_currentTheme == null)
            {
                return;
            }

            _currentTheme.Pause();
        }

        public void ResumeTheme()
        {
            if (_currentTheme == null)
            {
                return;
            }

            _currentTheme.Resume();
        }

        public void StopTheme()
        {
            if (_currentTheme == null)
            {
                return;
            }

            // Stops at once without the authored fade; _currentTheme still holds the stopped cue
            // afterwards.
            _currentTheme.Stop(AudioStopOptions.Immediate);
        }
    }
}
