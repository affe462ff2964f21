// 로비 유닛: 뽑기, 정보/레벨업/판매, 조합, 부대, 종족 업그레이드, 보물
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary> 로비 테스트 도움: 경로(이름/자식번호/자식이름)로 오브젝트, 글, 켜짐, 그림 </summary>
static class L
{
    public static GameObject Obj(string _path)
    {
        string[] parts = _path.Split('/');
        GameObject go = GameObject.Find(parts[0]);
        for (int i = 1; i < parts.Length; i++)
            go = int.TryParse(parts[i], out int n) ? go.transform.GetChild(n).gameObject : go.transform.Find(parts[i]).gameObject;
        return go;
    }
    public static string Text(string _path) { return Obj(_path).GetComponent<Text>().text; }
    public static bool Active(string _path) { return Obj(_path).activeInHierarchy; }
    public static string Sprite(string _path) { return Obj(_path).GetComponent<Image>().sprite.name; }
    public static string Alarm { get { return Game.Active("alarmpopup") ? Game.Text("alarm_txt") : ""; } }
    public static void ClearAlarm() { GameObject.Find("alarmpopup").SetActive(false); }

    /// <summary> 튜토리얼과 첫 접속 이벤트(보상)를 지난 플레이어로 로비까지 </summary>
    public static Game Lobby(Action _more = null)
    {
        return new Game(() =>
        {
            SecurityPlayerPrefs.SetBool("lobbyTutorial", true);
            SecurityPlayerPrefs.SetBool("eventConnect1", true);
            _more?.Invoke();
        });
    }
}

public class LobbyUnitTests
{
    // ---------------------------------------------------------------- 뽑기

    [Fact]
    public void GachaX10SpendsTicketsAndAddsTenGrade1Units()
    {
        var g = L.Lobby(() => SecurityPlayerPrefs.SetFloat("coupon", 35));
        string o = g.Run("press 1_10_btn OnGachaButtonDown", "press yes_btn");

        Assert.Equal(5f, (float)Game.My.coupon);
        Assert.Equal("5", Game.Text("ticketnum_txt"));
        Assert.Equal(1 + 10, Game.My.Grade1Count.Sum());                        // 처음 가진 견습기사 1 + 10
        for (int i = 0; i < 3; i++)
            Assert.Equal(Game.My.Grade1Count[i] > 0 ? 1 : 0, Game.My.Grade1Lv[i]);
        Assert.Equal(0, Game.My.Grade2Count.Sum() + Game.My.Grade3Count.Sum());
        string[] names = { "견습기사", "고블린", "요정" };
        for (int i = 0; i < 10; i++) Assert.Contains(Game.Text("x10GachaText" + i), names);
        Assert.True(Game.Active("x10"));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void GachaRefusedWithTooFewTickets()
    {
        var g = L.Lobby(() => SecurityPlayerPrefs.SetFloat("coupon", 29));
        string o = g.Run("press 3_1_btn OnGachaButtonDown", "press yes_btn");
        Assert.Contains("[alarmpopup] 티켓이 부족합니다.", o);                      // 47
        Assert.Equal(29f, (float)Game.My.coupon);
        Assert.Equal(0, Game.My.Grade3Count.Sum());
        Assert.False(Game.Active("gachapanel"));

        // 한 번 더 뽑기도 같은 값을 지킨다
        g.Run("press 1_1_btn OnGachaButtonDown", "press yes_btn");                // 3장 → 26장
        L.ClearAlarm();
        o = g.Run("press 3_1_btn OnGachaButtonDown", "press onemoregacha_btn");
        Assert.Contains("티켓이 부족합니다.", L.Alarm);
        Assert.Equal(26f, (float)Game.My.coupon);
        Assert.Equal(0, Game.My.Grade3Count.Sum());
    }

    // ---------------------------------------------------------------- 정보, 레벨업, 판매

    [Fact]
    public void LevelUpForGoldAndCardsThenSell()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetInt("grade1Count1", 8);                        // 1 + 레벨1 조건 (7-1)*1 = 6장 + 1
            SecurityPlayerPrefs.SetInt("grade1Count3", 2);
            SecurityPlayerPrefs.SetInt("grade1Lv3", 1);
        });
        g.Run("press unitmenu_btn", "press unitmenu_content/0/0/2");           // 견습기사 정보
        Assert.Equal("견습기사", Game.Text("unitpanelname_txt"));
        Assert.Equal("200", Game.Text("unitpanellvupcost_txt"));
        Assert.Equal("7/6", Game.Text("unitpanelexp_txt"));

        g.Run("press unitpanellvup_btn");
        Assert.Equal(2, Game.My.Grade1Lv[0]);
        Assert.Equal(2, Game.My.Grade1Count[0]);
        Assert.Equal(800f, (float)Game.My.money);
        Assert.Equal("Lv : 2", Game.Text("unitlv_txt"));
        Assert.True(Game.Active("levelupbox"));

        g.Run("press unitmenu_content/2/0/2", "press unitsell_btn");            // 요정 (부대 밖) 판매
        Assert.Equal(1, Game.My.Grade1Count[2]);
        Assert.Equal(10f, (float)Game.My.coupon);
        Assert.Equal("판매되었습니다.", L.Alarm);
    }

    [Fact]
    public void LevelUpRefusedAtMaxLevelOrShortOfGoldOrCards()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetInt("grade1Count1", 30);
            SecurityPlayerPrefs.SetInt("grade1Lv1", 20);
            SecurityPlayerPrefs.SetInt("grade1Count2", 30);
            SecurityPlayerPrefs.SetInt("grade1Lv2", 6);                           // 비용 1*6*200 = 1200
            SecurityPlayerPrefs.SetInt("grade1Count3", 6);                        // 5 < (7-1)*1
            SecurityPlayerPrefs.SetInt("grade1Lv3", 1);
        });
        g.Run("press unitmenu_btn", "press unitmenu_content/0/0/2", "press unitpanellvup_btn");
        Assert.Equal("최대 레벨입니다.", L.Alarm);                   // 44
        Assert.Equal("MAX", Game.Text("unitpanelexp_txt"));
        g.Run("press unitmenu_content/1/0/2", "press unitpanellvup_btn");
        Assert.Equal("골드가 부족합니다.", L.Alarm);                  // 26
        g.Run("press unitmenu_content/2/0/2", "press unitpanellvup_btn");
        Assert.Equal("유닛 카드가 부족합니다.", L.Alarm);              // 22

        Assert.Equal(new[] { 20, 6, 1 }, Game.My.Grade1Lv.Take(3));
        Assert.Equal(new[] { 30, 30, 6 }, Game.My.Grade1Count.Take(3));
        Assert.Equal(1000f, (float)Game.My.money);
    }

    [Fact]
    public void SellRefusedForSquadUnitOrNoneOwned()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetInt("grade1Count3", 1);
            SecurityPlayerPrefs.SetInt("grade1Lv3", 1);
            SecurityPlayerPrefs.SetInt("groupB4", 3001);                           // 요정은 부대 B에
        });
        g.Run("press unitmenu_btn", "press unitmenu_content/2/0/2", "press unitsell_btn");
        Assert.Equal("부대에 배치된 유닛입니다.", L.Alarm);             // 88
        Assert.Equal(1, Game.My.Grade1Count[2]);

        Game.My.groupB[3] = 0;
        g.Run("press unitsell_btn");
        Assert.Equal(0, Game.My.Grade1Count[2]);
        g.Run("press unitsell_btn");                                            // 남은 카드 없음
        Assert.Equal("보유한 유닛이 없습니다.", L.Alarm);              // 85
        Assert.Equal(0, Game.My.Grade1Count[2]);
        Assert.Equal(10f, (float)Game.My.coupon);                               // 한 번만 팔림
    }

    [Fact]
    public void HighGradeSaleAsksFirstAndPays45Tickets()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetInt("grade4Count1", 1);
            SecurityPlayerPrefs.SetInt("grade4Lv1", 1);
        });
        g.Run("press unitmenu_btn", "press 4 OnUnitGradeButton", "press unitmenu_content/0/0/2", "press unitsell_btn");
        Assert.Equal("유닛을 판매하시겠습니까?", Game.Text("popup_txt"));
        Assert.Equal(1, Game.My.Grade4Count[0]);
        g.Run("press yes_btn");
        Assert.Equal(0, Game.My.Grade4Count[0]);
        Assert.Equal(9f + 45f, (float)Game.My.coupon);
        Assert.False(L.Active("unitmenu_content/0"));
    }

    // ---------------------------------------------------------------- 조합

    [Fact]
    public void MakeUnitFromMaterials()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetInt("grade1Count1", 3);                        // 궁수 = 견습기사 2 + 고블린 1
            SecurityPlayerPrefs.SetInt("grade1Count2", 1);
        });
        g.Run("press mixmenu_btn", "press 2 OnMixGradeButton");
        Assert.Equal("궁수", L.Text("unitmix_content/0/1"));
        Assert.Equal("3/2", L.Text("unitmix_content/0/2/0/1"));

        string o = g.Run("press unitmix_content/0", "press yes_btn");
        Assert.Equal(1, Game.My.Grade1Count[0]);
        Assert.Equal(0, Game.My.Grade1Count[1]);
        Assert.Equal(1, Game.My.Grade2Count[0]);
        Assert.Equal(1, Game.My.Grade2Lv[0]);
        Assert.Equal("궁수", Game.Text("gacha_txt"));
        Assert.True(Game.Active("gachabuybox"));
        Assert.Equal("1/2", L.Text("unitmix_content/0/2/0/1"));              // 슬롯도 새로
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void WithoutMaterialsMakingCostsGradeTimesFiveCubics()
    {
        var g = L.Lobby(() => SecurityPlayerPrefs.SetFloat("cubic", 14));
        g.Run("press mixmenu_btn", "press 1_1_btn OnGachaButtonDown", "press no_btn");        // 팝업 그림이 티켓으로 남은 뒤
        g.Run("press 3 OnMixGradeButton", "press unitmix_content/0");                          // 마법사 (3성), 재료 없음
        Assert.Equal("15", Game.Text("popupcost_txt"));
        Assert.Equal("ButtonIcon_9", L.Sprite("popupcost_img"));                              // 큐빅 그림
        g.Run("press yes_btn");
        Assert.Equal("큐빅이 부족합니다.", L.Alarm);                  // 17
        Assert.Equal(14f, (float)Game.My.cubic);
        Assert.Equal(0, Game.My.Grade3Count[0]);

        Game.My.cubic = 15;
        g.Run("press unitmix_content/0", "press yes_btn");
        Assert.Equal(0f, (float)Game.My.cubic);
        Assert.Equal(1, Game.My.Grade3Count[0]);
        Assert.Equal(1, Game.My.Grade1Count[0]);                                // 재료는 그대로
        Assert.Equal("0", Game.Text("cubic_txt"));
    }

    // ---------------------------------------------------------------- 부대

    [Fact]
    public void PutUnitsInAndOutOfSquads()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetInt("grade1Count3", 1);
            SecurityPlayerPrefs.SetInt("grade1Lv3", 1);
        });
        g.Run("press unitmenu_btn", "press unitmenu_content/2/0/3");            // 요정을 부대 A에
        Assert.Equal(new[] { 1001, 3001 }, Game.My.nowAttackerNum.Take(2));
        Assert.True(Game.Active("UnitSlotBox1"));
        Assert.Equal("Lv.1", L.Text("UnitSlotBox1/1"));

        g.Run("press UnitSlotBox0");                                            // 부대 슬롯에서 견습기사 빼기
        Assert.Equal(0, Game.My.nowAttackerNum[0]);
        Assert.False(Game.Active("UnitSlotBox0"));

        g.Run("press unitgroupb_btn", "press unitmenu_content/0/0/3");          // 부대 B에 견습기사
        Assert.Equal(2, Game.My.nowGroup);
        Assert.Equal(1001, Game.My.groupB[0]);
        Assert.Equal(0, Game.My.nowAttackerNum[0]);
        g.Run("press unitmenu_content/0/0/3");                                  // 다시 누르면 뺀다
        Assert.Equal(0, Game.My.groupB[0]);
    }

    [Fact]
    public void StageAndDungeonGroupPickTheSquadAndBuffShowsDamage()
    {
        var g = L.Lobby(() => SecurityPlayerPrefs.SetInt("groupC1", 3001));
        g.Run("press stagemenu_btn", "press 1 OnStageButton", "press stagegroupc_btn");
        Assert.Equal(3, Game.My.nowGroup);
        Assert.Equal(1, Game.My.nowUnitCount);
        Assert.Equal("fairy", L.Sprite("StageUnitSlot0"));

        g.Run("press dungeonmenu_btn", "press 2 OnDungeonButton", "press dungeongroupa_btn");
        Assert.Equal(1, Game.My.nowGroup);
        Assert.Equal("squire", L.Sprite("DungeonPopupUnit0"));

        g.Run("press buffdisplay_btn");
        Assert.Equal("10", Game.Text("totdamage_txt"));                          // 견습기사 Lv1 공격력
    }

    [Fact]
    public void FullSquadRefusesAnotherUnit()
    {
        var g = L.Lobby(() =>
        {
            for (int i = 1; i <= 10; i++) SecurityPlayerPrefs.SetInt("groupB" + i, 1001);
            SecurityPlayerPrefs.SetInt("grade1Count3", 1);
            SecurityPlayerPrefs.SetInt("grade1Lv3", 1);
        });
        g.Run("press unitmenu_btn", "press unitgroupb_btn", "press unitmenu_content/2/0/3");
        Assert.Equal("부대가 가득 찼습니다.", L.Alarm);                 // 23
        Assert.DoesNotContain(3001, Game.My.groupB);
    }

    // ---------------------------------------------------------------- 종족 업그레이드

    [Fact]
    public void TribeUpgradeForGold()
    {
        var g = L.Lobby(() => SecurityPlayerPrefs.SetFloat("money", 3000));
        g.Run("press upgrademenu_btn", "press tribe_btn");
        Assert.Equal("500", L.Text("HumanUpgradeBox0/0"));
        g.Run("press humanatk_btn OnUpgradeButton", "press orccri_btn OnUpgradeButton");
        Assert.Equal(1, Game.My.HumanUpgrade[0]);
        Assert.Equal(1, Game.My.OrcUpgrade[1]);
        Assert.Equal(1500f, (float)Game.My.money);
        Assert.Equal("1000", L.Text("HumanUpgradeBox0/0"));
        Assert.Equal("1", L.Text("HumanUpgradeBox0/2"));
        Assert.Equal("1,500", Game.Text("gold_txt"));
    }

    [Fact]
    public void UpgradeRefusedAtMaxOrShortOfGold()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetFloat("money", 9999);
            SecurityPlayerPrefs.SetInt("elfUpgrade3", 5);                          // 속도 최대 5
            SecurityPlayerPrefs.SetInt("elfUpgrade2", 9);                          // 다음 비용 1000*10
        });
        g.Run("press upgrademenu_btn", "press elfspeed_btn OnUpgradeButton");
        Assert.Equal("최대 레벨입니다.", L.Alarm);                   // 44
        Assert.Equal("Max", L.Text("ElfUpgradeBox2/0"));
        g.Run("press elfcri_btn OnUpgradeButton");
        Assert.Equal("골드가 부족합니다.", L.Alarm);                  // 26
        Assert.Equal(new[] { 0, 9, 5 }, Game.My.ElfUpgrade.Take(3));
        Assert.Equal(9999f, (float)Game.My.money);
    }

    // ---------------------------------------------------------------- 보물

    [Fact]
    public void TreasureGachaFor200Hearts()
    {
        var g = L.Lobby(() => SecurityPlayerPrefs.SetFloat("heart", 250));
        g.Run("press upgrademenu_btn", "press treasure_btn", "press treasuregacha_btn");
        Assert.Equal("200", Game.Text("popupcost_txt"));
        g.Run("press yes_btn");
        Assert.Equal(50f, (float)Game.My.heart);
        int num = Game.My.treasureNum[0];
        Assert.InRange(num, 1, 12);
        Assert.Equal(1, Game.My.treasureLv[num - 1]);
        Assert.Equal(1, Game.My.treasureLv.Sum());
        Assert.Equal("Lv.1", L.Text("upgradetreasurebox/0/2"));
        Assert.Equal(Game.Text("gacha_txt"), L.Text("upgradetreasurebox/0/1"));
    }

    [Fact]
    public void TreasureDrawRaisesOwnedLevelAndIsRefusedWhenShortOrAllMax()
    {
        var g = L.Lobby(() =>
        {
            SecurityPlayerPrefs.SetFloat("heart", 399);
            for (int i = 1; i <= 12; i++) SecurityPlayerPrefs.SetInt("treasureLv" + i, i == 3 ? 1 : 25);
            SecurityPlayerPrefs.SetInt("treasureNum1", 3);
        });
        g.Run("press upgrademenu_btn", "press treasure_btn", "press treasuregacha_btn", "press yes_btn");
        Assert.Equal(2, Game.My.treasureLv[2]);                                 // 남은 하나 (3번)
        Assert.Equal("Lv.2", L.Text("upgradetreasurebox/0/2"));
        Assert.Equal(199f, (float)Game.My.heart);

        g.Run("press treasuregacha_btn", "press yes_btn");
        Assert.Equal("하트가 부족합니다.", L.Alarm);                  // 27
        Assert.Equal(2, Game.My.treasureLv[2]);

        Game.My.heart = 500;
        Game.My.treasureLv[2] = 25;
        g.Run("press treasuregacha_btn", "press yes_btn");
        Assert.Equal("모든 보물이 최대 레벨입니다.", L.Alarm);           // 45
        Assert.Equal(500f, (float)Game.My.heart);
    }
}
