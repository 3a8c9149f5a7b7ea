/*
 * Drives two-player matches against a scripted opponent named Bob and checks rooms, turns, scores
 * and rematches through the log text that Game.Do returns and the state of named scene objects.
 * Host starts the game, enters matchmaking and lets Bob join. From then on every throw is a list
 * of script commands: ours are mouse steps, Bob's arrive as rpc commands, and each list ends with
 * "hit OutSide". Hit turns a miss into a basket by passing Check and Duoi before that final hit.
 * Turns alternates five throws a side, which is one full match.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Our miss drags from the screen centre 300 px right and 150 px up. The relayed steps in J13
    /// show this becomes a drag of (2, -1) with length 2.236, and a release of (-2, 1) scaled by
    /// that length, about (-4.47, 2.24).
    /// </summary>
    static readonly string[] OurMiss = { "down 960 540", "drag 1260 390", "up", "hit OutSide" };
    /// <summary>
    /// Bob's miss first moves the ball to (4, 0) with Shot and then replays the same drag our miss
    /// makes, so both sides launch with the same velocity.
    /// </summary>
    static readonly string[] BobMiss = { "rpc Shot 4 0", "rpc MouseDown 0 0", "rpc MouseDrag 2 -1 2.236", "rpc MouseUp -2 1 2.236", "hit OutSide" };

    /// <summary>Five turns each, in that order.</summary>
    static void Turns(string[] first, string[] second)
    {
        for (int shot = 0; shot < 5; shot++)
        {
            Game.Do(first);
            Game.Do(second);
        }
    }

    /// <summary>The same throw, through the net.</summary>
    static string[] Hit(string[] miss)
    {
        // Drops the trailing "hit OutSide" and appends the two passes and that hit again. OurMiss
        // thus becomes down, drag, up, pass Check, pass Duoi, hit OutSide, the sequence that
        // scores in J13.
        return miss.SkipLast(1).Concat(new[] { "pass Check", "pass Duoi", "hit OutSide" }).ToArray();
    }

    /// <summary>We host the room and Bob joins; the match runs once the loading clip has ended.</summary>
    static string Host(params string[] prefs)
    {
        // The prefs are handed to Game.Start before the menu loads; J14 seeds Gem=10 this way.
        Game.Start(prefs: prefs);
        // The 3 s wait lets the game reach the master server, as J11 checks, before multiplayer is
        // clicked. Bob's join starts the match, and touch turns on 1.2 s later, as J12 shows, so
        // callers can throw at once.
        return Game.Do("wait 3", "click MultiScript.ButtonMultiPlayer", "photon join Bob", "wait 1.2");
    }

    /// <summary>
    /// Score dots and the win-lose banner report their state through sprite names. In these matches
    /// sprDot0 is an unplayed dot, sprDot1 a basket and sprDot3 a miss.
    /// </summary>
    static string Sprite(string image)
    {
        return Game.Get<Image>(image).sprite.name;
    }

    [Fact]
    public void J11_MatchmakingWaitsUpToThirtySecondsForAnOpponent()
    {
        // Startup reaches the master server within 3 s, using the machine name as the player name.
        Game.Start();
        Game.Do("wait 3");
        Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);
        Assert.Equal(Environment.MachineName, PhotonNetwork.playerName);
        // Clicking multiplayer logs an analytics event, tries room0 first and starts the wait
        // timer at 00:00.
        string output = Game.Do("click MultiScript.ButtonMultiPlayer");
        Assert.Contains("[Firebase] LogEvent MultiClick", output);
        Assert.Contains("[Photon] JoinOrCreateRoom room0", output);
        Assert.True(Game.Active("cvMultiWait"));
        Assert.False(Game.Active("cvGameLoading"));
        Assert.Equal("00:00", Game.Text("txtTime"));
        Game.Do("wait 1");
        Assert.Equal("00:01", Game.Text("txtTime"));
        // After 30 s of waiting the room is still joined, and the next second leaves it. The limit
        // therefore falls between 30 and 31 s, and the timer stops at 00:31.
        Game.Do("wait 29");
        Assert.Equal(ClientState.Joined, PhotonNetwork.connectionStateDetailed);
        Assert.Contains("[Photon] LeaveRoom", Game.Do("wait 1"));
        Assert.Equal("00:31", Game.Text("txtTime"));
        Assert.False(Game.Active("cvMultiWait"));
        Assert.True(Game.Active("txtNotification"));
        Assert.Equal("Can not find the opponent! Please try again later!", Game.Text("txtNotification"));
        Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);
    }

    [Fact]
    public void MatchmakingHandlesCloseNetworkErrorsFullRoomsAndABusyServer()
    {
        Game.Start();
        // Closing the wait panel after 2 s freezes the timer at 00:02, even 5 s later, and drops
        // back to the master server.
        Game.Do("wait 3", "click MultiScript.ButtonMultiPlayer", "wait 2", "click MultiScript.ButtonMultiClose", "wait 5");
        Assert.Equal("00:02", Game.Text("txtTime"));
        Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);

        // After a failed connection, the next click reconnects with ConnectUsingSettings instead
        // of joining, and the network error is shown.
        Game.Do("photon connectfail");
        string output = Game.Do("click MultiScript.ButtonMultiPlayer");
        Assert.Equal("Network error! Please check your network and try again later!", Game.Text("txtNotification"));
        Assert.Contains("[Photon] ConnectUsingSettings basketball1.0", output);
        Assert.DoesNotContain("JoinOrCreateRoom", output);

        // With Ann and Ben already waiting, room0 is full, so room1 is tried next; a failed join
        // then moves on to room2.
        Game.Do("photon wait Ann room0", "photon wait Ben room0");
        output = Game.Do("click MultiScript.ButtonMultiPlayer");
        Assert.Contains("[Photon] JoinOrCreateRoom room1", output);
        Assert.Equal("room1", PhotonNetwork.room.Name);
        Assert.Contains("[Photon] JoinOrCreateRoom room2", Game.Do("photon joinfail"));

        // A busy-server reply closes the wait panel and leaves no room joined.
        Game.Do("photon busy");
        Assert.Equal("Sever too busy! Please try again later!", Game.Text("txtNotification"));
        Assert.False(Game.Active("cvMultiWait"));
        Assert.Null(PhotonNetwork.room);
    }

    [Fact]
    public void J12_TheMatchStartsWhenAnOpponentJoinsOrWhenWeJoinSecond()
    {
        Game.Start();
        // When we join first and Bob arrives, we send our ball type and a start message that
        // carries our machine name.
        string output = Game.Do("wait 3", "click MultiScript.ButtonMultiPlayer", "photon join Bob");
        Assert.Contains("[Photon] RPC SetBallType(0) to Others", output);
        Assert.Contains("[Photon] RPC OnOnStartClient([" + Environment.MachineName + ", ", output);
        Assert.False(Game.Active("cvMultiWait"));
        Assert.True(Game.Active("objGameMulti"));
        // txtOurName shows the opponent's name, and the first turn is ours.
        Assert.Equal("Bob", Game.Text("txtOurName"));
        Assert.Equal("Your Turn", Game.Text("txtTurn"));
        Assert.Equal("sprDot0", Sprite("tfOurDot4"));
        Vector3 ball = Game.Position("BallMulti");
        Assert.InRange(ball.x, 3f, 4.8f);
        Assert.InRange(ball.y, -1.7f, 1f);
        Assert.Contains("aim lineMulti: 15 dots enabled, hidden", Game.Do("show"));
        // Touch stays off until 1.2 s after the start. Then the 10 s turn clock counts down one
        // step per second.
        Assert.False(StaticScript.isTouch);
        Game.Do("wait 1.2");
        Assert.True(StaticScript.isTouch);
        Assert.Equal("10", Game.Text("txtTurnTime"));
        Game.Do("wait 1");
        Assert.Equal("9", Game.Text("txtTurnTime"));

        // Here Bob is already waiting, so we join second and send SelectedBall 2 as our type.
        // Bob's ball type 3 and his start position come from his rpc messages.
        Game.Start(prefs: "SelectedBall=2");
        Game.Do("wait 3", "photon wait Bob");
        Assert.Contains("[Photon] RPC SetBallType(2) to Others", Game.Do("click MultiScript.ButtonMultiPlayer"));
        Game.Do("rpc SetBallType 3", "rpc OnOnStartClient Bob 3.46 -0.5 3", "wait 1.2");
        Assert.Equal("Bob's Turn", Game.Text("txtTurn"));
        Assert.Equal(new Vector3(3.46f, -0.5f).ToString(), Game.Position("BallMulti").ToString());
        Assert.Equal("sprBall3", Game.Get<SpriteRenderer>("BallMulti").sprite.name);
        // During Bob's turn our own drag leaves the ball unsimulated, so it does not launch.
        Game.Do("down 960 540", "drag 1260 390", "up");
        Assert.False(Game.Get<Rigidbody2D>("BallMulti").simulated);
    }

    [Fact]
    public void J13_TurnsAreRelayedAndScored()
    {
        Host();
        // Game.Shoot makes the same drag as OurMiss. Each mouse step is sent to Bob by RPC, and
        // the launch is the reversed drag (-2, 1) times its 2.2361 length.
        string output = Game.Shoot();
        Assert.Contains("[Photon] RPC MouseDown([0, 0]) to Others", output);
        Assert.Contains("[Photon] RPC MouseDrag([2, -1, 2.2361]) to Others", output);
        Assert.Contains("[Photon] RPC MouseUp([-2, 1, 2.2361]) to Others", output);
        Assert.Equal(-4.47f, Game.Get<Rigidbody2D>("BallMulti").velocity.x, 2);
        // A basket sets our first dot to sprDot1, adds 1 to txtYourScore and passes the turn to
        // Bob.
        Game.Do("pass Check", "pass Duoi", "hit OutSide");
        Assert.Equal("sprDot1", Sprite("tfYourDot0"));
        Assert.Equal("1", Game.Text("txtYourScore"));
        Assert.Equal("Bob's Turn", Game.Text("txtTurn"));

        // Bob's Shot rpc moves the ball to his position and restarts the turn clock at 10.
        Game.Do("rpc Shot 4.2 -0.5", "wait 0.1");
        Assert.Equal(new Vector3(4.2f, -0.5f).ToString(), Game.Position("BallMulti").ToString());
        Assert.Equal("10", Game.Text("txtTurnTime"));
        // Replaying Bob's relayed drag here gives the same (-4.47, 2.24) velocity as our own
        // throw.
        Game.Do("rpc MouseDown 0 0", "rpc MouseDrag 2 -1 2.236", "rpc MouseUp -2 1 2.236");
        Rigidbody2D body = Game.Get<Rigidbody2D>("BallMulti");
        Assert.Equal(-4.47f, body.velocity.x, 2);
        Assert.Equal(2.24f, body.velocity.y, 2);
        // When Bob misses, his dot becomes sprDot3 and the turn comes back to us. We then
        // broadcast our new ball position, which lies in the 3 to 4.8 band, with a Shot RPC.
        output = Game.Do("hit OutSide");
        Assert.Equal("sprDot3", Sprite("tfOurDot0"));
        Assert.Equal("Your Turn", Game.Text("txtTurn"));
        Assert.Contains("[Photon] RPC Shot([", output);
        Assert.InRange(Game.Position("BallMulti").x, 3f, 4.8f);
    }

    [Fact]
    public void AMissedTurnPassesAndSilenceEndsTheMatch()
    {
        Host();
        // When our 10 s turn clock runs out, the turn counts as a miss (sprDot3) and passes to
        // Bob.
        Game.Do("wait 10");
        Assert.Equal("sprDot3", Sprite("tfYourDot0"));
        Assert.StartsWith("Bob", Game.Text("txtTurn"));
        // Bob then stays silent. At 24 s into his turn nothing has happened yet; by 25.5 s the
        // disconnect notice shows, the match closes to the menu and the room is left.
        Game.Do("wait 14");
        Assert.False(Game.Active("objTxtDisconect"));
        string output = Game.Do("wait 1.5");
        Assert.True(Game.Active("objTxtDisconect"));
        Assert.True(Game.Active("cvGameMenu"));
        Assert.False(Game.Active("objGameMulti"));
        Assert.Contains("[Photon] LeaveRoom", output);
        Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);
    }

    [Theory]
    [InlineData(3, 2, "sprWinLose0", 5, 1, "3:2")]
    [InlineData(1, 4, "sprWinLose2", 0, 0, "1:4")]
    [InlineData(2, 2, "sprWinLose1", 0, 0, "2:2")]
    public void J14_TheMatchEndsAfterFiveShotsEach(int ours, int bobs, string sprite, int gems, int wins, string score)
    {
        Host("Gem=10");
        for (int shot = 0; shot < 5; shot++)
        {
            Game.Do(shot < ours ? Hit(OurMiss) : OurMiss);
            // The game-over panel must stay hidden after our fifth throw and appear only once Bob
            // has thrown his fifth.
            Assert.False(Game.Active("cvGameOverMulti"));
            Game.Do(shot < bobs ? Hit(BobMiss) : BobMiss);
        }
        Assert.True(Game.Active("cvGameOverMulti"));
        Assert.Equal(sprite, Sprite("txtWinLoseOver"));
        Assert.Equal(score, Game.Text("txtScoreOverMulti"));
        // Gems start at 10 from Host's prefs, and the prize is checked both in memory and in
        // PlayerPrefs.
        Assert.Equal(10 + gems, StaticScript.gem);
        Assert.Equal(10 + gems, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(wins, PlayerPrefs.GetInt("Win"));
        Assert.False(StaticScript.isTouch);
    }

    [Theory]
    [InlineData(true, 5, 1)]
    [InlineData(false, 0, 0)]
    public void AnOpponentLeavingEndsTheMatchAsAWin(bool ahead, int gems, int wins)
    {
        Host();
        // When Bob leaves, we leave the room and win either way, shown by sprWinLose0 and the win
        // effect. Gems and the Win count rise only when we lead 1:0, not at 0:0.
        Game.Do(ahead ? Hit(OurMiss) : OurMiss);
        string output = Game.Do("photon leave");
        Assert.Contains("[Photon] LeaveRoom", output);
        Assert.True(Game.Active("cvGameOverMulti"));
        Assert.Equal("sprWinLose0", Sprite("txtWinLoseOver"));
        Assert.True(Game.Active("effWinMulti"));
        Assert.Equal(gems, StaticScript.gem);
        Assert.Equal(wins, PlayerPrefs.GetInt("Win"));
    }

    [Fact]
    public void J15_RematchInvitationsAndGoingHome()
    {
        Host();
        // A full match of misses on both sides reaches the game-over panel.
        Turns(OurMiss, BobMiss);
        // Two clicks on replay send only one Replay invitation.
        string output = Game.Do("click StaticScript.ButtonMultiOverReplay", "click StaticScript.ButtonMultiOverReplay");
        Assert.Single(output.Split('\n'), l => l.StartsWith("[Photon] RPC Replay() to Others"));
        // Bob's No answer is shown as a refusal naming him.
        Game.Do("rpc No");
        Assert.Equal("Bob do not accept your invitation!", Game.Text("txtAnswer"));

        // An incoming Replay opens the ask panel. Declining sends No, and the panel closes within
        // 1 s.
        Game.Do("rpc Replay");
        Assert.Equal("Bob invite you to fight again, do you accept?", Game.Text("txtAsk"));
        Assert.True(Game.Active("cvGameMultiOverAsk"));
        Assert.Contains("[Photon] RPC No() to Others", Game.Do("click StaticScript.ButtonMultiAskNo", "wait 1"));
        Assert.False(Game.Active("cvGameMultiOverAsk"));

        Game.Do("rpc Replay");
        // Accepting sends Yes with arguments and starts a new match on our turn. The dots are back
        // at sprDot0, and touch is on after 1.2 s.
        output = Game.Do("click StaticScript.ButtonMultiAskYes", "wait 1.2");
        Assert.Contains("[Photon] RPC Yes([", output);
        Assert.False(Game.Active("cvGameOverMulti"));
        Assert.Equal("Your Turn", Game.Text("txtTurn"));
        Assert.Equal("sprDot0", Sprite("tfYourDot0"));
        Assert.True(StaticScript.isTouch);

        // Home from the pause menu leaves the room and returns to the main menu.
        output = Game.Do("click StaticScript.ButtonMultiPause objSound2", "click StaticScript.ButtonMultiPauseHome", "wait 1");
        Assert.Contains("[Photon] LeaveRoom", output);
        Assert.True(Game.Active("cvGameMenu"));
        Assert.False(Game.Active("objGameMulti"));
        Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);
    }

    [Fact]
    public void AnAcceptedRematchPlaysOutThenHomeLeavesTheRoom()
    {
        Host();
        Turns(OurMiss, BobMiss);
        // After our invitation, Bob's Yes carries his ball position (4, 0.5), and the new match
        // opens on his turn.
        Game.Do("click StaticScript.ButtonMultiOverReplay", "rpc Yes 4 0.5", "wait 1.2");
        Assert.Equal("Bob's Turn", Game.Text("txtTurn"));
        Assert.Equal(new Vector3(4, 0.5f).ToString(), Game.Position("BallMulti").ToString());
        // Bob throws first in this match, so the turn lists swap order.
        Turns(BobMiss, OurMiss);
        // After the second match a new Replay invitation goes out, so the first invitation does
        // not block it.
        Assert.Contains("[Photon] RPC Replay() to Others", Game.Do("click StaticScript.ButtonMultiOverReplay"));
        // Home from the game-over panel leaves the room entirely, and the room becomes null.
        string output = Game.Do("click StaticScript.ButtonMultiOverHome", "wait 1");
        Assert.Contains("[Photon] LeaveRoom", output);
        Assert.True(Game.Active("cvGameMenu"));
        Assert.False(Game.Active("cvGameOverMulti"));
        Assert.Null(PhotonNetwork.room);
    }
}
