/*
 * Holds the client's textures in static properties filled through one shared ContentManager, which
 * must be assigned to Content before any Load method runs. Each Load method fills one group: guide
 * pages, backgrounds, buttons, the error window, or one colour. The colour methods each build a
 * PlayerColor from a folder of tile, click and unit textures and append it to PlayersColorList, so
 * the list's order is the order of those calls. Asset names are resolved under the manager's root
 * directory, and a missing asset makes Load throw, leaving the properties set so far in place.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Project13_Client
{
    public static class TextureContainer
    {
        /// <summary>
        /// Backing store for Content; every Load method reads it through the property, so it must
        /// be non-null first.
        /// </summary>
        private static ContentManager content;
        /// <summary>
        /// Filled by the colour methods in call order; LoadNormal may replace it with a new list.
        /// </summary>
        private static List<PlayerColor> playersColorList = new List<PlayerColor>();
        private static Texture2D errorWindow;
 
        /// <summary>
        /// Plain static slots that stay null until the matching Load method runs.
        /// </summary>
        public static Texture2D MainMenuBackground { get; set; }
        public static Texture2D GameMainBackground { get; set; }
        public static Texture2D GameSecondBackground1 { get; set; }
        public static Texture2D GameSecondBackground2 { get; set; }
        public static Texture2D BlackBackground { get; set; }
        public static Texture2D WinnerTexture { get; set; }
        
        public static Texture2D StartScreenLogo { get; set; }
        /// <summary>
        /// Hover and pressed states come from assets suffixed Click and Push, as LoadButtons shows.
        /// </summary>
        public static Texture2D MainMenuButtonNormal { get; set; }
        public static Texture2D MainMenuButtonHover { get; set; }
        public static Texture2D MainMenuButtonPressed { get; set; }

        public static Texture2D ErrorWindow { get; set; }

        /// <summary>
        /// Two states only, normal and click, unlike the three-state buttons around it.
        /// </summary>
        public static Texture2D GamesListButtonNormal { get; set; }
        public static Texture2D GamesListButtonClick { get; set; }

        /// <summary>
        /// Normal, pressed and hover textures for the same nine actions come in parallel groups;
        /// the Teleport trio reads the Airplane assets.
        /// </summary>
        public static Texture2D TeleportButtonNormal { get; set; }
        public static Texture2D BarrackButtonNormal { get; set; }
        public static Texture2D CannonButtonNormal { get; set; }
        public static Texture2D DrillButtonNormal { get; set; }
        public static Texture2D DestroyDrillButtonNormal { get; set; }
        public static Texture2D ShotCannonButtonNormal { get; set; }
        public static Texture2D LoadCannonButtonNormal { get; set; }
        public static Texture2D TileUpButtonNormal { get; set; }
        public static Texture2D UnitButtonNormal { get; set; }

        public static Texture2D TeleportButtonPressed { get; set; }
        public static Texture2D BarrackButtonPressed { get; set; }
        public static Texture2D CannonButtonPressed { get; set; }
        public static Texture2D DrillButtonPressed { get; set; }
        public static Texture2D ShotCannonButtonPressed { get; set; }
        public static Texture2D LoadCannonButtonPressed { get; set; }
        public static Texture2D DestroyDrillButtonPressed { get; set; }
        public static Texture2D TileUpButtonPressed { get; set; }
        public static Texture2D UnitButtonPressed { get; set; }

        public static Texture2D TeleportButtonHover { get; set; }
        public static Texture2D BarrackButtonHover { get; set; }
        public static Texture2D CannonButtonHover { get; set; }
        public static Texture2D DrillButtonHover { get; set; }
        public static Texture2D ShotCannonButtonHover { get; set; }
        public static Texture2D LoadCannonButtonHover { get; set; }
        public static Texture2D DestroyDrillButtonHover { get; set; }
        public static Texture2D TileUpButtonHover { get; set; }
        public static Texture2D UnitButtonHover { get; set; }

        /// <summary>
        /// Arrow textures, loaded together with the buttons in LoadButtons.
        /// </summary>
        public static Texture2D NextStepButton { get; set; }
        public static Texture2D NextStepButtonClick { get; set; }

        public static Texture2D ExitButtonNormal { get; set; }
        public static Texture2D ExitButtonHover { get; set; }
        public static Texture2D ExitButtonPressed { get; set; }
        /// <summary>
        /// Guide paging arrows, loaded by LoadGuide together with GuideScreens.
        /// </summary>
        public static Texture2D LeftBtn { get; set; }
        public static Texture2D RightBtn { get; set; }
        public static Texture2D LeftBtnClick { get; set; }
        public static Texture2D RightBtnClick { get; set; }

        /// <summary>
        /// Guide pages in display order, index 0 holding guideScreen1.
        /// </summary>
        public static List<Texture2D> GuideScreens { get; set; }

        /// <summary>
        /// Returns the field's current list, so a caller keeping this reference keeps the old list
        /// if LoadNormal later swaps in a new one.
        /// </summary>
        internal static List<PlayerColor> PlayersColorList
        {
            get { return TextureContainer.playersColorList; }
        }

        /// <summary>
        /// ContentManager caches assets by name, so loading the same name twice returns the same
        /// texture object.
        /// </summary>
        public static ContentManager Content
        {
            get { return TextureContainer.content; }
            set { TextureContainer.content = value; }
        }


        public static void LoadGuide()
        {
            // Backslash-separated asset names without file extension, resolved under
            // Content.RootDirectory.
            LeftBtn = Content.Load<Texture2D>("Textures\\Guide\\leftBtn");
            RightBtn = Content.Load<Texture2D>("Textures\\Guide\\rightBtn");
            LeftBtnClick = Content.Load<Texture2D>("Textures\\Guide\\leftBtnClick");
            RightBtnClick = Content.Load<Texture2D>("Textures\\Guide\\rightBtnClick");

            // A fresh list each call, so calling LoadGuide again replaces the pages instead of
            // adding duplicates.
            GuideScreens = new List<Texture2D>();

            GuideScreens.Add(Content.Load<Texture2D>("Textures\\Guide\\guideScreen1"));
            GuideScreens.Add(Content.Load<Texture2D>("Textures\\Guide\\guideScreen2"));
            GuideScreens.Add(Content.Load<Texture2D>("Textures\\Guide\\guideScreen3"));
        }

        public static void LoadBackgrounds()
        {
            // Each line overwrites its property, so a repeat call reassigns the same cached
            // textures.
            MainMenuBackground = Content.Load<Texture2D>("Textures\\backgrounds\\mainMenuBackground");
            GameMainBackground = Content.Load<Texture2D>("Textures\\backgrounds\\mainBackGround");
            GameSecondBackground1 = Content.Load<Texture2D>("Textures\\backgrounds\\secondBackGround1");
            GameSecondBackground2 = Content.Load<Texture2D>("Textures\\backgrounds\\secondBackGround2");
            BlackBackground = Content.Load<Texture2D>("Textures\\backgrounds\\blackBackground");            
        }

        public static void LoadButtons()
        {
            // Asset suffixes differ from the property names: the plain asset is the normal state,
            // Click is hover and Push is pressed, while the exit button uses Click and Press.
            MainMenuButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\mainMenuButton");
            MainMenuButtonHover = Content.Load<Texture2D>("Textures\\buttons\\mainMenuButtonClick");
            MainMenuButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\mainMenuButtonPush");

            GamesListButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\gamesListButton");
            GamesListButtonClick = Content.Load<Texture2D>("Textures\\buttons\\gamesListButtonClick");


            // Normal states of the action buttons; bAirplane feeds the Teleport property and
            // bRemDrill feeds DestroyDrill.
            TeleportButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bAirplane");
            BarrackButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bBarrack");
            UnitButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bUnit");
            CannonButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bCannon");
            DrillButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bDrill");
            DestroyDrillButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bRemDrill");
            ShotCannonButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bFireCannon");
            LoadCannonButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bLoadCannon");
            TileUpButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\bTile");


            // Pressed states use the bPush prefix with the same action names.
            TeleportButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushAirplane");
            BarrackButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushBarrack");
            CannonButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushCannon");
            DrillButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushDrill");
            ShotCannonButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushFireCannon");
            LoadCannonButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushLoadCannon");
            DestroyDrillButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushRemDrill");
            TileUpButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushTile");
            UnitButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\bPushUnit");


            // Hover states use the bClick prefix.
            TeleportButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickAirplane");
            BarrackButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickBarrack");
            CannonButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickCannon");
            DrillButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickDrill");
            ShotCannonButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickFireCannon");
            LoadCannonButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickLoadCannon");
            DestroyDrillButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickRemDrill");
            TileUpButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickTile");
            UnitButtonHover = Content.Load<Texture2D>("Textures\\buttons\\bClickUnit");

            NextStepButton = Content.Load<Texture2D>("Textures\\buttons\\arrow");
            NextStepButtonClick = Content.Load<Texture2D>("Textures\\buttons\\arrowClick");

            ExitButtonNormal = Content.Load<Texture2D>("Textures\\buttons\\exitButton");
            ExitButtonHover = Content.Load<Texture2D>("Textures\\buttons\\exitButtonClick");
            ExitButtonPressed = Content.Load<Texture2D>("Textures\\buttons\\exitButtonPress");
            // WinnerTexture is loaded here, so it stays null until LoadButtons has run.
            WinnerTexture = Content.Load<Texture2D>("Textures\\winner");

        }

        public static void LoadWindows()
        {
            // ErrorWindow stays null until this runs.
            ErrorWindow = Content.Load<Texture2D>("Textures\\windows\\errorWindow");
        }

        public static void LoadNormal()
        {
            // A count of exactly 5 replaces the list, so after Normal, Red, Blue, Green and Yellow
            // a second LoadNormal leaves one entry; with any other count this entry is appended to
            // the existing list.
            if (playersColorList.Count == 5)
            {
                playersColorList = new List<PlayerColor>();
            }
            
            List<Texture2D> tempTextureList;
            // Only the tile lists and Cursor are assigned here; the unit, building, cursor-number
            // and info textures keep whatever PlayerColor's constructor gives them.
            PlayerColor newPlayerColor = new PlayerColor();

            tempTextureList = new List<Texture2D>();
            // i runs from 1 to 5, building Tile_Level1 to Tile_Level5, so level n ends up at index
            // n-1.
            for (int i = 1; i <= 5; i++)
            {
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\normal\\Tile_Level" + i));
            }
            newPlayerColor.LevelsTextureList = tempTextureList;


            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                // Click variants in the same order, so index i in both lists refers to the same
                // level.
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\normal\\Tile_Click_Level" + i));
            }
            newPlayerColor.LevelsTextureListClick = tempTextureList;


            newPlayerColor.Cursor = Content.Load<Texture2D>("Textures\\normal\\cursor");
           

            // Added only after every load above succeeded, so a throwing Load adds nothing.
            playersColorList.Add(newPlayerColor);
        }
        public static void LoadRed()
        {
            // Unlike LoadNormal, there is no reset check, so calling this twice adds two red
            // entries.
            PlayerColor newPlayerColor = new PlayerColor();

            List<Texture2D> tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                // Same 1 to 5 level naming as LoadNormal, read from the red folder.
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\red\\Tile_Level" + i));
            }
            newPlayerColor.LevelsTextureList = tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\red\\Tile_Click_Level" + i));
            }
            newPlayerColor.LevelsTextureListClick = tempTextureList;


            // Coloured entries also carry unit, building, cursor, cursor-number and info textures,
            // which the normal entry does not set.
            newPlayerColor.TransportTexture = Content.Load<Texture2D>("Textures\\red\\transport");
            newPlayerColor.UnitTexture = Content.Load<Texture2D>("Textures\\red\\unit");
            newPlayerColor.BarrackTexture = Content.Load<Texture2D>("Textures\\red\\barrack");
            newPlayerColor.CannonTexture = Content.Load<Texture2D>("Textures\\red\\cannon");
            newPlayerColor.DrillTexture = Content.Load<Texture2D>("Textures\\red\\drill");
            newPlayerColor.Cursor = Content.Load<Texture2D>("Textures\\red\\cursor");
            newPlayerColor.CursorNumber = Content.Load<Texture2D>("Textures\\red\\cursorNumber");
            newPlayerColor.Info = Content.Load<Texture2D>("Textures\\red\\info");

            // Its index depends on earlier calls: after LoadNormal on an empty list, red lands at
            // index 1.
            playersColorList.Add(newPlayerColor);
        }
        public static void LoadBlue()
        {
            // Same steps as LoadRed, reading from the blue folder and appending one more entry per
            // call.
            PlayerColor newPlayerColor = new PlayerColor();

            List<Texture2D> tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                // Level n again lands at index n-1, matching the other colours.
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\blue\\Tile_Level" + i));
            }
            newPlayerColor.LevelsTextureList = tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\blue\\Tile_Click_Level" + i));
            }
            newPlayerColor.LevelsTextureListClick = tempTextureList;

            newPlayerColor.TransportTexture = Content.Load<Texture2D>("Textures\\blue\\transport");
            newPlayerColor.UnitTexture = Content.Load<Texture2D>("Textures\\blue\\unit");
            newPlayerColor.BarrackTexture = Content.Load<Texture2D>("Textures\\blue\\barrack");
            newPlayerColor.CannonTexture = Content.Load<Texture2D>("Textures\\blue\\cannon");
            newPlayerColor.DrillTexture = Content.Load<Texture2D>("Textures\\blue\\drill");
            newPlayerColor.Cursor = Content.Load<Texture2D>("Textures\\blue\\cursor");
            newPlayerColor.CursorNumber = Content.Load<Texture2D>("Textures\\blue\\cursorNumber");
            newPlayerColor.Info = Content.Load<Texture2D>("Textures\\blue\\info");

            // With Normal and Red loaded first, blue lands at index 2.
            playersColorList.Add(newPlayerColor);
        }
        public static void LoadGreen()
        {
            // Same steps as LoadRed, reading from the green folder.
            PlayerColor newPlayerColor = new PlayerColor();

            List<Texture2D> tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\green\\Tile_Level" + i));
            }
            newPlayerColor.LevelsTextureList = tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                // Click tiles are kept in the same level order as the plain tiles.
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\green\\Tile_Click_Level" + i));
            }
            newPlayerColor.LevelsTextureListClick = tempTextureList;

            newPlayerColor.TransportTexture = Content.Load<Texture2D>("Textures\\green\\transport");
            newPlayerColor.UnitTexture = Content.Load<Texture2D>("Textures\\green\\unit");
            newPlayerColor.BarrackTexture = Content.Load<Texture2D>("Textures\\green\\barrack");
            newPlayerColor.CannonTexture = Content.Load<Texture2D>("Textures\\green\\cannon");
            newPlayerColor.DrillTexture = Content.Load<Texture2D>("Textures\\green\\drill");
            newPlayerColor.Cursor = Content.Load<Texture2D>("Textures\\green\\cursor");
            newPlayerColor.CursorNumber = Content.Load<Texture2D>("Textures\\green\\cursorNumber");
            newPlayerColor.Info = Content.Load<Texture2D>("Textures\\green\\info");

            // With the three earlier entries present, green lands at index 3.
            playersColorList.Add(newPlayerColor);
        }
        public static void LoadYellow()
        {
            // Same steps as LoadRed, reading from the yellow folder.
            PlayerColor newPlayerColor = new PlayerColor();

            List<Texture2D> tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\yellow\\Tile_Level" + i));
            }
            newPlayerColor.LevelsTextureList = tempTextureList;

            tempTextureList = new List<Texture2D>();
            for (int i = 1; i <= 5; i++)
            {
                // Click tiles follow the plain tiles' level order, as in every colour.
                tempTextureList.Add(Content.Load<Texture2D>("Textures\\yellow\\Tile_Click_Level" + i));
            }
            newPlayerColor.LevelsTextureListClick = tempTextureList;

            newPlayerColor.TransportTexture = Content.Load<Texture2D>("Textures\\yellow\\transport");
            newPlayerColor.UnitTexture = Content.Load<Texture2D>("Textures\\yellow\\unit");
            newPlayerColor.BarrackTexture = Content.Load<Texture2D>("Textures\\yellow\\barrack");
            newPlayerColor.CannonTexture = Content.Load<Texture2D>("Textures\\yellow\\cannon");
            newPlayerColor.DrillTexture = Content.Load<Texture2D>("Textures\\yellow\\drill");
            newPlayerColor.Cursor = Content.Load<Texture2D>("Textures\\yellow\\cursor");
            newPlayerColor.CursorNumber = Content.Load<Texture2D>("Textures\\yellow\\cursorNumber");
            newPlayerColor.Info = Content.Load<Texture2D>("Textures\\yellow\\info");

            // Calling all five methods in the order they appear brings the count to 5, which makes
            // the next LoadNormal start a new list.
            playersColorList.Add(newPlayerColor);
        }
    }
    
}
