/*
 * Plays the real game window through Player, which shows screens, types keys, clicks buttons by
 * field name or by point and runs frames, while StandIn supplies the server and extra ClientLogic
 * players. ConnectFromTheMainMenu reaches the games list from an empty server list.
 * StartGameWithBob builds on it: it creates a game, has bob join, readies both players and returns
 * bob so the test can make him leave. Private screen fields such as listTile, _hitArea, isFinished
 * and the camera offsets are read with Player.Get. _player and _logic are shared singletons, so
 * the tests end by sending bob out and clicking back to a menu.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Project13_Client.GuiManager;
using Xunit;

namespace Project13_Client.Tests
{
    /// <summary>
    /// The games list, the lobby and the game screen played in the game window against the
    /// stand-in server, with a second player, bob, on a ClientLogic of his own.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Both come from GetInstance, so state left by one test carries into the next, which is
        /// why the server list is cleared before it is used.
        /// </summary>
        readonly Player _player = Player.GetInstance();
        readonly ClientLogic _logic = ClientLogic.GetInstance();

        /// <summary>
        /// Adds 127.0.0.1 in the main menu, picks it and connects, which opens the games list.
        /// </summary>
        void ConnectFromTheMainMenu()
        {
            // StandIn's server has to be listening before _connectToServerBtn is clicked, since
            // the connect goes to 127.0.0.1.
            StandIn.Start();
            _logic.ServersIp.Clear();
            _player.Show(GameScreenType.MENU_MAIN);
            // Twelve backspaces empty the address box of whatever an earlier test left there.
            _player.Type(Enumerable.Repeat(Keys.Back, 12).ToArray());
            _player.Type(Keys.D1, Keys.D2, Keys.D7, Keys.OemPeriod, Keys.D0, Keys.OemPeriod, Keys.D0,
                Keys.OemPeriod, Keys.D1);
            _player.Click("_addServerBtn");
            // Selects the server button, since connecting needs a selected server and otherwise
            // shows the error pop-up.
            _player.ClickAt(100, 90);
            _player.Click("_connectToServerBtn");
            Assert.IsType<ChooseGameMenuGameScreen>(_player.Screen);
        }

        /// <summary>
        /// Runs a frame so the list reflects the latest server data, then finds the button by
        /// caption. It returns null when no button has that text, which callers poll on through
        /// WaitFor.
        /// </summary>
        Button GameButton(string text)
        {
            _player.Frame();
            return Player.Get<List<Button>>(_player.Screen, "_gamesBtnList").Find(button => button.Text == text);
        }

        /// <summary>
        /// From the games list: Create game, bob joins, both are ready, and the game screen opens.
        /// </summary>
        ClientLogic StartGameWithBob()
        {
            ConnectFromTheMainMenu();
            _player.Click("_createGameBtn");
            Assert.IsType<ReadyToPlayGameScreen>(_player.Screen);
            // The creator of a game gets in-game id 1.
            Assert.Equal(1, _logic.IDInGame);

            ClientLogic bob = StandIn.Connect("bob");
            // bob takes the last game in his list as the one alice just created.
            int newest = bob.GamesInfo.Games.Count - 1;
            bob.ConnectToGame(newest);
            bob.ReadyToPlay();
            _player.Click("_readyBtn");
            // ISReady is set from the server's reply, not at the click, so it is polled; the frame
            // after it lets the screen switch to the game screen.
            Assert.True(StandIn.WaitFor(() => _logic.ISReady));
            _player.Frame();
            Assert.IsType<GameGameScreen>(_player.Screen);
            _player.Frame();
            return bob;
        }

        /// <summary>
        /// Clicks the centre of the tile's own _hitArea, so the click lands on that tile whatever
        /// the camera offsets are; right selects the right mouse button.
        /// </summary>
        void ClickTile(int row, int col, bool right = false)
        {
            TileGUI[,] tiles = Player.Get<TileGUI[,]>(_player.Screen, "listTile");
            Rectangle area = Player.Get<Rectangle>(tiles[row, col], "_hitArea");
            _player.ClickAt(area.Center.X, area.Center.Y, right);
        }

        [Fact]
        public void GamesListJoinsAGameAndTheLobbyGoesBackOrIntoTheGame()
        {
            // bob creates the game before alice connects, so it is already listed; its caption,
            // built from the game id with 1 of 4 players, is how the test finds its button.
            ClientLogic bob = StandIn.Connect("bob");
            bob.CreateNewGame(0);
            string text = "Game: " + bob.GamesInfo.Games[bob.GamesInfo.Games.Count - 1].Id + " Players: 1/4";

            ConnectFromTheMainMenu();
            Button game = GameButton(text);
            // Clicks 10 pixels inside the button's top-left corner to select that game.
            _player.ClickAt(game.Position.X + 10, game.Position.Y + 10);
            _player.Click("_connectToGameBtn");
            Assert.IsType<ReadyToPlayGameScreen>(_player.Screen);
            // Joining as the second player gives id 2 and a player list of two.
            Assert.Equal(2, _logic.IDInGame);
            Assert.Equal(2, _logic.Game.PlayerList.Count);

            _player.Click("_backBtn");
            Assert.IsType<ChooseGameMenuGameScreen>(_player.Screen);
            // After alice leaves, the caption shows 1/4 again, but the list updates
            // asynchronously, so it is polled.
            Assert.True(StandIn.WaitFor(() => GameButton(text) != null));

            _player.Click("_backBtn");
            Assert.IsType<MainMenuGameScreen>(_player.Screen);
            bob.ExitFromGame();
        }

        [Fact]
        public void GameScreenShowsTheMapAndItsCameraScrollsAndResets()
        {
            // A game that bob leaves is finished; the next game opens without the winner picture
            // and with the camera back at 50, 50.
            ClientLogic bob = StartGameWithBob();
            // One 16 ms frame with the mouse at the top edge moves this game's camera, so the
            // later check for 50 shows that the next game resets it.
            _player.Frame(16, new MouseState(500, 2, 0, ButtonState.Released, ButtonState.Released,
                ButtonState.Released, ButtonState.Released, ButtonState.Released));
            bob.ExitFromGame();
            // isFinished is set when the server reports bob's exit, so it is polled.
            Assert.True(StandIn.WaitFor(() => Player.Get<bool>(_player.Screen, "isFinished")));
            _player.Click("_exitGameBtn");
            bob = StartGameWithBob();
            Assert.False(Player.Get<bool>(_player.Screen, "isFinished"));
            Assert.Equal(50, Player.Get<int>(_player.Screen, "topOffset"));
            TileGUI[,] tiles = Player.Get<TileGUI[,]>(_player.Screen, "listTile");
            // The tile that the last game selected stays highlighted.
            Assert.Contains(tiles[1, 1]._texture.Name, new[] { @"Textures\blue\Tile_Level1", @"Textures\blue\Tile_Click_Level1" });
            // Player 2 starts on 6, 6, shown green in either state, while an unowned tile such as
            // 3, 3 uses the normal texture.
            Assert.Contains(tiles[6, 6]._texture.Name, new[] { @"Textures\green\Tile_Level1", @"Textures\green\Tile_Click_Level1" });
            Assert.Equal(@"Textures\normal\Tile_Level1", tiles[3, 3]._texture.Name);

            // Ten frames with the mouse at the left edge take leftOffset from 50 to 80.
            for (int i = 0; i < 10; i++)
            {
                _player.Frame(16, new MouseState(2, 300, 0, ButtonState.Released, ButtonState.Released,
                    ButtonState.Released, ButtonState.Released, ButtonState.Released));
            }
            Assert.Equal(80, Player.Get<int>(_player.Screen, "leftOffset"));
            // The mouse moves off the edge before Control is pressed, so the following frames do
            // not scroll again.
            _player.Frame(16, new MouseState(500, 300, 0, ButtonState.Released, ButtonState.Released,
                ButtonState.Released, ButtonState.Released, ButtonState.Released));
            // LeftControl puts leftOffset back to 50.
            _player.Type(Keys.LeftControl);
            Assert.Equal(50, Player.Get<int>(_player.Screen, "leftOffset"));

            _player.Click("_exitGameBtn");
            Assert.IsType<ChooseGameMenuGameScreen>(_player.Screen);
            bob.ExitFromGame();
        }

        [Fact]
        public void GameActionsOnTheSelectedTileShowTheirResultsAndRefusalsTheErrorPopUp()
        {
            ClientLogic bob = StartGameWithBob();

            // Tile 1, 2 is not alice's, so the drill is refused and the error pop-up shows; the
            // click at 500, 20 closes it.
            ClickTile(1, 2);
            _player.Click("_buildDrillBtn");
            Assert.True(_player.ErrorShown);
            _player.ClickAt(500, 20);

            // On alice's start tile 1, 1 every action is allowed; buy units is clicked twice for
            // two units.
            ClickTile(1, 1);
            _player.Click("_buildDrillBtn");
            _player.Click("_buildBarrackBtn");
            _player.Click("_buyUnitsBtn");
            _player.Click("_buyUnitsBtn");
            _player.Click("_buildCannonBtn");
            _player.Click("_pushCanonBtn");
            Protocol.Tile home = _logic.Game.MapOfTheGame.GetTile(1, 1);
            Assert.NotNull(home.Drill);
            Assert.NotNull(home.Barrak);
            Assert.Equal(2, home.ListOfUnits.Count);
            Assert.Equal(1, home.Cannon.CountOfCores);
            // 100 less one cost for each paid step, in the order above, leaves 30.
            Assert.Equal(100 - 10 - 20 - 2 * 5 - 10 - 20, _logic.Game.PlayerList[0].Money);
            Assert.False(_player.ErrorShown);

            // A right click on the selected tile puts one unit on the cursor, as CursorHelper
            // counts it; the left click on 1, 2 then moves that unit there and claims the tile for
            // player 1.
            ClickTile(1, 1, true);
            Assert.Equal(1, CursorHelper.GetInstance().Number);
            ClickTile(1, 2);
            Assert.Single(_logic.Game.MapOfTheGame.GetTile(1, 2).ListOfMovedUnits);
            Assert.Equal(1, _logic.Game.MapOfTheGame.GetTile(1, 2).UserID);

            ClickTile(1, 1);
            ClickTile(1, 1, true);
            // Moving a unit to the far tile 6, 6 is refused with the error pop-up.
            ClickTile(6, 6);
            Assert.True(_player.ErrorShown);
            _player.ClickAt(500, 20);

            // With the cannon selected, clicking 6, 6 fires at it and drops that tile to level 0.
            ClickTile(1, 1);
            _player.Click("_shotCannonBtn");
            ClickTile(6, 6);
            Assert.Equal(0, _logic.Game.MapOfTheGame.GetTile(6, 6).LevelOfTheTile);

            // Ending the turn hands it to player 2.
            _player.Click("_nextStepBtn");
            Assert.Equal(2, _logic.Game.currentPlayer);

            bob.ExitFromGame();
            Assert.True(StandIn.WaitFor(() => Player.Get<bool>(_player.Screen, "isFinished")));
            _player.Frame();
            _player.Click("_exitGameBtn");
            Assert.IsType<ChooseGameMenuGameScreen>(_player.Screen);
        }
    }
}
