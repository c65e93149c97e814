using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Project13_Client.GuiManager;

namespace Project13_Client.Tests
{
    /// <summary>
    /// Plays the real game window in this process the way a player does: the mouse and keyboard
    /// states of a click or a key press go to the shared CursorHelper and KeyboardHelper, then a
    /// frame runs the steps of GUI.Update (pop-up, current screen, sound) and draws. Needs a
    /// display (Xvfb) and ALSOFT_DRIVERS=null where there is no sound device.
    /// </summary>
    sealed class Player
    {
        static Player _instance;

        public GUI Gui { get; private set; }

        /// <summary>
        /// One game window for the whole test run, as MonoGame has one per process.
        /// </summary>
        public static Player GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Player();
            }
            return _instance;
        }

        private Player()
        {
            Gui = new GUI();
            Gui.RunOneFrame();
        }

        public IGameScreen Screen
        {
            get { return Get<IGameScreen>(Gui, "_currentGameScreen"); }
        }

        public bool ErrorShown
        {
            get { return Get<bool>(Gui, "errorWindowEnable"); }
        }

        public GameSoundManager.SoundManager Sound
        {
            get { return Get<GameSoundManager.SoundManager>(Gui, "_soundManager"); }
        }

        /// <summary>
        /// Makes that screen the current one and activates it, as GUI does on a screen change.
        /// </summary>
        public void Show(GameScreenType type)
        {
            IGameScreen screen = Get<Dictionary<GameScreenType, IGameScreen>>(Gui, "_screens")[type];
            Gui.GetType().GetField("_currentGameScreen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Gui, screen);
            screen.Activate();
        }

        /// <summary>
        /// One frame as GUI.Update runs it: the devices are read (the previous states move back,
        /// and a new mouse or keyboard state replaces the current one where given), then the
        /// pop-up, the current screen and the sound are updated; GUI.Draw follows.
        /// </summary>
        public void Frame(int elapsedMs = 16, MouseState? mouse = null, KeyboardState? keyboard = null)
        {
            CursorHelper cursor = CursorHelper.GetInstance();
            Set(cursor, "PrevMouseState", cursor.TrueMouseState);
            Set(cursor, "TrueMouseState", mouse ?? cursor.TrueMouseState);
            KeyboardHelper keys = KeyboardHelper.GetInstance();
            Set(keys, "PrevKeyboardState", keys.TrueKeyboardState);
            Set(keys, "TrueKeyboardState", keyboard ?? keys.TrueKeyboardState);

            GameTime gameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(elapsedMs));
            Call(Gui, "DetectErrorWindowClose");
            Screen.Update(gameTime);
            Sound.Update();
            Call(Gui, "Draw", gameTime);
        }

        /// <summary>
        /// Presses and releases the left (or right) button at a point, one frame each.
        /// </summary>
        public void ClickAt(int x, int y, bool right = false)
        {
            foreach (ButtonState state in new[] { ButtonState.Pressed, ButtonState.Released })
            {
                ButtonState left = right ? ButtonState.Released : state;
                ButtonState rightButton = right ? state : ButtonState.Released;
                Frame(16, new MouseState(x, y, 0, left, ButtonState.Released, rightButton,
                    ButtonState.Released, ButtonState.Released));
            }
        }

        /// <summary>
        /// Clicks the middle of the button that the screen keeps in the named field.
        /// </summary>
        public void Click(string buttonField)
        {
            Button button = Get<Button>(Screen, buttonField);
            ClickAt(button.Position.X + button.Width / 2, button.Position.Y + button.Height / 2);
        }

        /// <summary>
        /// Presses and releases each key, one frame each.
        /// </summary>
        public void Type(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Frame(16, null, new KeyboardState(key));
                Frame(16, null, new KeyboardState());
            }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property).SetValue(target, value);
        }

        static void Call(object target, string method, params object[] arguments)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
        }
    }
}
