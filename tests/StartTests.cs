using Xunit;

public class StartTests
{
    [Fact]
    public void LobbyShowsSavedGold()
    {
        new Game(() => SecurityPlayerPrefs.SetFloat("money", 12345));
        Assert.Equal("LobbyScene", Game.Scene);
        Assert.Equal("12,345", Game.Text("gold_txt"));
    }
}
