using Xunit;

public class PlayerTests
{
    [Fact]
    public void TitleThenGameThenAScoreOfOne()
    {
        using var session = new Session();
        Assert.Contains("play_button", session.Line("buttons"));
        session.Play();
        Assert.Equal("0", session.Score);
        Assert.Equal(3, session.Stands.Length);
        session.ScoreOne();
        Assert.Equal("1", session.Score);

        // The stands shifted, the stick and hero are back at the pivot, the tutorial is gone.
        Assert.Equal(3, session.Stands.Length);
        Assert.Equal(session.Pivot, session.Stands[0].max, 2);
        Assert.Equal(0f, session.StickLength);
        Assert.Equal(session.Pivot - 0.1f, session.HeroX, 2);
        Assert.DoesNotContain("tutorial", session.Line("texts"));
    }
}
