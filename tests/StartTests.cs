using System;
using System.IO;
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

    // 로고 (로그인, 오프라인이면 버전 확인 없음) → 터치 → 로딩 → 로비, 저장된 재화가 보인다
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

        // 스토어 ($MIXDEFENCE_MARKET 파일)의 버전이 더 새로우면 업데이트 창, no_btn 뒤 터치로 로비
        try
        {
            g = new Game(() =>
            {
                string page = Path.Combine(Path.GetTempPath(), "mixdefence-market-" + Guid.NewGuid().ToString("N"));
                File.WriteAllText(page, "<div itemprop=\"softwareVersion\">1.0.9</div>" + new string(' ', 100));
                Environment.SetEnvironmentVariable("MIXDEFENCE_MARKET", page);
            }, false);
            Assert.Contains("[popuppanel] shown", g.Run("frames 5"));
            g.Run("press no_btn");
            Assert.False(Game.Active("popuppanel"));
            g.Run("tap", "frames 3");
            Assert.Equal("LobbyScene", Game.Scene);
        }
        finally { Environment.SetEnvironmentVariable("MIXDEFENCE_MARKET", null); }
    }
}
