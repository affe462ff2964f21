// 로비 상점: 유닛 상점, 재화 상점, 인앱 패키지, 광고 보상
using System;
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

public class LobbyShopTests
{
    /// <summary> 상점에 기사/창투척병/엘프마법사(4성), 성직자/광전사(5성), 저격수(6성) </summary>
    static Game Shop(Action _more = null)
    {
        return L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetBool("first", false);
            int[] units = { 1004, 2004, 3004, 1005, 2005, 1006 };
            for (int i = 0; i < 6; i++) SecurityPlayerPrefs.SetInt("shopUnitNum" + (i + 1), units[i]);
            _more?.Invoke();
        });
    }

    // ---------------------------------------------------------------- 유닛 상점

    [Fact]
    public void BuyShopUnitAndTimerCountsDown()
    {
        var g = Shop(() => SecurityPlayerPrefs.SetFloat("money", 5000));
        g.Run("press shopmenu_btn", "press shopunit_btn");
        Assert.Equal("기사", L.Text("UnitShopSlot0/3"));
        Assert.Equal("2000", L.Text("UnitShopSlot0/1"));
        Assert.True(L.Active("UnitShopSlot5"));

        g.Run("press UnitShopSlot0/1");
        Assert.Equal("2000", Game.Text("popupcost_txt"));
        g.Run("press yes_btn");
        Assert.Equal(3000f, (float)Game.My.money);
        Assert.Equal(1, Game.My.Grade4Lv[0]);
        Assert.Equal(1, Game.My.Grade4Count[0]);                                // 유닛 메뉴에 보이는 카드
        Assert.Equal("-", L.Text("UnitShopSlot0/1"));
        g.Run("press UnitShopSlot0/1");
        Assert.Equal("이미 구매했습니다.", L.Alarm);                                // 32
        Assert.Equal(3000f, (float)Game.My.money);

        int before = Game.My.unitShopTime;
        g.Run("wait 3");
        int now = Game.My.unitShopTime;
        Assert.Equal(before - 3, now);
        Assert.Equal(now / 60 + ":" + now % 60, Game.Text("shopunittime_txt"));

        g.Run("press unitmenu_btn", "press 4 OnUnitGradeButton");
        Assert.True(L.Active("unitmenu_content/0"));
    }

    [Fact]
    public void TimerRunsOutThenRefreshIsFreeElseTenHearts()
    {
        var g = Shop(() => SecurityPlayerPrefs.SetFloat("heart", 15));
        g.Run("press shopmenu_btn", "press shopunit_btn");
        Game.My.unitShopTime = 2;
        g.Run("wait 3");
        Assert.True(Game.My.unitShopChange);
        Assert.Equal("지금", Game.Text("shopunittime_txt"));

        g.Run("press shopunitrefresh_btn");
        Assert.Equal("무료", Game.Text("popupcost_txt"));
        g.Run("press yes_btn");
        Assert.Equal(15f, (float)Game.My.heart);
        Assert.False(Game.My.unitShopChange);
        Assert.Equal(1800, Game.My.unitShopTime);
        Assert.Equal("30:00", Game.Text("shopunittime_txt"));
        Assert.Equal(6, Game.My.ShopUnitNum.Distinct().Count());
        for (int i = 0; i < 6; i++)
            Assert.Equal(Game.My.UnitDataMgr.GetTemplate((ushort)Game.My.ShopUnitNum[i]).Name, L.Text("UnitShopSlot" + i + "/3"));

        g.Run("press shopunitrefresh_btn");
        Assert.Equal("10", Game.Text("popupcost_txt"));
        g.Run("press yes_btn");
        Assert.Equal(5f, (float)Game.My.heart);
        g.Run("press shopunitrefresh_btn", "press yes_btn");
        Assert.Equal("하트가 부족합니다.", L.Alarm);                                // 27
        Assert.Equal(5f, (float)Game.My.heart);
    }

    [Fact]
    public void RestockOffersOnlyUnitsNotOwned()
    {
        var g = Shop(() =>
        {
            SecurityPlayerPrefs.SetFloat("heart", 10);
            for (int i = 1; i <= 3; i++) SecurityPlayerPrefs.SetInt("grade4Lv" + i, 1);
            SecurityPlayerPrefs.SetInt("grade5Lv1", 1);
        });
        g.Run("press shopmenu_btn", "press shopunit_btn", "press shopunitrefresh_btn", "press yes_btn");
        Assert.Equal(5, Game.My.shopUnitCount);
        Assert.Equal(new[] { 1006, 2005, 2006, 3005, 3006 }, Game.My.ShopUnitNum.Take(5).OrderBy(n => n));
        Assert.False(L.Active("UnitShopSlot5"));
    }

    [Fact]
    public void BuyRefusedWhenShortOfGoldOrHearts()
    {
        var g = Shop(() => { SecurityPlayerPrefs.SetFloat("money", 1999); SecurityPlayerPrefs.SetFloat("heart", 179); });
        g.Run("press shopmenu_btn", "press shopunit_btn", "press UnitShopSlot0/1", "press yes_btn");
        Assert.Equal("골드가 부족합니다.", L.Alarm);                                // 26
        g.Run("press UnitShopSlot5/1", "press yes_btn");                        // 저격수 6*30 = 180 하트
        Assert.Equal("하트가 부족합니다.", L.Alarm);                                // 27
        Assert.Equal(0, Game.My.Grade4Lv[0] + Game.My.Grade6Lv[0] + Game.My.Grade4Count[0] + Game.My.Grade6Count[0]);
        Assert.Equal(1999f, (float)Game.My.money);
        Assert.Equal(179f, (float)Game.My.heart);
        Assert.Equal("2000", L.Text("UnitShopSlot0/1"));
    }

    // ---------------------------------------------------------------- 재화 상점

    [Fact]
    public void ExchangeGoldHeartsAndTickets()
    {
        var g = L.Lobby(() => { SecurityPlayerPrefs.SetFloat("money", 2000); SecurityPlayerPrefs.SetFloat("heart", 150); });
        g.Run("press shopmenu_btn", "press shopgold_btn", "press ticket10buy_gold", "press yes_btn");
        Assert.Equal(1000f, (float)Game.My.money);
        Assert.Equal(19f, (float)Game.My.coupon);
        Assert.Equal("완료되었습니다.", L.Alarm);
        g.Run("press ticket70buy_heart", "press yes_btn");
        Assert.Equal(100f, (float)Game.My.heart);
        Assert.Equal(89f, (float)Game.My.coupon);
        g.Run("press gold1buy_heart", "press yes_btn");
        Assert.Equal(50f, (float)Game.My.heart);
        Assert.Equal(6000f, (float)Game.My.money);
        Assert.Equal("6,000", Game.Text("gold_txt"));
        Assert.Equal("50", Game.Text("dia_txt"));
    }

    [Fact]
    public void ExchangeRefusedWhenShortOrDeclined()
    {
        var g = L.Lobby(() => { SecurityPlayerPrefs.SetFloat("money", 19999); SecurityPlayerPrefs.SetFloat("heart", 199); });
        g.Run("press shopmenu_btn", "press shopgold_btn", "press ticket200buy_gold", "press yes_btn");
        Assert.Equal("골드가 부족합니다.", L.Alarm);                                // 26
        g.Run("press ticket350buy_heart", "press yes_btn");
        Assert.Equal("하트가 부족합니다.", L.Alarm);                                // 27
        L.ClearAlarm();
        Game.My.heart = 99;
        g.Run("press gold2buy_heart", "press yes_btn");
        Assert.Equal("하트가 부족합니다.", L.Alarm);
        g.Run("press ticket10buy_gold", "press no_btn");
        Assert.False(Game.Active("popuppanel"));
        Assert.Equal(19999f, (float)Game.My.money);
        Assert.Equal(99f, (float)Game.My.heart);
        Assert.Equal(9f, (float)Game.My.coupon);
    }

    // ---------------------------------------------------------------- 인앱 패키지

    [Fact]
    public void UnpaidPurchaseGrantsNothing()
    {
        var g = L.Lobby();
        string o = g.Run("buy package.start", "buy heart.500");
        Assert.Contains("PaymentDeclined", o);
        Assert.Equal(0f, (float)Game.My.heart);
        Assert.Equal(0f, (float)Game.My.cubic);
        Assert.False(Game.My.isBuyPackage[0]);
        Assert.True(Game.Active("bannerad"));
    }

    [Fact]
    public void PaidPackageGrantedOnceThenAlarm32()
    {
        var g = L.Lobby();
        try
        {
            StoreController.Paid = true;
            g.Run("buy package.start");
            Assert.Equal(300f, (float)Game.My.heart);
            Assert.Equal(200f, (float)Game.My.cubic);
            Assert.True(Game.My.isBuyPackage[0]);
            Assert.True(Game.Active("BlockPackage0"));
            Assert.False(Game.Active("bannerad"));
            Assert.Equal("300", Game.Text("dia_txt"));

            g.Run("buy package.start");
            Assert.Equal("이미 구매했습니다.", L.Alarm);                            // 32
            Assert.Equal(300f, (float)Game.My.heart);
            Assert.Equal(200f, (float)Game.My.cubic);

            g.Run("buy heart.500", "buy heart.500");                            // 하트 상품은 살 때마다
            Assert.Equal(1300f, (float)Game.My.heart);
        }
        finally { StoreController.Paid = false; }
    }

    // ---------------------------------------------------------------- 광고 보상

    [Fact]
    public void GoldAdRewardsAndStartsCooldown()
    {
        var g = L.Lobby();
        g.Run("press shopmenu_btn", "press shopgold_btn", "press ad_gold");
        Assert.Equal("광고를 보고 보상을 받으시겠습니까?", Game.Text("popup_txt"));
        g.Run("press yes_btn");                                                 // 광고 결과는 다음 프레임 (press의 프레임)
        Assert.Equal(2000f, (float)Game.My.money);
        Assert.Equal(900, Game.My.goldAdTime);
        Assert.Equal("보상을 받았습니다.", Game.Text("popup_txt"));
        Assert.Equal("15:00", Game.Text("goldadtime_txt"));

        g.Run("press no_btn", "press ad_gold");
        Assert.Equal("아직 이용할 수 없습니다.", L.Alarm);                           // 25
        Assert.False(Game.Active("popuppanel"));
        g.Run("wait 2");
        Assert.Equal(898, Game.My.goldAdTime);
        Assert.Equal(2000f, (float)Game.My.money);
    }

    [Fact]
    public void EachAdKindPaysItsRewardAndCooldown()
    {
        var g = L.Lobby();
        g.Run("press shopmenu_btn", "press shopgold_btn", "press ad_heart", "press yes_btn", "press no_btn");
        g.Run("press ad_cubic", "press yes_btn", "press no_btn");
        g.Run("press mixmenu_btn", "press ticketad_btn", "press yes_btn");
        Assert.Equal(20f, (float)Game.My.heart);
        Assert.Equal(3f, (float)Game.My.cubic);
        Assert.Equal(19f, (float)Game.My.coupon);
        Assert.Equal(1000f, (float)Game.My.money);
        Assert.Equal(new[] { 0, 900, 900, 450 }, new[] { Game.My.goldAdTime, Game.My.heartAdTime, Game.My.cubicAdTime, Game.My.couponAdTime });
        Assert.Equal("7:30", Game.Text("ticketadtime_txt"));
        Assert.Equal("19", Game.Text("ticketnum_txt"));
    }

    [Fact]
    public void BannerShownUnlessStartPackageBought()
    {
        L.Lobby();
        Assert.True(Game.Active("bannerad"));
        L.Lobby(() => SecurityPlayerPrefs.SetBool("isBuyPackage1", true));
        Assert.False(Game.Active("bannerad"));
    }
}
