using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

public class DataTests
{
    // 저장하지 않는 값: 씬/전투 사이에만 쓰는 값, 상수 표, 로그인이 시작마다 다시 쓰는 값,
    // 시작 때가 아니라 나중에 읽는 값 (dungeonTime: TimeManager, Grade*Item: 클라우드), 분대 선택 (nowGroup: 저장 안 함)
    static readonly string[] notKept = { "Ver", "maxQuest", "maxUpgrade", "upgradeCost", "gameMode", "adRewardNum", "nowUnitCount",
        "NowScene", "nextScene", "nowStage", "repeat", "dungeonCondition", "nowTotDamage", "flagCloud", "isPlatformLogin",
        "nowGroup", "dungeonTime", "Grade1Item", "Grade2Item", "Grade3Item", "Grade4Item", "Grade5Item", "Grade6Item", "Grade7Item" };

    static IEnumerable<FieldInfo> Kept()
    {
        return typeof(MyObject).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(f => !notKept.Contains(f.Name) && (f.FieldType.IsArray || f.FieldType.IsValueType || f.FieldType == typeof(string)));
    }

    static string Snapshot()
    {
        return string.Join("\n", Kept().Select(f =>
        {
            object v = f.GetValue(Game.My);
            return f.Name + "=" + (v is Array a ? string.Join(",", a.Cast<object>()) : v.ToString());
        }));
    }

    static object Value(Type _t, int _n)
    {
        if (_t == typeof(bool)) return _n % 2 == 0;
        if (_t == typeof(string)) return "s" + _n;
        object v = _t == typeof(float) || _t.Name == "ObscuredFloat" ? (object)(_n + 0.5f) : _n;
        return _t.IsPrimitive ? v : _t.GetMethod("op_Implicit", new[] { v.GetType() }).Invoke(null, new[] { v });
    }

    // 게임으로 바꾼 값과 모든 저장 값이 다시 시작해도 (같은 저장 폴더) 그대로
    [Fact]
    public void EveryValueSurvivesRestart()
    {
        var g = new Game();
        string save = Environment.GetEnvironmentVariable("MIXDEFENCE_SAVE");
        g.Run("press mixmenu_btn", "press 1_1_btn OnGachaButtonDown", "press yes_btn", "press upgrademenu_btn", "press humanatk_btn OnUpgradeButton");
        Assert.Equal(6f, (float)Game.My.coupon);
        Assert.Equal(500f, (float)Game.My.money);
        string played = Snapshot();
        new Game(() => Environment.SetEnvironmentVariable("MIXDEFENCE_SAVE", save), false);
        Assert.Equal(played, Snapshot());

        // 나머지 값도 모두 바꿔 각자의 Save 로 저장 (배열은 모든 칸)
        int n = 3;
        MethodInfo[] saves = typeof(MyObject).GetMethods().Where(m => m.Name.StartsWith("Save")).ToArray();
        foreach (FieldInfo f in Kept().Where(f => !f.FieldType.IsArray))
            f.SetValue(Game.My, Value(f.FieldType, n++));
        foreach (MethodInfo m in saves.Where(m => m.GetParameters().Length == 0))
            m.Invoke(Game.My, null);
        foreach (FieldInfo f in Kept().Where(f => f.FieldType.IsArray))
        {
            Array a = (Array)f.GetValue(Game.My);
            MethodInfo m = saves.Single(s => s.GetParameters().Length == 1 && string.Equals(s.Name, "Save" + f.Name.Replace("Conpon", "Coupon"), StringComparison.OrdinalIgnoreCase));
            for (int i = 0; i < a.Length; i++)
            {
                a.SetValue(Value(a.GetType().GetElementType(), n++), i);
                m.Invoke(Game.My, new object[] { i });                           // Grade3~7의 21~30칸도 키가 있다
            }
        }
        string changed = Snapshot();
        Assert.NotEqual(played, changed);
        new Game(() => Environment.SetEnvironmentVariable("MIXDEFENCE_SAVE", save), false);
        Assert.Equal(changed, Snapshot());

        // 클라우드: 바이트로 갔다가 새 플레이어에 합쳐도 같은 값 (기기의 타이머, x2, 날짜는 클라우드에 없다)
        byte[] bytes = GoogleCloud.LoadFromDisk().ToBytes();
        new Game(null, false);
        GoogleCloud.LoadFromDisk().MergeWith(GoogleCloud.FromBytes(bytes));
        string[] device = { "unitShopTime", "goldAdTime", "heartAdTime", "couponAdTime", "cubicAdTime", "unitShopChange", "x2", "stageTime", "NowData" };
        Func<string, string> cloud = s => string.Join("\n", s.Split('\n').Where(l => !device.Contains(l.Split('=')[0])));
        Assert.Equal(cloud(changed), cloud(Snapshot()));

        // 예전 빌드의 클라우드 (배열이 짧다): 있는 칸만 합치고, 없는 칸은 그대로, 끝까지 합친다
        JObject older = JObject.Parse(Encoding.Default.GetString(bytes));
        foreach (JProperty p in older.Properties().Where(p => p.Value is JArray).ToList())
            p.Value = new JArray(((JArray)p.Value).Take(3));
        new Game(null, false);
        GoogleCloud local = GoogleCloud.LoadFromDisk();
        Game.My.treasureLv[5] = 7;
        Game.My.eventConnect[0] = !(bool)older["m_eventConnect"][0];
        local.MergeWith(GoogleCloud.FromBytes(Encoding.Default.GetBytes(older.ToString())));
        Assert.Equal((int)older["m_treasureLv"][2], Game.My.treasureLv[2]);
        Assert.Equal(7, Game.My.treasureLv[5]);
        Assert.Equal((bool)older["m_eventConnect"][0], Game.My.eventConnect[0]);   // 마지막 배열까지
    }

    // 데이터의 한 줄과 그 위의 규칙: 등급별 목록(등급 내 번호 순, 상점/도감이 GradeNum-1 로 씀), 조합 재료, 스킬, 건물 효과
    [Fact]
    public void ShippedDataAndTheRulesOnIt()
    {
        new Game(null, false);
        UnitTemplateMgr units = Game.My.UnitDataMgr;
        UnitTemplate squire = units.GetTemplate(1001);
        Assert.Equal(("견습기사", 1, 1, 1, 1), (squire.Name, squire.Grade, squire.GradeNum, squire.Species, squire.CacheNum));
        Assert.Same(squire, units.GetGradeNum(1, 1));
        Assert.Null(units.GetTemplate(1999));

        var skills = new SkillTemplateMgr();
        skills.OnDataLoad("01_TextData/SkillTemplate");
        for (int grade = 1; grade <= 7; grade++)
        {
            List<UnitTemplate> list = units.GetGrade(grade);
            Assert.Equal(3, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                UnitTemplate u = list[i];
                Assert.Equal((grade, i + 1, i + 1), (u.Grade, u.GradeNum, u.Species));
                Assert.Same(u, units.GetGradeNum(grade, i + 1));
                Assert.Equal(u.Index / 1000, u.Species);   // GetUnitIcon: 1001~ 인간, 2001~ 오크, 3001~ 요정
                Assert.InRange(u.CacheNum, 1, units.GetCount());
                Assert.Equal(grade == 1 ? 0 : 2, u.StuffNum);
                for (int s = 0; s < u.StuffNum; s++)
                    Assert.True(units.GetTemplate((ushort)u.Stuff[s]).Grade < grade && u.StuffCount[s] > 0);
                Assert.All(u.Skill.Where(k => k != 0), k => Assert.NotNull(skills.GetTemplate((ushort)k)));
            }
        }
        Assert.Equal(units.GetCount(), Enumerable.Range(0, units.GetCount()).Select(i => units.GetGrade(i / 3 + 1)[i % 3].CacheNum).Distinct().Count());

        // 건물: 놓인 것만, 공격력(2,4,6) x5, 치명타(3,5,7) x2, 나머지 그대로
        MyObject my = Game.My;
        my.nowBuildNum = new[] { 1, 2, 3, 8 };
        my.buildLv[0] = 4; my.buildLv[1] = 3; my.buildLv[2] = 3; my.buildLv[3] = 9; my.buildLv[7] = 2;
        Assert.Equal((4, 15, 6, 0, 2), (my.GetBuildValue(1), my.GetBuildValue(2), my.GetBuildValue(3), my.GetBuildValue(4), my.GetBuildValue(8)));
    }
}
