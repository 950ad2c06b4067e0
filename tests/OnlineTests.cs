/*
 * Drives the online mode end to end through Play, with the host and a second player (commands
 * prefixed "p2") in one process. Host starts a fresh game, hosts a room and has the second player
 * list rooms. Join then joins that room and waits for the first tumbleweed, which marks play as
 * started. Round plays one exchange and runs frames until it has resolved. Tests then check the
 * screen lines Play recorded, player health and ammo, and where the game returns.
 */
using System.Linq;
using TapTapShoot;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Gives null once the Showdown object is gone, which Round's wait and the last checks allow
    /// for.
    /// </summary>
    static ShowdownManager Showdown() => GameObject.Find("Showdown")?.GetComponent<ShowdownManager>();

    /// <summary>
    /// Running 0.1 s after hosting lets the room exist before the second player lists rooms; the
    /// returned match name is what p2 joins by.
    /// </summary>
    static string Host()
    {
        Play.Start();
        Play.Do("host");
        Play.Run(0.1f);
        Play.Do("p2 find");
        Play.Run(0.1f);
        return GameOptions.singleton.currentMatchName;
    }

    static void Join()
    {
        Play.Do("p2 join " + Host());
        Play.RunUntil(() => Play.Tumbleweed() != null);
    }

    /// <summary>One round: the host taps well and chooses, or misses and fails when hostChoice is null.</summary>
    static void Round(string hostChoice, string secondChoice)
    {
        // The round number is read first so the wait below can end when it grows; the wait also
        // ends on a result message or when the showdown is gone, so the last round of a game does
        // not time out.
        var round = Showdown().roundNumber;
        if (hostChoice != null)
        {
            Play.TapInWindow();
            Play.TapInWindow();
            // The choice buttons are named with a capital letter, so "reload" waits for "Reload".
            Play.RunUntilShown(char.ToUpper(hostChoice[0]) + hostChoice.Substring(1));
            Play.Do(hostChoice);
        }
        Play.Do("p2 " + secondChoice);
        Play.RunUntil(() => Showdown() == null || Showdown().roundNumber > round || Showdown().winMSG.activeSelf || Showdown().lostMSG.activeSelf);
    }

    [Fact]
    public void HostingShowsTheRoomNameWhileWaitingAndListsTheRoom()
    {
        var name = Host();
        // Room names are three digits, each from 1 to 9.
        Assert.Matches("^[1-9]{3}$", name);
        Assert.True(Play.Saw("scene Showdown"));
        Assert.True(Play.Saw("show WaitingMSG"));
        Assert.True(Play.Saw("text RoomName: " + name));
        Assert.True(Play.Saw("text P2RoomNameText: " + name));
    }

    [Fact]
    public void JoiningStartsTheGameWithHeartsOnBothSides()
    {
        Join();
        Assert.True(Play.Saw("hide WaitingMSG"));
        Assert.True(Play.Saw("show ReadyMSG"));
        Assert.True(Play.Saw("show StartMSG"));
        Assert.Equal(3, GameObject.Find("PlayerHearts").transform.Cast<Transform>().Count());
        Assert.Equal(3, GameObject.Find("EnemyHearts").transform.Cast<Transform>().Count());
        Assert.Equal(2, Showdown().players.Count);
    }

    [Fact]
    public void ACancelledRoomIsNoLongerListedAndItsStaleItemFailsToJoin()
    {
        var name = Host();
        Play.Do("cancel");
        // The cancelled room's item is still listed, so the join is tried and fails; after 2.1 s
        // the list no longer shows it.
        Play.Do("p2 join " + name);
        Assert.Contains("error: Join match failed", Play.Log);
        Assert.Single(Showdown().players);
        Play.Run(2.1f);
        Play.Do("p2 join " + name);
        Assert.True(Play.Saw("p2 join " + name + ": not on screen"));
    }

    [Fact]
    public void ALoadedShotHurtsTheReloaderAndAGameToZeroHealthEndsInTheMenu()
    {
        Join();
        var host = Showdown().localPlayer;
        var second = Showdown().players.Single(p => p != host);
        Round("reload", "reload");
        Round("reload", "shoot");
        // The host reloaded twice, and the second player reloaded and then shot its one bullet at
        // the reloading host: health 3 to 2, ammo 2 and 0.
        Assert.Equal(new[] { 2, 3 }, new[] { host.health, second.health });
        Assert.Equal(new[] { 2, 0 }, new[] { host.ammo, second.ammo });
        Play.Run(1);
        Assert.Equal(2, GameObject.Find("PlayerHearts").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.True(Play.Saw("sound EnemyImage: shot"));
        Assert.True(Play.Saw("sound PlayerImage: hit"));

        // The host now misses every round, so two more loaded shots take it from 2 to 0 health and
        // the game is lost.
        Round(null, "reload");
        Round(null, "shoot");
        Round(null, "reload");
        Round(null, "shoot");
        Assert.True(Play.Saw("show LostMSG"));
        Assert.True(Play.Saw("anim PlayerImage: Win False"));
        Assert.True(Play.Saw("anim EnemyImage: Win True"));
        Play.RunUntilShown("Menu");
        Assert.Null(Showdown());
    }

    [Fact]
    public void QuittingTheShowdownStopsTheHostAndReturnsToTheMenu()
    {
        var name = Host();
        // Escape opens the exit dialog, and quitting from it stops the host, so the room can no
        // longer be joined.
        Play.Do("esc");
        Play.Run(0.1f);
        Play.Do("quit");
        Play.Run(2.1f);
        Assert.NotNull(GameObject.Find("Menu"));
        Play.Do("p2 join " + name);
        Assert.True(Play.Saw("p2 join " + name + ": not on screen"));
    }
}
