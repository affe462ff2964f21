using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests
{
    // J19 데이터: 클라우드 저장 → 값 바꿈 → 불러오기 = 저장한 값 (메모리와 이 기기의 저장 모두); 저장이 없으면 실패하고 그대로
    [Fact]
    public void CloudSaveThenLoadRestoresChangedValues()
    {
        var g = new Game();
        GoogleManager gm = Singleton<GoogleManager>.Instance;
        MyObject my = Game.My;
        gm.AutoLoad();
        Assert.True(gm.CloudFail && my.flagCloud);
        Assert.Equal(1000f, (float)my.money);

        my.money = 4321; my.SaveMoney();
        my.Grade2Count[1] = 4; my.SaveGrade2Count(1);
        my.isBuyPackage[2] = true; my.SaveIsBuyPackage(2);
        gm.AutoSave();
        Assert.True(gm.CloudSave && !gm.CloudFail);

        my.money = 1; my.SaveMoney();
        my.Grade2Count[1] = 0; my.SaveGrade2Count(1);
        my.isBuyPackage[2] = false; my.SaveIsBuyPackage(2);
        gm.AutoLoad();
        Assert.True(gm.CloudLoad && !gm.CloudFail);
        Assert.Equal((4321f, 4, true), ((float)my.money, my.Grade2Count[1], my.isBuyPackage[2]));
        Assert.Equal((4321f, 4, true), (SecurityPlayerPrefs.GetFloat("money", 0), SecurityPlayerPrefs.GetInt("grade2Count2", 0), SecurityPlayerPrefs.GetBool("isBuyPackage3", false)));
    }

    // J10: 결제 안 됨 → 아무것도 없음; 테스트가 결제를 켜면 패키지는 한 번만, 두 번째는 알림 32
    [Fact]
    public void PackageOnlyWhenPaidAndOnlyOnce()
    {
        var g = new Game();
        string log = g.Run("buy package.1", "buy heart.500");
        Assert.Contains("PaymentDeclined", log);
        Assert.Equal(0f, (float)Game.My.heart);
        Assert.False(Game.My.isBuyPackage[1]);
        try
        {
            StoreController.Paid = true;
            log = g.Run("buy package.1");
            Assert.Equal(2400f, (float)Game.My.heart);
            Assert.True(SecurityPlayerPrefs.GetBool("isBuyPackage2", false));
            Assert.Equal("2,400", Game.Text("dia_txt"));
            log = g.Run("buy package.1");
            Assert.Contains("[alarmpopup] 이미 구매했습니다.", log);
            Assert.Equal(2400f, (float)Game.My.heart);
        }
        finally
        {
            StoreController.Paid = false;
        }
    }
}
