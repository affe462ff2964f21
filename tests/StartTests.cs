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

    // J1: 로고 (로그인, 오프라인이면 버전 확인 없음) → 터치 → 로딩 → 로비, 저장된 재화가 보인다
    [Fact]
    public void TapOnLogoOpensLobbyWithSavedResources()
    {
        var g = new Game(() =>
        {
            SecurityPlayerPrefs.SetFloat("money", 2500);
            SecurityPlayerPrefs.SetFloat("heart", 1234567);
            SecurityPlayerPrefs.SetFloat("cubic", 77);
            SecurityPlayerPrefs.SetFloat("coupon", 42);
        }, false);
        g.Run("frames 10");
        Assert.Equal("LogoScene", Game.Scene);
        Assert.Equal("화면을 터치해주세요", Game.Text("loading_txt"));
        Assert.False(Game.Active("popuppanel"));
        Assert.Equal(2, Game.My.isPlatformLogin);

        string log = g.Run("tap", "frames 3");
        Assert.Contains("[scene] LoadingScene", log);
        Assert.Equal("LobbyScene", Game.Scene);
        Assert.Equal("2,500", Game.Text("gold_txt"));
        Assert.Equal("999,999+", Game.Text("dia_txt"));
        Assert.Equal("77", Game.Text("cubic_txt"));
        g.Run("press mixmenu_btn");
        Assert.Equal("42", Game.Text("ticketnum_txt"));
    }
}
