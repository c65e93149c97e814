/*
 * Keeps the game's GraphicsDeviceManager in a static property and offers a fixed list of
 * resolution labels. ChangeResolution maps a list index to a back-buffer size, applies it and then
 * raises OnResolutionChanged. ScreenWidth and ScreenHeight read and write the preferred
 * back-buffer size, so writes take effect only when ApplyChanges runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Project13_Client.GuiManager
{
    class ScreenHelper
    {
        #region Events
        /// <summary>
        /// Raised with a null sender and null arguments after each applied resolution change.
        /// </summary>
        public static event EventHandler OnResolutionChanged;
        #endregion

        #region Properties
        public static GraphicsDeviceManager Graphics { get; set; }

        public static int ScreenHeight
        {
            get { return Graphics.PreferredBackBufferHeight; }
            set { Graphics.PreferredBackBufferHeight = value; }
        }
        public static int ScreenWidth
        {
            get { return Graphics.PreferredBackBufferWidth; }
            set { Graphics.PreferredBackBufferWidth = value; }
        }
        /// <summary>
        /// Index into ResolutionList of the last applied resolution; it stays 0 until
        /// ChangeResolution first succeeds.
        /// </summary>
        public static int CurrentResolutionIndex { get; private set; }

        /// <summary>
        /// Display labels only; the switch in ChangeResolution must list the same sizes in the same
        /// order.
        /// </summary>
        public static List<string> ResolutionList = new List<string>(
            new string[]
            {
                "800x600",
                "1024x768",
                "1280x720",
                "1280x1024",
                "1366x768",
                "1920x1080",
            }
        );
        #endregion

        #region Other Methods
        /// <summary>
        /// An out-of-range index returns without changing the size or raising the event. For
        /// example, index 4 sets 1366x768 and records 4.
        /// </summary>
        public static void ChangeResolution(int index)
        {
            if (index < 0 || index >= ScreenHelper.ResolutionList.Count)
                return;

            switch (index)
            {
                case 0:
                    {
                        ScreenHelper.ScreenWidth = 800;
                        ScreenHelper.ScreenHeight = 600;
                        break;
                    }
                case 1:
                    {
                        ScreenHelper.ScreenWidth = 1024;
                        ScreenHelper.ScreenHeight = 768;
                        break;
                    }
                case 2:
                    {
                        ScreenHelper.ScreenWidth = 1280;
                        ScreenHelper.ScreenHeight = 720;
                        break;
                    }
                case 3:
                    {
                        ScreenHelper.ScreenWidth = 1280;
                        ScreenHelper.ScreenHeight = 1024;
                        break;
                    }
                case 4:
                    {
                        ScreenHelper.ScreenWidth = 1366;
                        ScreenHelper.ScreenHeight = 768;
                        break;
                    }
                case 5:
                    {
                        ScreenHelper.ScreenWidth = 1920;
                        ScreenHelper.ScreenHeight = 1080;
                        break;
                    }
                default:
                    {
                        ScreenHelper.ScreenWidth = 1024;
                        ScreenHelper.ScreenHeight = 768;
                        index = 1;
                        break;
                    }
            }



            // The index is stored and the changes applied before the event fires, so handlers read
            // the new size and index.
            ScreenHelper.CurrentResolutionIndex = index;
            ScreenHelper.Graphics.ApplyChanges();
            FireResolutionChanged();
        }

        #endregion

        private static void FireResolutionChanged()
        {
            if (OnResolutionChanged != null)
                OnResolutionChanged(null, null);
        }
    }
}
