/*
 * Checks the menu and story mode by driving the game through Play and reading the screen lines and
 * component state that result. Each test starts a fresh game with cleared prefs, except where a
 * restart keeps them to check that mute settings persist. Story games start from a given seed, so
 * the AI's moves repeat from run to run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
    static MasterStory Story() => GameObject.Find("Story")?.GetComponent<MasterStory>();

    static void StartStory(int seed = 1)
    {
        Play.Start(seed: seed);
        Play.Do("story");
        Play.Run(0.1f);
    }

    [Theory]
    [InlineData("music", "musicMute", "MusicButton", "Music")]
    [InlineData("fx", "fxMute", "FxButton", "Effects")]
    public void AToggleMutesItsSourceSavesItAndIsRememberedOnTheNextStart(string command, string key, string button, string source)
    {
        Play.Start();
        Play.Do(command);
        Assert.True(Play.Saw("mute " + source));
        Assert.True(Play.Saw("sprite " + button + ": off"));
        Assert.Equal(1, PlayerPrefs.GetInt(key));

        Play.Start(keepPrefs: true);
        Assert.True(Play.Saw("mute " + source));
        Assert.True(Play.Saw("sprite " + button + ": off"));
        // On the restart the theme is heard only when the muted source is not Music.
        Assert.Equal(source != "Music", Play.Saw("sound Music: theme (loop)"));
        Play.Do(command);
        Assert.True(Play.Saw("unmute " + source));
        Assert.Equal(0, PlayerPrefs.GetInt(key));
    }

    [Fact]
    public void EscapeShowsTheExitDialogWhoseConfirmQuitsTheMenuAndLeavesTheStory()
    {
        Play.Start();
        // Before escape no quit button is shown, so the command fails; after escape, quitting from
        // the menu ends the application.
        Play.Do("quit");
        Assert.True(Play.Saw("quit: not on screen"));
        Play.Do("esc");
        Play.Run(0.1f);
        Play.Do("quit");
        Assert.True(Engine.HasQuit);

        StartStory();
        Play.Do("esc");
        Play.Run(0.1f);
        Assert.True(Play.Saw("show ExitDialog"));
        Play.Do("quit");
        Play.Run(0.1f);
        Assert.Null(Story());
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void TwoTapsInTheWindowShowVAndLetReloadCountABullet()
    {
        StartStory();
        Play.TapInWindow();
        Assert.True(Play.Saw("show V"));
        Assert.True(Play.Saw("sound Effects: tap_success"));
        // Both taps land inside their windows, so by the end no X has been shown.
        Play.TapInWindow();
        Play.RunUntilShown("Reload");
        Play.Do("reload");
        var hero = Story().players[0];
        // The bullet is counted some frames after the command, so the test waits for it.
        Play.RunUntil(() => hero.GetBulletNumber() == 1);
        Assert.Equal(PlayerState.Relode, hero.GetState());
        Assert.False(Play.Saw("show X"));
    }

    [Fact]
    public void ASecondTapInTheWindowMisses()
    {
        StartStory();
        Play.TapInWindow();
        // Tapping again without waiting for a new tumbleweed is the miss.
        Play.Do("tap");
        Assert.True(Play.Saw("show X"));
        Assert.True(Play.Saw("sound Effects: tap_fail"));
    }

    [Fact]
    public void ATapOutsideTheWindowLocksTheActionsAndCountsAsFailed()
    {
        StartStory();
        // Tapping as soon as the tumbleweed appears falls outside the window.
        Play.RunUntil(() => Play.Tumbleweed() != null);
        Play.Do("tap");
        Assert.True(Play.Saw("show X"));
        Assert.True(Play.Saw("sound Effects: tap_fail"));
        Play.RunUntilShown("Reload");
        Play.Do("reload");
        // Even though Reload exists, the command is refused; the round then ends with choose_fail
        // and the hero marked Failed.
        Assert.True(Play.Saw("reload: not on screen"));
        Play.RunUntil(() => Play.Saw("sound Effects: choose_fail"));
        Assert.Equal(PlayerState.Failed, Story().players[0].GetState());
    }

    [Fact]
    public void TheSeededAiReloadsThenShootsItsOnlyBulletAndHurtsTheHero()
    {
        // With seed 3 the AI reloads first and then shoots its one bullet, taking the hero from 3
        // to 2 health.
        StartStory(seed: 3);
        var hero = Story().players[0];
        var ai = Story().players[1];
        Play.RunUntil(() => ai.GetBulletNumber() == 1);
        Assert.Equal(PlayerState.Relode, ai.GetState());
        Assert.Equal(3, hero.GetHealth());
        Play.RunUntil(() => hero.GetHealth() == 2);
        Assert.Equal(PlayerState.Shoot, ai.GetState());
        Assert.Equal(0, ai.GetBulletNumber());
        // One more second lets the shot's sounds and the heart's break animation play.
        Play.Run(1);
        Assert.True(Play.Saw("sound GunslingerImage: shot"));
        Assert.True(Play.Saw("sound HeroImage: hit"));
        Assert.True(Play.Saw("anim Heart(Clone): Break"));
        Assert.True(Play.Saw("hide Heart(Clone)"));
    }

    [Fact]
    public void HeartsSit11ApartEachWayAndTheLastShownBreaks()
    {
        StartStory();
        Play.RunUntilShown("StartMSG");
        // Hero hearts step +11 from 0 and gunslinger hearts step -11, with three and two of them
        // here.
        float[] Xs(string location) => GameObject.Find(location).transform.Cast<Transform>().Select(t => t.localPosition.x).ToArray();
        Assert.Equal(new[] { 0f, 11, 22 }, Xs("HeroHearts"));
        Assert.Equal(new[] { 0f, -11 }, Xs("GunslingerHearts"));
        // Losing one health hides the heart at 22, the last of the shown ones.
        Story().players[0].decreaseHealth();
        Play.Run(1);
        Assert.Equal(new[] { 0f, 11 }, GameObject.Find("HeroHearts").transform.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf).Select(t => t.localPosition.x));
    }

    [Fact]
    public void AVictoryLoadsTheNextLevelAndTheFifthReturnsToTheMenu()
    {
        StartStory();
        var first = Story();
        first.players[1].setHealth(0);
        // A win replaces the story object, so waiting for a new one waits for the next level.
        Play.RunUntil(() => Story() != null && Story() != first);
        Assert.True(Play.Saw("show VictoryImage"));
        Assert.Equal(new[] { 3, 3 }, Story().players.Select(p => p.GetHealth()));
        Play.RunUntil(() => Play.Tumbleweed() != null);
        // Level 2 gives both sides 3 health and a tumbleweed speed of 6.
        Assert.Equal(6, Play.Tumbleweed().speed);
        // Three more wins take level 2 to level 5, where the hero has 1 health and the gunslinger
        // 2; a win there returns to the menu.
        for (var level = 3; level <= 5; level++)
        {
            GameOptions.singleton.WonLevel();
            Play.Run(0.1f);
        }
        Assert.Equal(new[] { 1, 2 }, Story().players.Select(p => p.GetHealth()));
        GameOptions.singleton.WonLevel();
        Play.Run(0.1f);
        Assert.Null(Story());
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void ADefeatReturnsToTheMenu()
    {
        StartStory();
        Story().players[0].setHealth(0);
        Play.RunUntilShown("DefeatImage");
        Play.RunUntilShown("Menu");
        Assert.Null(Story());
    }

    [Fact]
    public void RandomizedEffectPlaysOneOfItsClipsAtAPitchInRange()
    {
        Play.Start();
        // RandomizeSfx must put one of the given clips on efxSource with a pitch from 0.95 to 1.05
        // and report it as played.
        var clips = new[] { new AudioClip("a"), new AudioClip("b") };
        SoundManager.instance.RandomizeSfx(clips);
        var source = SoundManager.instance.efxSource;
        Assert.Contains(source.clip, clips);
        Assert.InRange(source.pitch, 0.95f, 1.05f);
        Assert.True(Play.Saw("sound Effects: " + source.clip.name));
    }
}
