using System.Linq;
using Xunit;

public class AiTests
{
    /// <summary>The seeds are ones whose draws stay at or below the hardness, so no random move is made.</summary>
    static PlayerState[] Answers(int hard, int seed, params int[] playerChoices)
    {
        UnityEngine.Random.InitState(seed);
        var ai = new AI(hard);
        return playerChoices.Select(choice =>
        {
            ai.Turn(choice);
            return ai.getChoice();
        }).ToArray();
    }

    [Fact]
    public void EasyReloadsWhileThePlayerIsLoadedAndShootsOnceThePlayerIsEmpty()
    {
        // The player fails, reloads, shoots, then evades.
        Assert.Equal(new[] { PlayerState.Relode, PlayerState.Relode, PlayerState.Shoot, PlayerState.Relode },
            Answers(50, 9, 0, 1, 3, 2));
    }

    [Fact]
    public void ThinkerWithFullLifeShootsWhenLoadedElseReloads()
    {
        Assert.Equal(new[] { PlayerState.Relode, PlayerState.Shoot, PlayerState.Relode },
            Answers(80, 1, 0, 0, 0));
    }

    [Fact]
    public void AShotWithNoBulletSpendsNoneOnEitherSideAndTheNextLoadedShotIsSignalled()
    {
        // Seed 65: a random shot with no bullet, then Easy; the player shoots empty, then fails.
        UnityEngine.Random.InitState(65);
        var ai = new AI(50);
        var shots = new[] { 0, 3, 0 }.Select(choice =>
        {
            ai.Turn(choice);
            return (ai.getChoice(), ai.IsAIShot());
        });
        Assert.Equal(new[] { (PlayerState.Shoot, false), (PlayerState.Relode, false), (PlayerState.Shoot, true) }, shots);
    }
}
