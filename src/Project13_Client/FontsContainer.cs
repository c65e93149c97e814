/*
 * Keeps the client's shared sprite fonts in static fields so any screen can read them without
 * holding a loader. Content must be assigned before LoadFonts is called, because LoadFonts uses it
 * to load all three fonts.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Project13_Client
{
    public static class FontsContainer
    {
        static ContentManager content;
        static SpriteFont arial_10_Regular;
        static SpriteFont mainMenu;
        static SpriteFont gameMenu;

        public static ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }

        public static SpriteFont Arial_10_Regular
        {
            get { return arial_10_Regular; }
            set { arial_10_Regular = value; }
        }

        public static SpriteFont MainMenu
        {
            get { return mainMenu; }
            set { mainMenu = value; }
        }

        public static SpriteFont GameMenu
        {
            get { return gameMenu; }
            set { gameMenu = value; }
        }

        /// <summary>
        /// Any font read before this runs is null. The setters can still replace a font afterwards.
        /// </summary>
        public static void LoadFonts()
        {
            arial_10_Regular = content.Load<SpriteFont>(@"Fonts\Arial_10");
            mainMenu = content.Load<SpriteFont>(@"Fonts\Segoe_14");
            gameMenu = content.Load<SpriteFont>(@"Fonts\Segoe_11");
        }
    }
}
