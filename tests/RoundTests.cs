/*
 * Plays one round per test with Session.Reach, which grows the stick by the target minus the pivot
 * and then waits. Targets are taken from the stands parsed out of the hero line. The tests then
 * check the score, the printed effects and the hero's height.
 */
using System.Linq;
using Xunit;

/// <summary>
/// One round each: the stick judged against the next stand.
/// </summary>
public class RoundTests
{
    [Fact]
    public void PerfectScoresTwoWithFireworksAndThePerfectText()
    {
        using var session = new Session().Play();
        var next = session.Stands[1];
        // Aiming at the middle of the perfect mark lands inside it, which scores 2 instead of 1.
        var output = session.Reach((next.perfectMin + next.perfectMax) / 2, 2f);
        Assert.Equal("2", session.Score);
        Assert.Contains("particles ", output);
        Assert.Contains("perfect_text \"Perfect!\"", session.Line("texts"));
    }

    [Fact]
    public void TooShortFallsAndLaterTouchesAreIgnored()
    {
        using var session = new Session().Play();
        // Fall aims 0.3 short of the next stand's near edge.
        var output = session.Fall();
        Assert.Contains("result_score \"0\"", session.Line("texts"));
        Assert.Contains("animator Hero: idle", output);
        Assert.Equal(-5.5f, session.HeroY, 2);
        Assert.Contains("video_button", session.Line("buttons"));

        // Once the hero has fallen, a new touch starts no punch.
        Assert.DoesNotContain("punch", session.Run("touch 1", "wait 1"));
    }

    [Fact]
    public void TooLongFalls()
    {
        using var session = new Session().Play();
        // Overshooting the far edge by 0.3 also ends in a fall.
        session.Reach(session.Stands[1].max + 0.3f);
        Assert.Equal(-5.5f, session.HeroY, 2);
    }

    [Fact]
    public void TouchWhileTheHeroWalksIsIgnored()
    {
        using var session = new Session().Play();
        var next = session.Stands[1];
        // Aiming midway between the stand's edge and its perfect mark lands on the stand without a
        // perfect.
        var length = (next.min + next.perfectMin) / 2 - session.Pivot;
        // The second touch comes while the hero walks. It prints no second punch and leaves the
        // stick within 0.02 of the first length.
        var output = session.Run($"touch {length:0.000}", "touch 0.5");
        Assert.Single(output.Split('\n'), l => l.Contains("punch"));
        Assert.InRange(session.StickLength, length - 0.02f, length + 0.02f);
        session.Run("wait 3");
        Assert.Equal("1", session.Score);
    }

    [Fact]
    public void SeveralScoresKeepThreeStands()
    {
        using var session = new Session().Play();
        for (var score = 1; score <= 4; score++)
        {
            session.ScoreOne();
            Assert.Equal(score.ToString(), session.Score);
            Assert.Equal(3, session.Stands.Length);
        }
    }
}
