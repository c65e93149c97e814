/*
 * Exercises ClientLogic directly against StandIn's server, with alice, bob and carol as separate
 * clients from StandIn.Connect. Requests return their result or fail by exception: FormatException
 * for a bad address, ArgumentOutOfRangeException for a bad index, InvalidOperationException where
 * the game's rules refuse, and SocketException or IOException when the network fails. Changes made
 * by one client reach the others later, so those checks go through StandIn.WaitFor. The game tests
 * end with their players calling ExitFromGame.
 */
using System;
using System.IO;
using System.Net.Sockets;

using Protocol;
using Xunit;

namespace Project13_Client.Tests
{
    /// <summary>
    /// ClientLogic against the stand-in server, with two or three players.
    /// </summary>
    public class NetworkTests
    {
        [Fact]
        public void ServerListRefusesWhatIsNoAddressAndConnectNeedsAServer()
        {
            // Made through Activator with non-public constructors allowed, instead of GetInstance,
            // so this client and its server list are apart from the shared singleton.
            ClientLogic client = (ClientLogic)Activator.CreateInstance(typeof(ClientLogic), true);

            Assert.Throws<FormatException>(() => client.AddNewServer(""));
            // A trailing space is refused as well, and with no servers, deleting index 0 is out of
            // range.
            Assert.Throws<FormatException>(() => client.AddNewServer("127.0.0.1 "));
            Assert.Throws<ArgumentOutOfRangeException>(() => client.DeleteServer(0));
            // Leaving while in no game does not throw.
            client.ExitFromGame();

            StandIn.Start();
            client.TempServerIP = "127.0.0.2";
            Assert.Throws<SocketException>(() => client.ConnectToServer("nobody"));
        }

        [Fact]
        public void LobbyListsJoinsCountsDownStartsAndLeaves()
        {
            ClientLogic alice = StandIn.Connect("alice");
            ClientLogic bob = StandIn.Connect("bob");
            bool finished = false;
            // Subscribed before the game starts so the finish caused by bob leaving is seen.
            alice.OnGameFinished += (sender, e) => finished = true;

            alice.CreateNewGame(0);
            Assert.Equal(1, alice.IDInGame);
            Assert.Equal(64, alice.Game.MapOfTheGame.ListOfTiles.Count);
            Assert.Equal("alice", alice.Game.PlayerList[0].Login);

            int index = -1;
            // index is assigned inside the polled lambda, because bob's list fills asynchronously;
            // the first game with one player is taken.
            Assert.True(StandIn.WaitFor(() => (index = bob.GamesInfo.Games.FindIndex(g => g.GamersCount == 1)) >= 0));
            Assert.Equal(4, bob.GamesInfo.Games[index].SlotsCount);
            // An index one past the end of the list fails.
            Assert.ThrowsAny<Exception>(() => bob.ConnectToGame(bob.GamesInfo.Games.Count));
            bob.ConnectToGame(index);
            Assert.Equal(2, bob.IDInGame);
            Assert.True(StandIn.WaitFor(() => alice.Game.PlayerList.Count == 2));

            alice.ReadyToPlay();
            bob.ReadyToPlay();
            // The start is not immediate: with time at 3 alice is not yet ready, so both flags are
            // then polled.
            Assert.True(StandIn.WaitFor(() => alice.time == 3));
            Assert.False(alice.ISReady);
            Assert.True(StandIn.WaitFor(() => alice.ISReady && bob.ISReady));
            // Player 2 starts on 6, 6 with a level 1 tile.
            Tile start = bob.Game.MapOfTheGame.GetTile(6, 6);
            Assert.Equal(2, start.UserID);
            Assert.Equal(1, start.LevelOfTheTile);

            ClientLogic carol = StandIn.Connect("carol");
            int started = carol.GamesInfo.Games.FindIndex(g => g.Id == bob.GamesInfo.Games[index].Id);
            // A game that has started cannot be joined.
            Assert.Throws<InvalidOperationException>(() => carol.ConnectToGame(started));

            bob.ExitFromGame();
            // Leaving clears ISReady at once, and bob's copy of the list already shows one player
            // left.
            Assert.False(bob.ISReady);
            Assert.Equal(1, bob.GamesInfo.Games[started].GamersCount);
            Assert.True(StandIn.WaitFor(() => finished));
            // Calling ExitFromGame again after leaving does not throw.
            bob.ExitFromGame();
            alice.ExitFromGame();
        }

        [Fact]
        public void GameActionsShowTheirResultsAndTheServerRefusesWhatItsRulesForbid()
        {
            ClientLogic alice = StandIn.Connect("alice");
            ClientLogic bob = StandIn.Connect("bob");
            alice.CreateNewGame(0);
            StandIn.WaitFor(() => bob.GamesInfo.Games.Exists(g => g.GamersCount == 1));
            bob.ConnectToGame(bob.GamesInfo.Games.FindIndex(g => g.GamersCount == 1));
            alice.ReadyToPlay();
            bob.ReadyToPlay();
            Assert.True(StandIn.WaitFor(() => alice.ISReady && bob.ISReady));
            Assert.Equal(1, alice.Game.currentPlayer);

            // Row 8 is out of range on the 64-tile map.
            Assert.Throws<ArgumentOutOfRangeException>(() => alice.TileClick(8, 0));
            alice.TileClick(1, 1);
            alice.BuildDrillButtonClick();
            Assert.NotNull(alice.Game.MapOfTheGame.GetTile(1, 1).Drill);
            // A second drill on the same tile is refused.
            Assert.Throws<InvalidOperationException>(() => alice.BuildDrillButtonClick());
            alice.BuildBarrackButtonClick();
            alice.BuyUnitsButtonClick(2);
            alice.BuildCannonButtonClick();
            alice.PushCanonButtonClick();
            Tile home = alice.Game.MapOfTheGame.GetTile(1, 1);
            Assert.NotNull(home.Barrak);
            Assert.Equal(2, home.ListOfUnits.Count);
            Assert.Equal(1, home.Cannon.CountOfCores);
            // 100 less one cost for each paid step, in the order above, leaves 30.
            Assert.Equal(100 - 10 - 20 - 2 * 5 - 10 - 20, alice.Game.PlayerList[0].Money);

            alice.CreateTransportButtonClick();
            Assert.Equal(1, alice.Game.PlayerList[0].Plane);
            // After the transport gives player 1 one plane, AddTileLayour is refused.
            Assert.Throws<InvalidOperationException>(() => alice.AddTileLayourButtonClick());

            // bob's build on his own start tile is refused while player 1 holds the turn.
            bob.TileClick(6, 6);
            Assert.Throws<InvalidOperationException>(() => bob.BuildDrillButtonClick());
            // A barrack on the unowned 1, 2 is refused, but moving one unit there from 1, 1 claims
            // it for player 1.
            alice.TileClick(1, 2);
            Assert.Throws<InvalidOperationException>(() => alice.BuildBarrackButtonClick());
            alice.TransferUnits(new ClientLogic.Point { Row = 1, Col = 1 }, 1);
            Tile claimed = alice.Game.MapOfTheGame.GetTile(1, 2);
            Assert.Equal(1, claimed.UserID);
            Assert.Single(claimed.ListOfMovedUnits);
            alice.TileClick(6, 6);
            // Units cannot be moved from 1, 1 to the far tile 6, 6.
            Assert.Throws<InvalidOperationException>(() => alice.TransferUnits(new ClientLogic.Point { Row = 1, Col = 1 }, 1));

            // The cannon at 1, 1 fires at the selected 6, 6, leaving it unowned at level 0; with
            // its one core used, a second shot is refused.
            alice.ShotCannonButtonClick(new ClientLogic.Point { Row = 1, Col = 1 });
            Tile hit = alice.Game.MapOfTheGame.GetTile(6, 6);
            Assert.Equal(0, hit.UserID);
            Assert.Equal(0, hit.LevelOfTheTile);
            Assert.Throws<InvalidOperationException>(() => alice.ShotCannonButtonClick(new ClientLogic.Point { Row = 1, Col = 1 }));

            alice.NextStepButtonClick();
            Assert.Equal(2, alice.Game.currentPlayer);
            // Ending the turn gives player 2 the turn with the timer at 60.
            Assert.Equal(60, alice.time);
            bob.NextStepButtonClick();
            // bob's end of turn reaches alice asynchronously.
            Assert.True(StandIn.WaitFor(() => alice.Game.currentPlayer == 1));
            // On alice's next turn her money is 10, down from 30, and the unit moved to 1, 2 is
            // now in ListOfUnits rather than ListOfMovedUnits.
            Assert.Equal(10, alice.Game.PlayerList[0].Money);
            Assert.Single(alice.Game.MapOfTheGame.GetTile(1, 2).ListOfUnits);

            alice.TileClick(1, 1);
            alice.DestroyDrillButtonClick();
            Assert.Null(alice.Game.MapOfTheGame.GetTile(1, 1).Drill);
            alice.ExitFromGame();
            bob.ExitFromGame();
        }

        [Fact]
        public void ALostConnectionFailsTheRequestButLeavingStillWorks()
        {
            ClientLogic alice = StandIn.Connect("alice");
            alice.CreateNewGame(0);
            TcpClient socket = Player.Get<TcpClient>(alice, "_client");
            // The private _client socket is shut down both ways, so the next request fails with
            // IOException, yet ExitFromGame still returns without throwing.
            socket.Client.Shutdown(SocketShutdown.Both);

            Assert.Throws<IOException>(() => alice.ReadyToPlay());
            alice.ExitFromGame();
        }
    }
}
