/*
 * Runs the in-game screen: it lays out the action buttons and the map tiles, scrolls the camera,
 * and turns button and tile clicks into calls on the shared ClientLogic instance. Initialize
 * builds the buttons once and must come before Activate. Activate sets the camera bounds, the
 * cursor look and the theme, then builds the tile grid from the map, which Update and Draw both
 * rely on. Each frame, Update moves the camera and background and updates tiles only when no
 * button is under the cursor, while Draw repaints tiles from the live map state, then player
 * panels, buttons and prices. Right clicks build a unit count on the cursor, and the next left
 * click spends it on a transfer or fires a cannon armed by its button; logic errors are caught and
 * reported through OnErrorMessage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GameSoundManager;
using System.Threading;
using Protocol;

namespace Project13_Client.GuiManager
{
    class GameGameScreen : IGameScreen
    {
        #region Sound

        /// <summary>
        /// Theme name registered with the sound manager in Initialize and started in Activate.
        /// </summary>
        const string SCREEN_THEME_NAME = "GameTheme";

        #region IGameScreen

        SoundManager _soundManager;
        /// <summary>
        /// Builds every menu button, wires it to its click handler and lays it out. It must run
        /// before Activate, which reads the _logic, _cursor and _soundManager set here.
        /// </summary>
        public void Initialize(SoundManager soundManager)
        {
            _cursor = CursorHelper.GetInstance();
            _keyboard = KeyboardHelper.GetInstance();

            _soundManager = soundManager;
            _soundManager.AddTheme(SCREEN_THEME_NAME);

            _logic = ClientLogic.GetInstance();
            // Game end only raises a flag here; Draw checks it each frame to overlay the winner
            // picture.
            _logic.OnGameFinished += new EventHandler(Logic_OnGameFinished);
            // Button positions are computed from the screen size, so a resolution change re-runs
            // PlaceButtons.
            ScreenHelper.OnResolutionChanged += new EventHandler(ScreenHelper_OnResolutionChanged);
            #region Заполнить все кнопки

            // Every button is created at 0, 0 with zero size; PlaceButtons gives it its real size
            // and position afterwards. The empty text leaves the whole look to the textures.
            _buildDrillBtn = CreateButton(0, TextureContainer.DrillButtonNormal,
                TextureContainer.DrillButtonHover,
                TextureContainer.DrillButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _buildDrillBtn.MouseClick += new EventHandler(buildDrillBtn_MouseClick);

            _destroyDrillBtn = CreateButton(0, TextureContainer.DestroyDrillButtonNormal,
                TextureContainer.DestroyDrillButtonHover,
                TextureContainer.DestroyDrillButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _destroyDrillBtn.MouseClick += new EventHandler(destroyDrillBtn_MouseClick);

            _buildBarrackBtn = CreateButton(0, TextureContainer.BarrackButtonNormal,
                TextureContainer.BarrackButtonHover, TextureContainer.BarrackButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _buildBarrackBtn.MouseClick += new EventHandler(buildBarrackBtn_MouseClick);

            _buyUnitsBtn = CreateButton(0, TextureContainer.UnitButtonNormal,
                TextureContainer.UnitButtonHover, TextureContainer.UnitButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _buyUnitsBtn.MouseClick += new EventHandler(buyUnitsBtn_MouseClick);

            _createTransportBtn = CreateButton(0, TextureContainer.TeleportButtonNormal,
                TextureContainer.TeleportButtonHover, TextureContainer.TeleportButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _createTransportBtn.MouseClick += new EventHandler(createTransportBtn_MouseClick);

            _buildCannonBtn = CreateButton(0, TextureContainer.CannonButtonNormal,
                TextureContainer.CannonButtonHover, TextureContainer.CannonButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _buildCannonBtn.MouseClick += new EventHandler(buildCannonBtn_MouseClick);

            _pushCanonBtn = CreateButton(0, TextureContainer.LoadCannonButtonNormal,
                TextureContainer.LoadCannonButtonHover, TextureContainer.LoadCannonButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _pushCanonBtn.MouseClick += new EventHandler(pushCanonBtn_MouseClick);

            _shotCannonBtn = CreateButton(0, TextureContainer.ShotCannonButtonNormal,
                TextureContainer.ShotCannonButtonHover, TextureContainer.ShotCannonButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _shotCannonBtn.MouseClick += new EventHandler(shotCannonBtn_MouseClick);

            _addTileLayerBtn = CreateButton(0, TextureContainer.TileUpButtonNormal,
                TextureContainer.TileUpButtonHover, TextureContainer.TileUpButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _addTileLayerBtn.MouseClick += new EventHandler(addTileLayerBtn_MouseClick);

            // This button uses one texture for both hover and pressed.
            _nextStepBtn = CreateButton(0, TextureContainer.NextStepButton,
                TextureContainer.NextStepButtonClick, TextureContainer.NextStepButtonClick,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _nextStepBtn.MouseClick += new EventHandler(nextStepBtn_MouseClick);

            _exitGameBtn = CreateButton(0, TextureContainer.ExitButtonNormal,
                TextureContainer.ExitButtonHover, TextureContainer.ExitButtonPressed,
                "", new Point(20, 15), FontsContainer.GameMenu, Color.Black);
            _exitGameBtn.MouseClick += new EventHandler(exitGameBtn_MouseClick);
            #endregion

            PlaceButtons();
        }

        /// <summary>
        /// Stacks eight rows of 70-pixel buttons with 5-pixel gaps in a column 10 pixels from the
        /// left, centred in the screen height minus 80 pixels. The local leftOffset is this margin
        /// and hides the camera field of the same name.
        /// </summary>
        private void PlaceButtons()
        {
            #region Позиционирование кнопок

            int screenWidth = ScreenHelper.ScreenWidth;
            int screenHeight = ScreenHelper.ScreenHeight;

            int buttonWidth = 70;
            int buttonHeight = 70;

            int leftOffset = 10;
            int buttonOffset = 5;

            int groupHeight = (buttonHeight + buttonOffset) * 8 - buttonOffset;
            // The group is 75 * 8 - 5 = 595 pixels high; at a height of 768, y = (768 - 80 - 595)
            // / 2 = 46, so the rows start at 46, 121, 196, 271, 346, 421, 496 and 571.
            int y = screenHeight - 80 - groupHeight;
            y = y / 2;

            //Первая строка
            _buildDrillBtn.Height = buttonHeight;
            _buildDrillBtn.Width = buttonWidth;
            _buildDrillBtn.Position = new Point(leftOffset, y);

            _destroyDrillBtn.Height = buttonHeight;
            _destroyDrillBtn.Width = buttonWidth;
            // The second button of a row sits at 10 + 70 + 5 = 85; y advances only after the row
            // is complete, so both buttons share one y.
            _destroyDrillBtn.Position = new Point(leftOffset + _buildDrillBtn.Width + buttonOffset, y);
            y += buttonHeight + buttonOffset;

            //Левый столбик
            _buildBarrackBtn.Height = buttonHeight;
            _buildBarrackBtn.Width = buttonWidth;
            _buildBarrackBtn.Position = new Point(leftOffset, y);
            y += buttonHeight + buttonOffset;

            _buyUnitsBtn.Height = buttonHeight;
            _buyUnitsBtn.Width = buttonWidth;
            _buyUnitsBtn.Position = new Point(leftOffset, y);
            y += buttonHeight + buttonOffset;

            _createTransportBtn.Height = buttonHeight;
            _createTransportBtn.Width = buttonWidth;
            _createTransportBtn.Position = new Point(leftOffset, y);
            y += buttonHeight + buttonOffset;

            //Вторая строка
            _buildCannonBtn.Height = buttonHeight;
            _buildCannonBtn.Width = buttonWidth;
            _buildCannonBtn.Position = new Point(leftOffset, y);
            y += buttonHeight + buttonOffset;

            _pushCanonBtn.Height = buttonHeight;
            _pushCanonBtn.Width = buttonWidth;
            _pushCanonBtn.Position = new Point(leftOffset, y);

            _shotCannonBtn.Height = buttonHeight;
            _shotCannonBtn.Width = buttonWidth;
            _shotCannonBtn.Position = new Point(leftOffset + _pushCanonBtn.Width + buttonOffset, y);
            y += buttonHeight + buttonOffset;

            //Третья строка
            _addTileLayerBtn.Height = buttonHeight;
            _addTileLayerBtn.Width = buttonWidth;
            _addTileLayerBtn.Position = new Point(leftOffset, y);
            y += buttonHeight + buttonOffset;

            //Четвертая строка
            _exitGameBtn.Height = buttonHeight;
            _exitGameBtn.Width = buttonWidth;
            // The exit row is the eighth and last row counted in groupHeight, so y is not advanced
            // after it.
            _exitGameBtn.Position = new Point(leftOffset, y);

            //Правый нижний бокс
            _nextStepBtn.Height = buttonHeight;
            _nextStepBtn.Width = buttonWidth;
            // Next-step sits alone in the bottom-right corner, 10 pixels from both edges: at 1024
            // x 768 its corner is at 944, 688.
            _nextStepBtn.Position = new Point(screenWidth - _nextStepBtn.Width - leftOffset, screenHeight - _nextStepBtn.Height - leftOffset);

            #endregion
        }

        /// <summary>
        /// Only sets the flag; Activate clears it again for the next game.
        /// </summary>
        private void Logic_OnGameFinished(object sender, EventArgs e)
        {
            isFinished = true;
        }

        private void ScreenHelper_OnResolutionChanged(object sender, EventArgs e)
        {
            PlaceButtons();
        }

        /// <summary>
        /// No content is loaded here; the screen reads its textures and fonts from TextureContainer
        /// and FontsContainer.
        /// </summary>
        public void LoadContent(ContentManager content)
        { }

        /// <summary>
        /// The id is passed through unchanged. Every button made here also plays the hover sound
        /// through btn_MouseEnter.
        /// </summary>
        private Button CreateButton(int id, Texture2D textureNormal, Texture2D textureHover,
                                       Texture2D texturePressed, string text, Point textCoords,
                                       SpriteFont font, Color textColor)
        {

            #region Создание кнопки и добавление во вспомогательные поля
            Button btn = new Button(id, new Point(0, 0), 0, 0, textureNormal, textureHover,
                                    texturePressed, text, textCoords, font);
            btn.FontColor = textColor;
            btn.MouseEnter += new EventHandler(btn_MouseEnter);
            return btn;
            #endregion
        }

        #region Buttons fields

        private Button _addTileLayerBtn;
        private Button _buyUnitsBtn;
        private Button _buildBarrackBtn;
        private Button _buildCannonBtn;
        private Button _pushCanonBtn;
        private Button _shotCannonBtn;
        private Button _buildDrillBtn;
        private Button _destroyDrillBtn;
        private Button _createTransportBtn;
        private Button _nextStepBtn;
        private Button _exitGameBtn;

        #endregion

        #endregion

        #endregion

        #region Поля и методы для рисования и работы

        /// <summary>
        /// Camera bounds are half the screen in each direction, so at 1024 x 768 the offsets may
        /// range from -512 to 512 horizontally and from -384 to 384 vertically. SetField runs last,
        /// so the tiles are built with the reset camera offset.
        /// </summary>
        public void Activate()
        {
            var screenWidth = ScreenHelper.ScreenWidth;
            var screenHeight = ScreenHelper.ScreenHeight;

            maxX = screenWidth / 2;
            maxY = screenHeight / 2;

            minX = -screenWidth / 2;
            minY = -screenHeight / 2;

            // PlayersColorList is indexed by the player's in-game ID, so IDInGame must be a valid
            // index into it.
            _cursor.Texture = TextureContainer.PlayersColorList[_logic.IDInGame].Cursor;
            _cursor.TextureNumber = TextureContainer.PlayersColorList[_logic.IDInGame].CursorNumber;

            // Whatever theme was playing is stopped before this screen's theme starts.
            _soundManager.StopTheme();
            _soundManager.PlayTheme(SCREEN_THEME_NAME);
            // One screen serves every game, so a new game starts with no winner picture and with
            // the camera at its starting offset of 50, 50.
            isFinished = false;
            topOffset = 50;
            leftOffset = 50;
            this.SetField();
        }

        #region Рисовка поля

        /// <summary>
        /// Builds one TileGUI per map cell into listTile as staggered rows: each tile is 120 wide,
        /// odd rows shift 60 to the right, and rows are 90 apart. Cell 2,3 starts at left 3 * 120 =
        /// 360 and top 2 * 90 = 180, so with the initial offset of 50 it is placed at 410, 230. The
        /// map must be no larger than 10 by 10, the size of listTile, or the assignment throws.
        /// </summary>
        void SetField()
        {
            // Blocks the calling thread for two seconds before the map is read.
            Thread.Sleep(2000);
            int left = 0, top = 0;
            for (int i = 0; i < _logic.Game.MapOfTheGame.LengthOfTheMap; ++i)
            {
                // Even rows start flush with the left edge; odd rows start half a tile in.
                if (i % 2 == 0)
                {
                    left = 0;
                }
                else
                {
                    left = 60;
                }

                for (int j = 0; j < _logic.Game.MapOfTheGame.WidthOfTheMap; ++j)
                {
                    TileGUI tile = new TileGUI(_logic.Game.MapOfTheGame.GetTile(i, j),
                                          new Vector2(leftOffset + left, topOffset + top), 120, i, j,
                                          _logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile.ToString());

                    left += 120;

                    tile.MouseClick += new EventHandler(tile_MouseClick);
                    tile.MouseDown += new EventHandler(tile_MouseDown);
                    tile.MouseOut += new EventHandler(tile_MouseOut);
                    tile.MouseUp += new EventHandler(tile_MouseUp);
                    tile.MouseWheel += new EventHandler(tile_MouseWheel);
                    tile.MouseRightClick += new EventHandler(tile_MouseRightClick);

                    // A level of 0 keeps the TileGUI's own texture; levels 1 and up pick index
                    // level - 1 from the owner's colour set.
                    if (_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile > 0)
                    {
                        tile._texture =
                            TextureContainer.PlayersColorList[_logic.Game.MapOfTheGame.GetTile(i, j).UserID]
                                            .LevelsTextureList[_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile - 1];
                    }

                    tile._font = FontsContainer.Arial_10_Regular;
                    this.listTile[i, j] = tile;
                }
                // Set after the row is finished, so row i + 1 is placed 90 * (i + 1) below the
                // first.
                top = 90 * (1 + i);
            }
        }

        /// <summary>
        /// Runs once per frame. Tiles are updated only when no menu button is hovered or pressed,
        /// so a click on a button over the map does not also reach the tile beneath it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            DetectCameraMove();
            BackgroundMove();
            // Holding Left Control snaps the camera back to its starting offset every frame it is
            // held.
            if (_keyboard.TrueKeyboardState.IsKeyDown(Keys.LeftControl))
            {
                topOffset = 50;
                leftOffset = 50;
            }

            // Buttons must update before IsCursorUnderMenuButton, which reads the hover state each
            // button sets in its own Update.
            UpdateGameMenuButtons();

            if (!IsCursorUnderMenuButton())
            {
                for (int i = 0; i < _logic.Game.MapOfTheGame.LengthOfTheMap; i++)
                {
                    for (int j = 0; j < _logic.Game.MapOfTheGame.WidthOfTheMap; j++)
                    {
                        this.listTile[i, j].Update();
                    }
                }
            }
        }

        /// <summary>
        /// Edge scrolling: a cursor within 20 pixels of an edge, or up to 50 pixels past it, moves
        /// the offset 3 pixels per frame. At the left edge leftOffset grows, sliding the map right;
        /// at the right edge it shrinks. The bound is checked before adding, so the offset can pass
        /// a bound by up to 2 pixels.
        /// </summary>
        private void DetectCameraMove()
        {
            var screenWidth = ScreenHelper.ScreenWidth;
            var screenHeight = ScreenHelper.ScreenHeight;

            MouseState mouse = _cursor.TrueMouseState;
            if ((mouse.X < cameraMoveZone) && (mouse.X >= -50) && (leftOffset < maxX))
            {
                leftOffset += cameraChangeOffsetNumber;
            }
            if ((mouse.X > screenWidth - cameraMoveZone) && (mouse.X < screenWidth + 50)
                && (leftOffset > minX))
            {
                leftOffset -= cameraChangeOffsetNumber;
            }
            if ((mouse.Y < cameraMoveZone) && (mouse.Y >= -50) && (topOffset < maxY))
            {
                topOffset += cameraChangeOffsetNumber;
            }
            if ((mouse.Y > screenHeight - cameraMoveZone) && (mouse.Y < screenHeight + 50)
                && (topOffset > minY))
            {
                topOffset -= cameraChangeOffsetNumber;
            }
        }

        /// <summary>
        /// Drifts the background one pixel on each axis every fourth call, bouncing between -200
        /// and 200. Starting from -100, -100 with steps of +1, both axes reach 200 after 300 moves,
        /// which is 1200 calls, and then turn back together, so the motion stays on a diagonal.
        /// </summary>
        private void BackgroundMove()
        {
            ++generalBackgroundCount;
            if (generalBackgroundCount % generalBackgroundStep == 0)
            {
                // Direction flips only exactly at a bound; this works because the position changes
                // by 1 and starts inside the range.
                if (backgroundX == backgroundMaxX)
                {
                    backgroundStepX = -1;
                }
                else if (backgroundX == backgroundMinX)
                {
                    backgroundStepX = 1;
                }
                if (backgroundY == backgroundMaxY)
                {
                    backgroundStepY = -1;
                }
                else if (backgroundY == backgroundMinY)
                {
                    backgroundStepY = 1;
                }
                if ((backgroundX > backgroundMinX) && (backgroundStepX < 0))
                {
                    --backgroundX;
                }
                else if ((backgroundX < backgroundMaxX) && (backgroundStepX > 0))
                {
                    ++backgroundX;
                }
                if ((backgroundY > backgroundMinY) && (backgroundStepY < 0))
                {
                    --backgroundY;
                }
                else if ((backgroundY < backgroundMaxY) && (backgroundStepY > 0))
                {
                    ++backgroundY;
                }
            }
        }

        private void UpdateGameMenuButtons()
        {
            this._addTileLayerBtn.Update();
            this._buildBarrackBtn.Update();
            this._buildCannonBtn.Update();
            this._pushCanonBtn.Update();
            this._shotCannonBtn.Update();
            this._buildDrillBtn.Update();
            this._destroyDrillBtn.Update();
            this._createTransportBtn.Update();
            this._nextStepBtn.Update();
            this._exitGameBtn.Update();
            this._buyUnitsBtn.Update();
        }

        /// <summary>
        /// True when any of the eleven buttons is hovered or pressed, as set in its latest Update.
        /// </summary>
        private bool IsCursorUnderMenuButton()
        {
            return IsCursorUnderButton(_addTileLayerBtn) ||
               IsCursorUnderButton(_buildBarrackBtn) ||
               IsCursorUnderButton(_buildCannonBtn) ||
               IsCursorUnderButton(_pushCanonBtn) ||
               IsCursorUnderButton(_shotCannonBtn) ||
               IsCursorUnderButton(_buildDrillBtn) ||
               IsCursorUnderButton(_destroyDrillBtn) ||
               IsCursorUnderButton(_createTransportBtn) ||
               IsCursorUnderButton(_nextStepBtn) ||
               IsCursorUnderButton(_exitGameBtn) ||
               IsCursorUnderButton(_buyUnitsBtn);
        }

        private bool IsCursorUnderButton(Button btn)
        {
            return (btn.State == Button.VisibleState.Hover || btn.State == Button.VisibleState.Pressed);
        }

        /// <summary>
        /// Writes each action's price from the current Game over its button. It repeats the layout
        /// arithmetic of PlaceButtons so the text lands 5 pixels in and 45 pixels down inside each
        /// 70-pixel button, which means both methods must change together. One price goes on each
        /// of the first seven rows at x 15; the second buttons of two-button rows and the exit row
        /// get none.
        /// </summary>
        void DrawCosts(SpriteBatch batch)
        {
            #region Позиционирование кнопок

            int screenHeight = ScreenHelper.ScreenHeight;

            int buttonHeight = 70;

            int leftOffset = 10;
            int buttonOffset = 5;

            int groupHeight = (buttonHeight + buttonOffset) * 8 - buttonOffset;
            int y = screenHeight - 80 - groupHeight;
            y = y / 2;

            //Первая строка

            batch.DrawString(FontsContainer.GameMenu,
                             ClientLogic.GetInstance().Game.FACTORYCOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black);

            y += buttonHeight + buttonOffset;
            //Левый столбик

            batch.DrawString(FontsContainer.GameMenu, ClientLogic.GetInstance().Game.BARRAKCOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black); y += buttonHeight + buttonOffset;

            batch.DrawString(FontsContainer.GameMenu, ClientLogic.GetInstance().Game.UNITCOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black); y += buttonHeight + buttonOffset;

            _createTransportBtn.Position = new Point(leftOffset, y);
            batch.DrawString(FontsContainer.GameMenu, ClientLogic.GetInstance().Game.TELEPORTCOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black); y += buttonHeight + buttonOffset;

            batch.DrawString(FontsContainer.GameMenu, ClientLogic.GetInstance().Game.CANONCOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black); y += buttonHeight + buttonOffset;

            //Вторая строка

            batch.DrawString(FontsContainer.GameMenu, ClientLogic.GetInstance().Game.CORECOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black); y += buttonHeight + buttonOffset;

            //Третья строка
            batch.DrawString(FontsContainer.GameMenu, ClientLogic.GetInstance().Game.TILEUPCOST.ToString(),
                             new Vector2(leftOffset + 5, y + 45), Color.Black);

            #endregion
        }

        /// <summary>
        /// Draws the background, then the tiles, the winner picture if the game ended, the player
        /// panels, the buttons and the prices. Tile textures are refreshed from the map every
        /// frame, so level and owner changes show without rebuilding listTile.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            var screenWidth = ScreenHelper.ScreenWidth;
            var screenHeight = ScreenHelper.ScreenHeight;

            // The background is 400 pixels larger than the screen in each dimension and shifted by
            // backgroundX - 200. With backgroundX in -200..200, its left edge stays between -400
            // and 0 and its right edge at or past the screen width, so the screen is always
            // covered.
            batch.Draw(TextureContainer.GameMainBackground,
                new Rectangle(backgroundX - Math.Abs(backgroundMinX), backgroundY - Math.Abs(backgroundMinY),
                screenWidth + 2 * Math.Abs(backgroundMinX), screenHeight + 2 * Math.Abs(backgroundMinY)), Color.White);

            // Shows this player's Plane value at the top left; Find returns null when no player
            // matches IDInGame, so the local player must be in PlayerList.
            batch.DrawString(FontsContainer.Arial_10_Regular, _logic.Game.PlayerList.Find(player => player.Id == _logic.IDInGame).Plane.ToString(), new Vector2(5, 15), Color.White);

            for (int i = 0; i < _logic.Game.MapOfTheGame.LengthOfTheMap; i++)
            {
                for (int j = 0; j < _logic.Game.MapOfTheGame.WidthOfTheMap; j++)
                {
                    if (_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile > 0)
                    {
                        listTile[i, j]._texture = TextureContainer.PlayersColorList[_logic.Game.MapOfTheGame.GetTile(i, j).UserID]
                            .LevelsTextureList[_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile - 1];
                    }
                    if (i == pastTempClickTile.Row && j == pastTempClickTile.Col)
                    {
                        if (_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile > 0)
                        {
                            listTile[i, j]._texture = TextureContainer.PlayersColorList[_logic.Game.MapOfTheGame.GetTile(i, j).UserID]
                                .LevelsTextureList[_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile - 1];
                        }
                    }
                    // The selected tile uses the Click variant of its level texture. tempClickTile
                    // holds the row in X and the column in Y, and both are 0 until the first
                    // click.
                    if (i == tempClickTile.X && j == tempClickTile.Y)
                    {
                        if (_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile > 0)
                        {
                            listTile[i, j]._texture = TextureContainer.PlayersColorList[_logic.Game.MapOfTheGame.GetTile(i, j).UserID]
                                .LevelsTextureListClick[_logic.Game.MapOfTheGame.GetTile(i, j).LevelOfTheTile - 1];
                        }
                    }
                    // Each tile receives the current camera offsets when it is drawn.
                    this.listTile[i, j].Draw(batch, topOffset, leftOffset);
                }
            }
            if (isFinished)
            {
                // The 450 x 373 picture is centred with integer halving: at 1024 x 768 its corner
                // is 512 - 225 = 287, 384 - 186 = 198.
                batch.Draw(TextureContainer.WinnerTexture, new Rectangle(screenWidth / 2 - (450 / 2), screenHeight / 2 - (373 / 2), 450, 373), Color.White);
            }

            DrawPlayersInfo(batch);
            DrawGameMenuButtons(batch);
            DrawCosts(batch);
        }

        /// <summary>
        /// Draws one 200 x 80 panel per player, 90 pixels above the lower edge, starting at x 50
        /// and stepping 210, so the third panel starts at 470. Each panel shows the login and
        /// money; only the panel whose Id equals currentPlayer also shows the turn timer.
        /// </summary>
        private void DrawPlayersInfo(SpriteBatch batch)
        {
            var screenHeight = ScreenHelper.ScreenHeight;

            int left = 50;

            foreach (var player in _logic.Game.PlayerList)
            {
                batch.Draw(TextureContainer.PlayersColorList[player.Id].Info,
                        new Rectangle(left, screenHeight - 90, 200, 80), Color.White);
                batch.DrawString(FontsContainer.GameMenu, player.Login,
                       new Vector2(left + 125, screenHeight - 75),
                       Color.Black);

                batch.DrawString(FontsContainer.MainMenu, player.Money.ToString(),
                      new Vector2(left + 140, screenHeight - 55), Color.White);
                if (_logic.Game.currentPlayer == player.Id)
                {
                    batch.DrawString(FontsContainer.MainMenu, _logic.time.ToString(),
                  new Vector2(left + 20, screenHeight - 55), Color.White);
                }
                left += 210;
            }
        }

        private void DrawGameMenuButtons(SpriteBatch batch)
        {
            this._addTileLayerBtn.Draw(batch);
            this._buildBarrackBtn.Draw(batch);
            this._buildCannonBtn.Draw(batch);
            this._pushCanonBtn.Draw(batch);
            this._shotCannonBtn.Draw(batch);
            this._buildDrillBtn.Draw(batch);
            this._destroyDrillBtn.Draw(batch);
            this._createTransportBtn.Draw(batch);
            this._nextStepBtn.Draw(batch);
            this._exitGameBtn.Draw(batch);
            this._buyUnitsBtn.Draw(batch);
        }

        #endregion

        #endregion

        #region Constants

        /// <summary>
        /// Public price constants; the prices shown on screen are read from the Game object in
        /// DrawCosts.
        /// </summary>
        public const int UNITCOST = 5;
        public const int FACTORYCOST = 10;
        public const int CANONCOST = 10;
        public const int BARRAKCOST = 20;
        public const int CORECOST = 20;
        public const int TELEPORTCOST = 30;
        public const int TILEDOWNCOST = 2;
        public const int TILEUPCOST = 30;
        public const int COUNTOFCORES = 5;
        public const int TURNCOST = 15;

        #endregion

        #region Поля и методы для работы интерфейса

        //Float fields(Low priority)
        const int backgroundMinX = -200, backgroundMinY = -200;
        /// <summary>
        /// Range of the background drift, used by BackgroundMove and by Draw to size the oversized
        /// background.
        /// </summary>
        const int backgroundMaxX = 200, backgroundMaxY = 200;
        /// <summary>
        /// The background moves once every this many Update calls.
        /// </summary>
        const int generalBackgroundStep = 4;
        /// <summary>
        /// Camera offset bounds of half the screen in each direction, set in Activate.
        /// </summary>
        private int minX, minY;
        private int maxX, maxY;
        /// <summary>
        /// Counts Update calls to time the background steps.
        /// </summary>
        private int generalBackgroundCount = 0;
        /// <summary>
        /// Armed by the shot-cannon button and cleared by the next tile click that reaches the
        /// cannon branch.
        /// </summary>
        private bool isCannon = false;
        //==============================
        TileGUI[,] listTile = new TileGUI[10, 10];
        private CursorHelper _cursor = null;
        private KeyboardHelper _keyboard = null;
        private ClientLogic _logic = null;
        /// <summary>
        /// The tile selected before the latest click, as Row and Col; it is what TransferUnits and
        /// ShotCannonButtonClick receive.
        /// </summary>
        ClientLogic.Point pastTempClickTile = new ClientLogic.Point();
        /// <summary>
        /// The most recently clicked tile, with X as the row and Y as the column.
        /// </summary>
        Point tempClickTile;

        public event GameScreenChangeEventHandler OnScreenChange;
        /// <summary>
        /// Raises OnScreenChange with the target screen; when there are no subscribers, nothing
        /// happens.
        /// </summary>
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

        /// <summary>
        /// Camera offsets in pixels, reset to 50, 50 by Activate and by Left Control.
        /// </summary>
        private int topOffset = 50, leftOffset = 50;
        /// <summary>
        /// Width of the edge-scroll zone and the per-frame scroll step, both in pixels.
        /// </summary>
        private readonly int cameraMoveZone = 20, cameraChangeOffsetNumber = 3;
        /// <summary>
        /// Background drift position, starting inside the -200..200 range.
        /// </summary>
        private int backgroundX = -100, backgroundY = -100;
        private int backgroundStepX = 1, backgroundStepY = 1;
        /// <summary>
        /// Set by the game-finished event and cleared in Activate.
        /// </summary>
        private bool isFinished = false;
 
        #endregion

        #region Handlers

        void btn_MouseEnter(object sender, EventArgs e)
        {
            this._soundManager.PlaySound(SoundType.BUTTON_MOUSE_ENTER);
        }

        /// <summary>
        /// Each click handler forwards to ClientLogic and turns any exception into an
        /// OnErrorMessage event, so a failed action never escapes the handler.
        /// </summary>
        void addTileLayerBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.AddTileLayourButtonClick();
            }
            catch
            {
                this.FireErrorMessage("AddTileLayour error!");
            }
        }

        void buildBarrackBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.BuildBarrackButtonClick();
                // The sound comes after the call inside the try, so a call that throws plays no
                // sound.
                _soundManager.PlaySound(SoundType.CREATE_BARRACK);
            }
            catch
            {
                this.FireErrorMessage("BuildBarrack error!");
            }
        }

        void buildCannonBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.BuildCannonButtonClick();
                _soundManager.PlaySound(SoundType.CREATE_CANNON);
            }
            catch
            {
                this.FireErrorMessage("BuildCannon error!");
            }
        }

        void pushCanonBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.PushCanonButtonClick();
                _soundManager.PlaySound(SoundType.CANNON_BUY_AMMO);
            }
            catch
            {
                this.FireErrorMessage("PushCanon error!");
            }
        }

        /// <summary>
        /// Only arms cannon mode; the shot is sent on the next tile click and passes the tile that
        /// was selected before that click.
        /// </summary>
        void shotCannonBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this.isCannon = true;
            }
            catch
            {
                this.FireErrorMessage("ShotCannon error!");
            }
        }

        void buildDrillBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.BuildDrillButtonClick();
                _soundManager.PlaySound(SoundType.CREATE_DRILL);
            }
            catch
            {
                this.FireErrorMessage("BuildDrill error!");
            }
        }

        void destroyDrillBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.DestroyDrillButtonClick();
                _soundManager.PlaySound(SoundType.BUILDING_DEMOLISH);
            }
            catch
            {
                this.FireErrorMessage("DestroyDrill error!");
            }
        }

        void createTransportBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                _logic.CreateTransportButtonClick();
            }
            catch
            {
                FireErrorMessage("CreateTransport error!");
            }
        }

        void nextStepBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.NextStepButtonClick();
                _soundManager.PlaySound(SoundType.NEW_TURN);
            }
            catch
            {
                this.FireErrorMessage("NextStep error!");
            }
        }

        /// <summary>
        /// The screen switches to the game-choice menu only if ExitFromGame returns without
        /// throwing.
        /// </summary>
        void exitGameBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                this._logic.ExitFromGame();
                this.FireScreenChange(GameScreenType.MENU_CHOICE_GAME);
            }
            catch
            {
                this.FireErrorMessage("ExitFromGame error!");
            }
        }
        void buyUnitsBtn_MouseClick(object sender, EventArgs e)
        {
            try
            {
                // Buys one unit per click.
                this._logic.BuyUnitsButtonClick(1);
                _soundManager.PlaySound(SoundType.CREATE_UNITS);
            }
            catch
            {
                this.FireErrorMessage("BuyUnits error!");
            }
        }

        void tile_MouseOut(object sender, EventArgs e)
        {
        }

        void tile_MouseUp(object sender, EventArgs e)
        {
        }

        void tile_MouseDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shifts the selection so the previous tile moves to pastTempClickTile and the clicked one
        /// becomes tempClickTile, then reports the click to ClientLogic. A count gathered by right
        /// clicks takes priority and is passed with the previously selected tile to TransferUnits.
        /// Otherwise an armed cannon fires, and if neither applies a selection sound is chosen by
        /// what the tile holds: barrack first, then cannon, drill and units.
        /// </summary>
        void tile_MouseClick(object sender, EventArgs e)
        {
            // Any left click turns the count display off.
            _cursor.IsCursorNumber = false;

            TileGUI tile = (TileGUI)sender;
            pastTempClickTile.Row = tempClickTile.X;
            pastTempClickTile.Col = tempClickTile.Y;
            tempClickTile.X = tile._plase.X;
            tempClickTile.Y = tile._plase.Y;

            try
            {
                _logic.TileClick(tempClickTile.X, tempClickTile.Y);
            }
            catch
            {
                FireErrorMessage("TileClick error!");
            }

            if (_cursor.Number > 0)
            {
                try
                {
                    _logic.TransferUnits(pastTempClickTile, _cursor.Number);
                }
                catch
                {
                    FireErrorMessage("TransferUnits error!");
                }
                // The count is cleared and the move sound plays even if the transfer threw; cannon
                // mode stays armed in this branch.
                _cursor.Number = 0;
                _soundManager.PlaySound(SoundType.UNITS_MOVE);
            }
            else if (this.isCannon)
            {
                try
                {
                    _logic.ShotCannonButtonClick(pastTempClickTile);
                }
                catch
                {
                    FireErrorMessage("ShotCannon error!");
                }
                // Cannon mode is cleared and the shot sound plays whether or not the shot
                // succeeded.
                this.isCannon = false;
                _soundManager.PlaySound(SoundType.CANNON_SHOT);
            }
            else if (tile.GetTile().Barrak != null)
            {
                _soundManager.PlaySound(SoundType.SELECT_BARRACK);
            }
            else if (tile.GetTile().Cannon != null)
            {
                _soundManager.PlaySound(SoundType.SELECT_CANNON);
            }
            else if (tile.GetTile().Drill != null)
            {
                _soundManager.PlaySound(SoundType.SELECT_DRILL);
            }
            else if ( (tile.GetTile().ListOfUnits != null && tile.GetTile().ListOfUnits.Count > 0)
                   || (tile.GetTile().ListOfMovedUnits != null && tile.GetTile().ListOfMovedUnits.Count > 0))
            {
                _soundManager.PlaySound(SoundType.SELECT_UNITS);
            }
        }

        void tile_MouseWheel(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each right click on a tile this player owns adds one to the cursor's count, capped by
        /// the unit list of the selected tile, which can differ from the tile clicked. With 3 units
        /// on the selected tile, clicks give 1, 2 and 3, and a fourth resets the count to 0; a
        /// right click on another player's tile also resets it.
        /// </summary>
        void tile_MouseRightClick(object sender, EventArgs e)
        {
            TileGUI tile = (TileGUI)sender;

            if (_cursor.Number < listTile[tempClickTile.X, tempClickTile.Y].GetTile().ListOfUnits.Count
                && tile.GetTile().UserID == _logic.IDInGame)
            {
                _cursor.IsCursorNumber = true;
                _cursor.Number = _cursor.Number + 1;
            }
            else
            {
                _cursor.IsCursorNumber = false;
                _cursor.Number = 0;
            }
        }

        #endregion
    }
}
