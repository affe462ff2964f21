using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    /// <summary> 저장을 만들어 로비에서 시작: 튜토리얼 끝, 분대 A에 _squad (각 유닛 레벨 _lv) </summary>
    static Game Start(int[] _squad, int _lv = 1, Action _more = null, bool _tutorial = true)
    {
        return new Game(() =>
        {
            SecurityPlayerPrefs.SetBool("gameTutorial", _tutorial);
            for (int i = 0; i < _squad.Length; i++)
            {
                SecurityPlayerPrefs.SetInt("nowAttackerNum" + (i + 1), _squad[i]);
                SecurityPlayerPrefs.SetInt("grade" + _squad[i] % 1000 + "Lv" + _squad[i] / 1000, _lv);   // 1002 → grade2Lv1
            }
            _more?.Invoke();
        });
    }

    static string EnterStage(Game _g, int _stage, bool _hard = false)
    {
        return _g.Run("press stagemenu_btn", _hard ? "press hardstage_btn" : "# normal", "press " + _stage + " OnStageButton", "press stagein_btn", "frames 3");
    }

    static string EnterDungeon(Game _g, int _dungeon)
    {
        return _g.Run("press dungeonmenu_btn", "press " + _dungeon + " OnDungeonButton", "press dungeonin_btn", "frames 3");
    }

    /// <summary> 조건이 될 때까지 게임 시간 1초씩 (최대 _max초) </summary>
    static void WaitFor(Game _g, Func<bool> _done, int _max = 60)
    {
        for (int i = 0; i < _max && !_done(); i++) _g.Run("wait 1");
        Assert.True(_done(), "timed out");
    }

    static GameManager GM { get { return GameManager.Instance; } }
    static int KillCount { get { return (int)typeof(GameManager).GetField("killCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GM); } }
    static Character[] Units { get { return GM.InGameUnit.Select(u => u.GetComponent<Character>()).ToArray(); } }
    static Monster[] Monsters { get { return Enumerable.Range(0, MonsterPool.Instance.transform.childCount)
        .Select(i => MonsterPool.Instance.transform.GetChild(i).GetComponent<Monster>()).Where(m => m.gameObject.activeSelf).ToArray(); } }
    static string SaveDir { get { return Environment.GetEnvironmentVariable("MIXDEFENCE_SAVE"); } }

    // ---------------------------------------------------------------- 일

    [Fact]
    public void NormalStage_UnitsKillMonsters_ClearPaysAndSaves()
    {
        var g = Start(new[] { 1001 });
        EnterStage(g, 1);
        Assert.Equal("GameScene", Game.Scene);
        Assert.True(Game.Active("startpanel"));                 // 카운트다운
        g.Run("wait 6");
        Assert.True(KillCount > 0);                             // 견습기사가 사거리의 몬스터를 잡는다
        string o = g.Run("wait 45");
        Assert.Contains("[resultpanel] shown", o);
        Assert.True(Game.Active("clear_img"));
        Assert.Equal(40, KillCount);
        Assert.Equal("110", Game.Text("resultstagereward_txt"));
        Assert.Equal(1110f, (float)Game.My.money);
        Assert.Equal(10f, (float)Game.My.coupon);               // 처음 깬 스테이지: 티켓
        Assert.Equal(1, PlayerPrefs.GetInt("stage", 0));        // 진행 저장
        Assert.Equal(1110f, PlayerPrefs.GetFloat("money", 0));
    }

    [Theory]
    [InlineData(1002)]   // 원거리: 투사체 (RangeWeapon)
    [InlineData(1003)]   // 마법: 스킬 이펙트의 Hit (Skill.Hit)
    [InlineData(1005)]   // 채널링: 번개
    public void EachAttackTypeDamagesMonsters(int _unit)
    {
        var g = Start(new[] { _unit }, 5);
        EnterStage(g, 1);
        string o = g.Run("wait 10");
        Assert.DoesNotContain("Exception", o);
        Assert.True(KillCount > 0, "no kill by " + _unit);
    }

    [Fact]
    public void HardStage_FiveSubStagesClearPaysHeartsAndTickets()
    {
        var g = Start(Enumerable.Repeat(1007, 10).ToArray());      // 팔라딘 10
        EnterStage(g, 1, true);
        Assert.Equal("1", Game.Text("stage_txt"));
        Assert.True(Game.Active("SubStageIcon0"));
        Assert.False(Game.Active("SubStageIcon1"));
        g.Run("wait 25");
        Assert.Equal(2, GM.subStage);                              // 40마리를 다 잡으면 다음 서브스테이지
        string o = g.Run("wait 90");
        Assert.Contains("[resultpanel] shown", o);
        Assert.True(Game.Active("clear_img"));
        Assert.Equal(5, GM.subStage);
        Assert.True(Game.Active("SubStageIcon4"));
        Assert.Equal(5f, (float)Game.My.heart);                    // StageTemplate 1001: Money 5 → 하트, Ticket 5
        Assert.Equal(14f, (float)Game.My.coupon);
        Assert.Equal(1, PlayerPrefs.GetInt("hardStage", 0));
        Assert.InRange(PlayerPrefs.GetInt("stageTime", 0), 150, 180);   // 180초 대기 (그 뒤로 흐른다)
    }

    [Fact]
    public void BossDungeon_GaugeFallsToZero_RewardsAndCooldown()
    {
        var g = Start(Enumerable.Repeat(1007, 10).ToArray());
        EnterDungeon(g, 2);
        Assert.Equal("킹슬라임", Game.Text("stage_txt"));
        Assert.Equal("3,000/3,000", Game.Text("bosshpgauge_txt"));
        string o = g.Run("wait 15");
        Assert.Contains("[resultpanel] shown", o);
        Assert.Equal("0/3,000", Game.Text("bosshpgauge_txt"));
        Assert.Equal(0f, GameObject.Find("bosshpgauge_img").GetComponent<Image>().fillAmount);
        Assert.True(Game.Active("clear_img"));
        Assert.Equal(5000f, (float)Game.My.money);                  // RewardValue[1] 4000 골드
        Assert.Equal(20f, (float)Game.My.heart);                    // Reward[0] 2 → 하트 20
        Assert.InRange(PlayerPrefs.GetInt("dungeonTime2", 0), 590, 600);

        g = Start(new[] { 3001 });                                  // "double" (조건 3, 정예 3/1): 3성 이하 중갑족(1)만
        g.Run("press dungeonmenu_btn", "press 2 OnDungeonButton", "press double OnDungeonLvButton");
        Assert.Contains("[alarmpopup] 조건을 만족하지 않습니다.", g.Run("press dungeonin_btn"));   // 요정(3) 1성은 안 된다
        g = Start(Enumerable.Repeat(1002, 10).ToArray(), 300);
        g.Run("press dungeonmenu_btn", "press 2 OnDungeonButton", "press double OnDungeonLvButton");
        float heart = float.Parse(Game.Text("dungeonreward1_txt")), gold = float.Parse(Game.Text("dungeonreward2_txt"));
        Assert.Contains("[resultpanel] shown", g.Run("press dungeonin_btn", "frames 3", "wait 30"));
        Assert.Equal(3, Game.My.dungeonCondition);
        Assert.Equal(1000f + gold, (float)Game.My.money);              // 패널이 보인 보상 그대로
        Assert.Equal(heart, (float)Game.My.heart);
        Assert.Equal(gold.ToString(), Game.Text("resultbossreward_txt"));
    }

    [Fact]
    public void Infinite_KillCountRisingHp_ScoreReported()
    {
        var g = Start(new[] { 1007 });
        EnterDungeon(g, 1);
        Assert.Equal("무한모드", Game.Text("stage_txt"));
        g.Run("wait 4");                                              // 첫 생성 직후: GenPos2의 몬스터는 뒤집혀 왼쪽으로
        Monster left = Monsters.Single(m => m.transform.position.y < 0);
        Assert.Equal((WayIndex.left, -1f), (left.monsterWay, left.transform.localScale.x));
        Assert.Equal(-0.85f, left.transform.position.y, 3);          // 오른쪽, 아래로 한 걸음씩 나가지 않는다
        g.Run("wait 16");
        Assert.True(KillCount > 0);
        Assert.Equal(KillCount.ToString(), Game.Text("time_txt"));    // 아래 칸에 잡은 수
        Assert.NotEqual("30", Game.Text("infinitehp_txt"));           // 체력이 오른다
        string o = g.Run("wait 200");
        Assert.Contains("[resultpanel] shown", o);
        int kills = int.Parse(Game.Text("resultbossreward_txt")) / 50;    // 끝난 때의 잡은 수
        Assert.True(kills > 20);
        Assert.Equal(1000f + kills * 50, (float)Game.My.money);
        Assert.Equal(9f + kills / 20, (float)Game.My.coupon);
        Assert.Equal(kills, PlayerPrefs.GetInt("infiniteKillCount", 0));
        Assert.Contains("\"YOUR_INFINITE_LEADERBOARD_ID\":" + kills, File.ReadAllText(Path.Combine(SaveDir, "leaderboards.json")));
    }

    [Fact]
    public void UnitControl_TapSelectsAndMoves_AllMovesEveryUnit()
    {
        var g = Start(new[] { 1001, 1001 });
        EnterStage(g, 1);
        Character a = Units[0], b = Units[1];
        g.Run("tap -1.6 2.9");                                     // 유닛을 누르면 선택, 사거리 원
        Assert.True(a.RangeCircle.enabled);
        Assert.Same(a.gameObject, GM.SelectObject);
        g.Run("tap -1.6 1.5", "wait 2");                          // 빈 자리를 누르면 그리로 이동
        Assert.True(Vector3.Distance(new Vector3(-1.6f, 1.5f, 0), a.transform.position) < 0.05f);
        Assert.Equal(new Vector3(-0.8f, 2.9f, 0), b.transform.position);
        g.Run("press all_btn", "tap 0 1", "wait 3");               // 전체 이동
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0), a.transform.position) < 0.05f);
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0), b.transform.position) < 0.05f);
    }

    [Fact]
    public void BuildingSkills_GaugeSpentHitsMonsters_TooLittleAlarm()
    {
        var g = Start(new[] { 1001 }, 1, () => { SecurityPlayerPrefs.SetInt("nowBuildNum4", 9); SecurityPlayerPrefs.SetInt("stage", 30); });
        EnterStage(g, 31);                                          // 1: 폭발탑(8, 마나 2), 2: 얼음탑(9, 마나 3); 몬스터 hp 101
        Assert.Contains("[alarmpopup] " + GM.UIDataMgr.GetTemplate(76).kor, g.Run("press skill1_btn"));
        g.Run("wait 15");                                           // 5초에 1칸, 최대 3칸
        Assert.Equal(3, GM.nowSkillCount);
        Monster m = Monsters.OrderBy(x => x.hp).Last();
        float hp = m.hp;
        string o = g.Run("press skill2_btn", "frames 2");
        Assert.DoesNotContain("Exception", o);
        Assert.Equal(0, GM.nowSkillCount);
        Assert.True(m.hp < hp || !m.gameObject.activeSelf);
        Assert.True(Monsters.All(x => x.stun));                     // 얼음: 기절
        Assert.Contains("[alarmpopup]", g.Run("press skill1_btn"));  // 다시 부족 (처음 알림은 1초 뒤 닫혔다)
    }

    [Fact]
    public void FlowButtons()
    {
        var g = Start(new[] { 1001 });
        EnterStage(g, 1);
        Assert.Contains("[alarmpopup] " + GM.UIDataMgr.GetTemplate(84).kor, g.Run("press x2_btn"));
        Assert.False(Game.My.x2);
        g.Run("press pause_btn");
        Assert.True(Game.Active("pausepanel"));
        Assert.False(Game.Active("pausestop_btn"));
        g.Run("press pausereturn_btn");
        Assert.False(Game.Active("pausepanel"));
        g.Run("press pausehome_btn");
        Assert.True(Game.Active("popuppanel"));
        g.Run("press no_btn");
        Assert.False(Game.Active("popuppanel"));
        g.Run("wait 50");
        Assert.True(Game.Active("resultpanel"));
        g.Run("press resultnextstage_btn", "frames 3");
        Assert.Equal("GameScene", Game.Scene);
        Assert.Equal("2", Game.Text("stage_txt"));
        g.Run("press resultrestart_btn", "frames 3");
        Assert.Equal("2", Game.Text("stage_txt"));
        g.Run("press resulthome_btn", "frames 3");
        Assert.Equal("LobbyScene", Game.Scene);
        Game.My.stage = 5;
        EnterStage(g, 1);
        g.Run("press x2_btn");
        Assert.True(Game.My.x2);
        Assert.Equal(1.7f, Time.timeScale);
        g.Run("press pausehome_btn", "press yes_btn", "frames 3");
        Assert.Equal("LobbyScene", Game.Scene);
    }

    [Fact]
    public void RepeatPlay_ClearsAgainUntilStopped()
    {
        var g = Start(new[] { 1001 }, 1, () => { SecurityPlayerPrefs.SetInt("stage", 1); SecurityPlayerPrefs.SetBool("isBuyPackage1", true); });
        g.Run("press stagemenu_btn", "press 1 OnStageButton", "press infinitestagein_btn", "frames 3");
        Assert.True(Game.My.repeat);
        WaitFor(g, () => Game.Active("repeatpanel"));
        Assert.Equal("성공횟수 : 1", Game.Text("repeatcount_txt"));
        Assert.Equal(1110f, (float)Game.My.money);
        g.Run("wait 4");                                            // 3초 뒤 다시
        Assert.False(Game.Active("repeatpanel"));
        g.Run("press pause_btn");
        Assert.True(Game.Active("pausestop_btn"));
        g.Run("press pausestop_btn");
        Assert.Equal("반복종료", Game.Text("pauseinfo_txt"));
        g.Run("press pausereturn_btn");
        WaitFor(g, () => Game.Active("repeatpanel"));
        Assert.Equal("성공횟수 : 2", Game.Text("repeatcount_txt"));
        Assert.Equal("끝", Game.Text("repeattime_txt"));             // 멈춤: 다시 시작하지 않는다
        g.Run("press repeathome_btn", "frames 3");
        Assert.Equal("LobbyScene", Game.Scene);
    }

    [Fact]
    public void BattleTutorial()
    {
        var g = Start(new[] { 1001 }, 1, null, false);
        EnterStage(g, 1);
        Assert.True(Game.Active("tutorial1_panel"));
        Assert.Equal("원하는 캐릭터를 눌러보세요.", Game.Text("tutorialinfo_txt"));
        g.Run("wait 5");
        Assert.Equal("50", Game.Text("time_txt"));                  // 튜토리얼 동안 시작하지 않는다
        g.Run("tap -1.6 2.9");
        Assert.StartsWith("캐릭터의 사정거리가", Game.Text("tutorialinfo_txt"));
        g.Run("tap -1.2 3.0");
        Assert.True(Game.Active("tutorialnext_btn"));
        g.Run("press tutorialnext_btn");
        Assert.True(Game.Active("tutorial2_panel"));
        g.Run("press tutorialend_btn", "wait 6");
        Assert.False(Game.Active("tutorialpanel"));
        Assert.True(PlayerPrefs.GetInt("gameTutorial", 0) == 1);
        Assert.True(KillCount > 0);
    }

    // ---------------------------------------------------------------- 규칙

    [Fact]
    public void Damage_ArmourFloorMagicPierceWeak_AndCriticalHits()
    {
        // 치명타 확률 (보물9 + 업그레이드) * 0.4 = 100%, 배율 (150 + 보물10 * 2)% = 200%
        var g = Start(new[] { 1001 }, 1, () => { SecurityPlayerPrefs.SetInt("stage", 30); SecurityPlayerPrefs.SetInt("treasureLv9", 250); SecurityPlayerPrefs.SetInt("treasureLv10", 25); });
        EnterStage(g, 31);                                          // hp 101, def 1: 방어 = 0.03 * def * maxHp = 3.03
        g.Run("wait 5");
        Text[] numbers = Enumerable.Range(0, DamagePool.Instance.transform.childCount)
            .Select(i => DamagePool.Instance.transform.GetChild(i).GetComponentInChildren<Text>()).ToArray();
        Text cri = numbers.First(t => t.text != "");
        Assert.Equal("16", cri.text);                               // 견습기사 10 * 2 - 3.03
        Assert.True(cri.GetComponent<Outline>().enabled);
        Assert.Equal(Color.white, cri.color);

        Monster m = Monsters.First();
        m.hp = 101;
        m.BeHit(50);                 Assert.Equal(55, m.hp);        // floor(50 - 3.03)
        m.BeHit(2);                  Assert.Equal(54, m.hp);        // 적어도 1
        m.BeHit(5, false, true);     Assert.Equal(49, m.hp);        // 마법: 방어 무시
        m.BeHit(10, false, false, true, 1); Assert.Equal(39, m.hp); // 관통 1: 방어 1 → 0
        m.BeWeakHit(20);             Assert.Equal(23, m.hp);        // 약점: floor(20 - 3.03)
        numbers = Enumerable.Range(0, DamagePool.Instance.transform.childCount)
            .Select(i => DamagePool.Instance.transform.GetChild(i).GetComponentInChildren<Text>()).ToArray();
        Text plain = numbers.First(t => t.text == "46");           // 치명타 아님: 검은 글, 외곽선 없음
        Assert.False(plain.GetComponent<Outline>().enabled);
        m.BeHit(30);
        Assert.False(m.gameObject.activeSelf);                     // hp 0 이하: 풀로 돌아가고 CheckEnd
        Assert.True(KillCount > 0);

        // 체력바: 2초 동안 맞지 않으면 풀로, 그 뒤에 약점 공격(체력바를 새로 받지 않는다)에 죽어도 다른 몬스터가 받은 체력바는 그대로
        g = Start(new[] { 1001 });
        EnterStage(g, 1);
        g.Run("press all_btn", "tap 0 1.5", "wait 12");             // 아무도 못 잡는 자리, 몬스터 11마리 넘게
        Monster a = Monsters[0];
        a.BeHit(1, false, true);
        g.Run("wait 2.2");
        Monster[] others = Monsters.Where(o => o != a).ToArray();
        foreach (Monster o in others) o.BeHit(1, false, true);      // 풀의 체력바 10개를 다 쓴다 (a가 돌려준 것까지)
        a.BeWeakHit(100);
        Assert.True(others.All(o => o.HpbarImage.gameObject.activeSelf));
    }

    [Fact]
    public void Effects_ArmourDecrease_SlowLimits_StunStops_BossImmunities()
    {
        var g = Start(new[] { 1001 }, 5, () => SecurityPlayerPrefs.SetInt("stage", 30));   // 레벨 5 견습기사: 방어 약화1 (5 + 1 * 4) * 0.1
        EnterStage(g, 31);
        g.Run("wait 4");
        Assert.Equal(0.9f, GM.decreaseArmorValue[0], 3);
        Monster m = Monsters.First();
        Assert.Equal(0.1f, m.nowdef, 3);                            // def 1 - 0.9
        var hard = Start(new[] { 1001 }, 5);                        // 하드 (1001: def 1)도 같다
        EnterStage(hard, 1, true);
        hard.Run("wait 4");
        Assert.Equal(0.1f, Monsters.First().nowdef, 3);
        g = Start(new[] { 1001 }, 5, () => SecurityPlayerPrefs.SetInt("stage", 30));
        EnterStage(g, 31);
        g.Run("wait 4");
        m = Monsters.First();

        m.Slow(0, 5, true);  Assert.Equal(0.7f, m.nowSpeed, 3);     // speed 1.2 - 0.5
        m.Slow(1, 9, true);  Assert.Equal(0.3f, m.nowSpeed, 3);     // 0.3 아래로는 내려가지 않음
        m.Slow(1, 9, false); Assert.Equal(1.2f, m.nowSpeed, 3);     // speed 위로는 올라가지 않음

        m.BeStun(1f);
        m.BeStun(0.2f);                                             // 짧은 기절이 긴 기절을 줄이지 않음
        Vector3 at = m.transform.position;
        g.Run("wait 0.8");
        Assert.Equal(at, m.transform.position);
        g.Run("wait 0.5");
        Assert.False(m.stun);
        Assert.NotEqual(at, m.transform.position);

        // 광폭화 (오크전사 레벨 10, 오크 공격속도 업그레이드 5): 끝나면 처음의 공격속도와 모션 속도로
        g = Start(new[] { 2002 }, 10, () => SecurityPlayerPrefs.SetInt("orcUpgrade3", 5));
        EnterStage(g, 1);
        Character c = Units[0];
        Animator motion = c.transform.GetChild(0).GetComponent<Animator>();
        (float, float) normal = (c.attackSpeed, motion.speed);
        WaitFor(g, () => c.isBerserk);
        Assert.Equal((0.3f, 2f), (c.attackSpeed, motion.speed));
        WaitFor(g, () => !c.isBerserk);
        Assert.Equal(normal, (c.attackSpeed, motion.speed));

        // 보스 10 (고대신): 방패 20%, 기절 면역 70%, 둔화 면역
        g = Start(new[] { 1001 });
        EnterDungeon(g, 10);
        g.Run("wait 5");
        Monster boss = GameObject.Find(GM.BossDataMgr.GetTemplate(10).Path + "(Clone)").GetComponent<Monster>();
        boss.Slow(0, 5, true);
        Assert.Equal(boss.speed, boss.nowSpeed);
        float hp = boss.hp;
        for (int i = 0; i < 100; i++) boss.BeHit(100, false, true);
        Assert.InRange(hp - boss.hp, 6000, 9500);                   // 약 20번은 막는다
        Assert.Equal(Game.Text("bosshpgauge_txt"), GM.GetThousandCommaText(boss.hp) + "/" + GM.GetThousandCommaText(boss.maxHp));
        int stunned = 0;
        for (int i = 0; i < 100; i++) { boss.stun = false; boss.BeStun(1); if (boss.stun) stunned++; }
        Assert.InRange(stunned, 15, 45);
    }

    [Fact]
    public void ClearAndDefeat_Conditions_AndRewards()
    {
        // 보통: 시간이 다 되면 패배, 보상 없음, 진행 그대로
        var g = Start(new[] { 1001 });
        EnterStage(g, 1);
        g.Run("press all_btn", "tap 0 1.5", "wait 55");            // 길에서 먼 가운데로: 아무도 못 잡는다
        Assert.Equal(0, KillCount);
        Assert.True(Game.Active("resultpanel"));
        Assert.True(Game.Active("defeat_img"));
        Assert.False(Game.Active("resultnextstage_btn"));
        Assert.True(Game.Active("resultrestart_btn"));
        Assert.Equal("-", Game.Text("resultstagereward_txt"));
        Assert.Equal(1000f, (float)Game.My.money);
        Assert.Equal(9f, (float)Game.My.coupon);
        Assert.Equal(0, (int)Game.My.stage);

        // 이미 깬 스테이지를 다시 깨면 골드만, 티켓은 없음
        g = Start(new[] { 1001 }, 1, () => SecurityPlayerPrefs.SetInt("stage", 3));
        EnterStage(g, 1);
        WaitFor(g, () => Game.Active("resultpanel"));
        Assert.True(Game.Active("clear_img"));
        Assert.True(Game.Active("alreadyget_txt"));
        Assert.Equal(1110f, (float)Game.My.money);
        Assert.Equal(9f, (float)Game.My.coupon);
        Assert.Equal(3, PlayerPrefs.GetInt("stage", 0));

        // 하드: 살아 있는 몬스터가 60이 되면 패배
        g = Start(new[] { 1001 });
        EnterStage(g, 1, true);
        WaitFor(g, () => Game.Active("resultpanel"), 90);
        Assert.True(GM.monsterCount >= 60);
        Assert.True(Game.Active("defeat_img"));
        Assert.Equal(0f, (float)Game.My.heart);
        Assert.Equal(9f, (float)Game.My.coupon);
        Assert.Equal(0, PlayerPrefs.GetInt("hardStage", 0));

        // 하드: 웨이브의 마지막 생성에서 60이 되어도 패배 그대로, 다음 서브스테이지로 가지 않는다
        g = Start(new[] { 1001 });
        EnterStage(g, 1, true);
        GM.monsterCount = 20;                                       // 앞 웨이브에서 남은 20마리
        g.Run("press all_btn", "tap 0 1.5");
        WaitFor(g, () => Game.Active("resultpanel"), 90);
        Assert.Equal(60, GM.monsterCount);
        g.Run("wait 40");
        Assert.Equal((StateIndex.TimeOver, 1), (GM.nowState, GM.subStage));
        Assert.True(Game.Active("defeat_img"));
    }
}
