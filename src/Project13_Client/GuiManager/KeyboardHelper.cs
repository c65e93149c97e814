/*
 * Holds one shared pair of keyboard snapshots, the previous one and the current one, so a key's
 * change between two Update calls can be seen.
 */
using Microsoft.Xna.Framework.Input;

namespace Project13_Client.GuiManager
{
    class KeyboardHelper
    {
        private static KeyboardHelper _instance;
        public KeyboardState PrevKeyboardState { get; private set; }
        public KeyboardState TrueKeyboardState { get; private set; }

        public static KeyboardHelper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new KeyboardHelper();
            }

            return _instance;
        }

        private KeyboardHelper()
        {
            // Both start empty, so after the first Update any held key differs from its previous
            // state.
            PrevKeyboardState = new KeyboardState();
            TrueKeyboardState = new KeyboardState();
        }

        public void Update()
        {
            // The current snapshot must move to previous before it is overwritten; otherwise both
            // would hold the same state.
            PrevKeyboardState = TrueKeyboardState;
            TrueKeyboardState = Keyboard.GetState();
        }
    }
}
