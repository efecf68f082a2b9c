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
        var next = session.Stands[1];
        session.Reach((next.min + next.perfectMin) / 2);
        Assert.Equal("1", session.Score);
    }
}
