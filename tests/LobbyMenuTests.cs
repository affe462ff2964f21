// 로비 메뉴: 퀘스트, 건물, 도감/스킬, 스테이지, 던전, 설정, 쿠폰, 구글 계정, 타이머, 첫 튜토리얼
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LobbyMenuTests
{
    static void Set(string _key, float _value) { SecurityPlayerPrefs.SetFloat(_key, _value); }
    static void SetI(string _key, int _value) { SecurityPlayerPrefs.SetInt(_key, _value); }
    static string Alarm(string _text) { return "[alarmpopup] " + _text; }

    // ---------------------------------------------------------------- 퀘스트

    [Fact]
    public void QuestCountsGachaAndPaysHeartsWhenFinished()
    {
        var g = new Game(() => Set("coupon", 300));
        g.Run("press 3_10_btn OnGachaButtonDown", "press yes_btn");          // 3성 10장 → 퀘스트 3 +10
        Assert.Contains("\"10/10\"", g.Run("press questmenu_btn", "show QuestSlot2/2"));
        Assert.Contains(Alarm("퀘스트 보상을 받았습니다."), g.Run("press 3 OnQuestButton"));
        Assert.Equal(10f, (float)Game.My.heart);
        Assert.Equal(0f, Game.My.questCount[2]);
        Assert.Contains(Alarm("조건을 만족하지 않습니다."), g.Run("press 1 OnQuestButton"));   // 0/20
        Assert.Equal(10f, (float)Game.My.heart);
    }

    [Fact]
    public void QuestRewardTableTreasureBonusAndCarryOver()
    {
        var g = new Game(() => { Set("questCount1", 25); Set("questCount10", 1); SetI("treasureLv5", 100); });
        g.Run("press 1 OnQuestButton", "press 10 OnQuestButton");
        Assert.Equal(3 + 2 + 10 + 4, (float)Game.My.heart);                  // 보물 5: 5 이하 +2, 그 위 +4
        Assert.Equal(5f, Game.My.questCount[0]);                              // 넘친 만큼 남는다
    }

    // ---------------------------------------------------------------- 건물

    [Fact]
    public void BuildingBoughtFromListAndPlacedInSlot()
    {
        var g = new Game(() => Set("cubic", 100));
        g.Run("press build_btn", "press 2 OnBuildButtonDown", "press buildlist/0");   // 빈 칸 → 목록 → 인간 훈련소
        Assert.Equal("인간 훈련소", Game.Text("buildinfoname_txt"));
        Assert.Contains(Alarm("완료되었습니다."), g.Run("press buildupgrade_btn"));   // 0 → 1: 4 큐빅
        Assert.Equal(96f, (float)Game.My.cubic);
        Assert.Equal(1, Game.My.buildLv[1]);
        Assert.Equal("8", Game.Text("buildupgradecost_txt"));
        g.Run("press buildchange_btn");
        Assert.Equal(2, Game.My.nowBuildNum[2]);
        Assert.Equal(2, PlayerPrefs.GetInt("nowBuildNum3", 0));
    }

    [Fact]
    public void BuildingUpgradeRefusals()
    {
        var g = new Game(() => { Set("cubic", 5); SetI("buildLv1", 26); });
        Assert.Contains(Alarm("최대 레벨입니다."), g.Run("press build_btn", "press 0 OnBuildButtonDown", "press buildupgrade_btn"));
        Assert.Contains(Alarm("큐빅이 부족합니다."), g.Run("press 1 OnBuildButtonDown", "press buildupgrade_btn"));   // 폭발탑 1 → 2: 6
        Assert.Contains(Alarm("이미 배치된 건물입니다."), g.Run("press 3 OnBuildButtonDown", "press buildlist/6"));  // 폭발탑은 칸 1에
        Assert.Equal(5f, (float)Game.My.cubic);
        Assert.Equal(26, Game.My.buildLv[0]);
        Assert.Equal(1, Game.My.buildLv[7]);
    }

    // ---------------------------------------------------------------- 도감, 스킬

    [Fact]
    public void BookPageUnitInfoAndSkillPanels()
    {
        var g = new Game();
        g.Run("press book_btn", "press 3 OnBookButton");
        Assert.Contains("\"마법사\"", g.Run("show bookbox/0/1"));
        g.Run("press bookbox/0");
        Assert.True(Game.Active("unitpanel"));
        Assert.Equal("마법사", Game.Text("unitpanelname_txt"));
        g.Run("press SkillPanelSlot0");
        Assert.Equal("전체 공격", Game.Text("skillpanelname_txt"));
        Assert.Equal("공격력의 100%", Game.Text("skillpanelvalue_txt"));
        g.Run("press skillpanelexit_btn", "press 4 OnBookButton", "press bookbox/0", "press SkillPanelSlot0", "press SkillPanelSlot1");   // 기사의 두 번째 스킬
        Assert.Equal(new[] { "방어 약화3", "0.5 감소", "적의 방어력을 낮춥니다" },
            new[] { Game.Text("skillpanelname_txt"), Game.Text("skillpanelvalue_txt"), Game.Text("skillpanelinfo_txt") });
        g.Run("press skillpanelexit_btn", "press dungeonmenu_btn", "press 4 OnDungeonButton", "press 1015 OnSkillButton");  // 해골왕 스킬
        Assert.True(Game.Active("skillpanel"));
        Assert.Equal("보호막", Game.Text("skillpanelname_txt"));
        Assert.Equal("10%", Game.Text("skillpanelvalue_txt"));
    }

    // ---------------------------------------------------------------- 스테이지

    [Fact]
    public void StagePanelAndEntry()
    {
        var g = new Game();
        g.Run("press stagemenu_btn", "press stagenext_btn");
        Assert.Contains("\"31\"", g.Run("show 31"));
        g.Run("press stageprev_btn", "press 1 OnStageButton");
        Assert.Equal(new[] { "1", "10", "0", "1", "110" },
            new[] { Game.Text("stage_txt"), Game.Text("stagehp_txt"), Game.Text("stagedef_txt"), Game.Text("stagespeed_txt"), Game.Text("stagemoney_txt") });
        g.Run("press stagein_btn", "frames 3");
        Assert.Equal("GameScene", Game.Scene);
        Assert.Equal(GameIndex.Normal, Game.My.gameMode);
        Assert.Equal(1, Game.My.nowStage);
        Assert.False(Game.My.repeat);
    }

    [Fact]
    public void StageEntryRefusals()
    {
        var g = new Game(() => { SetI("stage", 2); SetI("hardStage", 1); SetI("stageTime", 100); Set("heart", 10); });
        g.Run("press stagemenu_btn");
        Assert.Contains(Alarm("이전 스테이지를 먼저 클리어하세요."), g.Run("press 4 OnStageButton", "press stagein_btn"));
        Assert.Contains(Alarm("클리어한 스테이지만 반복할 수 있습니다."), g.Run("press infinitestagein_btn"));
        Assert.Contains("[popuppanel] 하트를 사용해 반복 모드를 시작하시겠습니까?", g.Run("press 2 OnStageButton", "press infinitestagein_btn"));
        Assert.Contains(Alarm("하트가 부족합니다."), g.Run("press yes_btn"));   // 반복 모드 20 하트
        g.Run("press hardstage_btn");
        Assert.Contains(Alarm("이미 클리어한 스테이지입니다."), g.Run("press 1 OnStageButton"));
        Assert.Contains(Alarm("아직 이용할 수 없습니다."), g.Run("press 2 OnStageButton", "press stagein_btn"));   // 하드 쿨타임
        Assert.Equal("LobbyScene", Game.Scene);
        Assert.Equal(10f, (float)Game.My.heart);
    }

    [Fact]
    public void HardStageEntryAndLastPage()
    {
        var g = new Game(() => { SetI("hardStage", 1); Set("heart", 30); SetI("stage", 1); });
        g.Run("press stagemenu_btn", "press hardstage_btn", "press 2 OnStageButton");
        Assert.Equal("1002", Game.Text("stage_txt"));
        g.Run("press stagein_btn", "frames 3");
        Assert.Equal("GameScene", Game.Scene);
        Assert.Equal(GameIndex.Hard, Game.My.gameMode);
        Assert.Equal(1002, Game.My.nowStage);

        g = new Game(() => SetI("hardStage", 60));                            // 하드 60개를 다 깬 뒤: 마지막 쪽 31–60
        g.Run("press stagemenu_btn", "press hardstage_btn");
        Assert.Contains("\"60\"", g.Run("show 60"));
        Assert.Contains(Alarm("이미 클리어한 스테이지입니다."), g.Run("press 60 OnStageButton"));
    }

    [Fact]
    public void RepeatModeCostsTwentyHearts()
    {
        var g = new Game(() => { SetI("stage", 3); Set("heart", 30); });
        g.Run("press stagemenu_btn", "press 3 OnStageButton", "press infinitestagein_btn", "press yes_btn", "frames 3");
        Assert.Equal("GameScene", Game.Scene);
        Assert.Equal(10f, (float)Game.My.heart);
        Assert.True(Game.My.repeat);
        Assert.Equal(3, Game.My.nowStage);
    }

    // ---------------------------------------------------------------- 보스 던전

    [Fact]
    public void DungeonConditionAndBossEntry()
    {
        var g = new Game();
        g.Run("press dungeonmenu_btn", "press 2 OnDungeonButton");
        Assert.Equal("킹슬라임", Game.Text("dungeonname_txt"));
        Assert.Equal("3,000", Game.Text("dungeonhp_txt"));
        Assert.Equal("20", Game.Text("dungeonreward1_txt"));
        g.Run("press tribe OnDungeonLvButton");
        Assert.Equal("중갑족 유닛만", Game.Text("dungeoncondition_txt"));
        Assert.Equal("40", Game.Text("dungeonreward1_txt"));
        g.Run("press dungeonin_btn", "frames 3");
        Assert.Equal("GameScene", Game.Scene);
        Assert.Equal(GameIndex.Boss, Game.My.gameMode);
        Assert.Equal(2, Game.My.nowStage);
        Assert.Equal(2, Game.My.dungeonCondition);
    }

    [Fact]
    public void DungeonCooldownAndSquadConditionRefused()
    {
        var g = new Game(() => { SetI("nowAttackerNum2", 2001); SetI("dungeonTime3", 100); });   // 오크 한 명, 던전 3 쿨타임
        Assert.Contains("\"1:40\"", g.Run("press dungeonmenu_btn", "show DungeonSlot2/7"));
        Assert.Contains(Alarm("아직 이용할 수 없습니다."), g.Run("press 3 OnDungeonButton", "press dungeonin_btn"));
        Assert.Contains("alarmpopup: inactive", g.Run("wait 1", "show alarmpopup"));    // 알림은 1초 뒤 닫힌다
        Assert.Contains(Alarm("아직 이용할 수 없습니다."), g.Run("press dungeonin_btn"));   // 같은 실수, 다시 알림
        Assert.Contains(Alarm("조건을 만족하지 않습니다."), g.Run("press 2 OnDungeonButton", "press tribe OnDungeonLvButton", "press dungeonin_btn"));
        Assert.Equal("LobbyScene", Game.Scene);
        g.Run("press 1 OnDungeonButton", "press dungeonin_btn", "frames 3");   // 던전 1 = 무한 모드
        Assert.Equal("GameScene", Game.Scene);
        Assert.Equal(GameIndex.infinite, Game.My.gameMode);
    }

    // ---------------------------------------------------------------- 설정

    [Fact]
    public void SettingsToggleHelpAndQuitPopup()
    {
        var g = new Game(() => SecurityPlayerPrefs.SetString("nowData", new DateTime(2020, 1, 1).ToString()));
        g.Run("press setting_btn", "press bgm_btn", "press effectsound_btn", "press canfieldclick_btn");
        Assert.True(Game.My.bgmMute && Game.My.effectSoundMute && !Game.My.canFieldClick);
        Assert.Equal(1, PlayerPrefs.GetInt("bgmMute", 0));
        Assert.Contains("SoundIcon_0", g.Run("show bgmbtn_img"));
        Assert.True(Game.Active("canfieldstop_img"));
        Assert.Contains("OpenURL: http://cafe.example/gamecommunity", g.Run("press cafe_btn"));
        g.Run("press help_btn");
        Assert.True(Game.Active("lobbytutorial"));
        g.Run("press tutorialnext_btn");
        Assert.True(Game.Active("gametutorial") && !Game.Active("lobbytutorial"));
        g.Run("press tutorialend_btn");
        Assert.False(Game.Active("tutorialpanel"));
        Assert.Contains("[popuppanel] 게임을 종료하시겠습니까?", g.Run("escape", "escape"));   // 설정 닫기, 종료 팝업
        // yes_btn은 저장(OnApplicationQuit) 뒤 프로세스를 끝낸다: 저장만 확인
        Assert.Equal(2020, DateTime.Parse(PlayerPrefs.GetString("nowData", "")).Year);
        g.Run("quit");
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("nowData", "")).Date);
    }

    // ---------------------------------------------------------------- 쿠폰

    [Fact]
    public void CouponRewardsOnceAndRefusesOthers()
    {
        var g = new Game();
        Assert.Contains(Alarm("쿠폰 번호를 입력하세요."), g.Run("press coupon_btn", "press couponok_btn"));
        Assert.Contains("[popuppanel] 보상을 받았습니다.", g.Run("type couponinput MixGold", "press couponok_btn"));
        Assert.Equal(11000f, (float)Game.My.money);
        Assert.True(PlayerPrefs.GetInt("useCoupon1", 0) == 1);
        Assert.Contains(Alarm("이미 사용한 쿠폰입니다."), g.Run("type couponinput mixgold", "press couponok_btn"));
        Assert.Contains(Alarm("잘못된 쿠폰입니다."), g.Run("type couponinput nothing", "press couponok_btn"));
        Assert.Equal(11000f, (float)Game.My.money);
    }

    // ---------------------------------------------------------------- 구글 계정

    [Fact]
    public void CloudSaveThenLoadRestoresLobby()
    {
        var g = new Game();
        Assert.Contains("[simplepanel] 저장되었습니다.", g.Run("press login_btn", "press setting_btn", "press save_btn", "press yes_btn", "frames 2"));
        Assert.Equal(2, Game.My.isPlatformLogin);
        g.Run("tap", "press coupon_btn", "type couponinput mixgold", "press couponok_btn");
        Assert.Equal(11000f, (float)Game.My.money);
        Assert.Contains("[simplepanel] 불러왔습니다.", g.Run("press load_btn", "press yes_btn", "frames 2"));
        g.Run("tap", "frames 3");                                             // 팝업을 닫으면 로비를 다시 연다
        Assert.Equal("LobbyScene", Game.Scene);
        Assert.Equal(1000f, (float)Game.My.money);
        Assert.Equal("1,000", Game.Text("gold_txt"));
        Assert.False(Game.My.useConpon[0]);
        string o = g.Run("press achievement_btn", "press ranking_btn");
        Assert.Contains("[Play Games] Achievements", o);
        Assert.Contains("[Play Games] Leaderboards", o);
    }

    [Fact]
    public void CloudSaveAndLoadFailures()
    {
        string saved = null;
        var g = new Game(() => saved = Path.Combine(Environment.GetEnvironmentVariable("MIXDEFENCE_SAVE"), "MixDefenceSave.savedgame"));
        Directory.CreateDirectory(saved);                                     // 저장 자리가 막힘
        Assert.Contains("[simplepanel] 저장에 실패했습니다.", g.Run("press save_btn", "press yes_btn", "frames 2"));
        g.Run("tap");
        Directory.Delete(saved);
        File.WriteAllText(saved, "not a save");
        Assert.Contains("[simplepanel] 불러오기에 실패했습니다.", g.Run("press load_btn", "press yes_btn", "frames 2"));
        g.Run("tap", "frames 3");
        Assert.Equal("LobbyScene", Game.Scene);
        Assert.Equal(1000f, (float)Game.My.money);
    }

    // ---------------------------------------------------------------- 타이머

    [Fact]
    public void TimersTickAndTimeAwayIsTakenOff()
    {
        var g = new Game(() =>
        {
            SetI("unitShopTime", 1000); SetI("stageTime", 150); SetI("goldAdTime", 500); SetI("dungeonTime2", 300);
            SecurityPlayerPrefs.SetString("nowData", DateTime.Now.AddSeconds(-100).ToString());
        });
        MyObject c = Game.My;
        Assert.InRange(c.unitShopTime, 897, 900);                             // 떠나 있던 100초
        Assert.InRange(c.dungeonTime[1], 197, 200);
        int shop = c.unitShopTime, stage = c.stageTime, gold = c.goldAdTime, dungeon = c.dungeonTime[1];
        g.Run("wait 3");
        Assert.Equal(new[] { shop - 3, stage - 3, gold - 3, dungeon - 3 }, new[] { c.unitShopTime, c.stageTime, c.goldAdTime, c.dungeonTime[1] });
        g.Run("pause");
        Assert.Equal(c.unitShopTime, PlayerPrefs.GetInt("unitShopTime", 0));
        SecurityPlayerPrefs.SetString("nowData", DateTime.Now.AddSeconds(-50).ToString());   // 50초 동안 나가 있음
        shop = c.unitShopTime; dungeon = c.dungeonTime[1];
        g.Run("resume");
        Assert.InRange(c.unitShopTime, shop - 52, shop - 50);
        Assert.InRange(c.dungeonTime[1], dungeon - 52, dungeon - 50);
    }

    // ---------------------------------------------------------------- 첫 튜토리얼, 이벤트

    [Fact]
    public void FirstRunTutorialThenEventPanel()
    {
        var g = new Game();
        Assert.True(Game.Active("starttutorialpanel") && Game.Active("StartTutorial0"));
        g.Run("tap", "tap", "tap", "tap", "tap", "tap", "tap");
        Assert.True(Game.Active("StartTutorial7"));
        Assert.False(Game.My.lobbyTutorial);
        g.Run("tap");
        Assert.False(Game.Active("starttutorialpanel"));
        Assert.True(Game.My.lobbyTutorial);
        Assert.True(Game.Active("eventpanel"));
        Assert.Equal(6000f, (float)Game.My.money);                            // 이벤트 5000 금화, 300 하트, 100 티켓
        Assert.Equal(300f, (float)Game.My.heart);
        g.Run("press eventok_btn");
        Assert.False(Game.Active("eventpanel"));
    }
}
