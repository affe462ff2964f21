// 씬 빌더: 씬 파일과 프리팹이 들고 있었을 것만 만든다 (매니저 오브젝트와 스크립트, 인스펙터 값, 풀, 프리팹).
// 게임 로직은 없다. 빈 오브젝트는 이름만 있고, 코드가 GetChild/GetComponent로 찾는 자식과 UI 컴포넌트는
// 스탠드인이 필요할 때 만든다. 게임 스크립트는 여기서 붙인 곳에만 있다.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DigitalRuby.LightningBolt;
using DG.Tweening;

namespace Play
{
    public static class Scenes
    {
        /// <summary> 지금 씬의 매니저 (press가 핸들러를 부를 대상) </summary>
        public static MonoBehaviour Manager;

        public static void Register()
        {
            SceneManager.Register("LogoScene", Logo);
            SceneManager.Register("LoadingScene", Loading);
            SceneManager.Register("LobbyScene", Lobby);
            SceneManager.Register("GameScene", Game);
            Resources.prefabProvider = LoadPrefab;
        }

        // ---------------------------------------------------------------- 씬

        static void Logo()
        {
            Manager = new GameObject("LogoManager").AddComponent<LogoManager>();
        }

        static void Loading()
        {
            Manager = new GameObject("LoadingManager").AddComponent<LoadingManager>();
        }

        static void Lobby()
        {
            Pool<SoundPool>(p => p.SoundPrefab = SoundPrefab());
            Pool<RewardPool>(p => { p.RewardPrefab = Asset("RewardPrefab", typeof(Image)).transform; p.spawnAmount = 10; });

            GameObject go = new GameObject("LobbyManager");
            go.AddComponent<AudioSource>();
            LobbyManager lm = go.AddComponent<LobbyManager>();
            go.AddComponent<Purchaser>();
            Manager = lm;
            ButtonSprites(lm);
            AlarmPopup(lm);
            GameObject dungeonIn = new GameObject("dungeonin_btn");           // 던전 입장: OnDungeonInButton (자기 자신)
            dungeonIn.AddComponent<Button>().onClick.AddListener(() => lm.OnDungeonInButton(dungeonIn));

            // 프리팹
            lm.UnitMenuPrefab = Asset("UnitMenuPrefab", typeof(UnitPrefab));
            lm.UnitMixPrefab = Asset("UnitMixPrefab", typeof(UnitSlot));
            lm.BookPrefab = Asset("BookPrefab", typeof(BookSlot));
            lm.TreasureSlotPrefab = Asset("TreasureSlotPrefab", typeof(TreasureSlot));
            lm.BuildSlotPrefab = Asset("BuildSlotPrefab", typeof(BuildSelectSlot));

            // 배열: 길이는 그것을 인덱싱하는 코드와 데이터에서
            lm.TribeImage = Sprites("Tribe", 3);                                   // Species 1..3
            lm.BottomButtonImage = Blanks<Image>("BottomButton", 8);               // SetBottomMenu(true, 0..7)
            lm.BlockPackage = Blanks("BlockPackage", 4);                            // isBuyPackage[4]
            lm.BuildPos = Array.ConvertAll(Blanks("BuildPos", 4), g => g.transform); // nowBuildNum[4]
            lm.BuildSlot = Blanks("BuildSlot", 4);                                  // nowBuildNum[4]
            lm.StartTutorial = Blanks("StartTutorial", 8);                          // tutoNum 0..7
            lm.UnitShopSlot = Blanks("UnitShopSlot", 6, typeof(UnitShopSlot));      // ShopUnitNum[6]
            lm.UnitSlotBox = Blanks("UnitSlotBox", 10, typeof(UnitInSlot));         // 분대 10칸
            lm.HumanUpgradeBox = Blanks("HumanUpgradeBox", 3);                      // maxUpgrade[3]
            lm.OrcUpgradeBox = Blanks("OrcUpgradeBox", 3);
            lm.ElfUpgradeBox = Blanks("ElfUpgradeBox", 3);
            lm.StageButton = Blanks("StageButton", 30);                             // stageGrade * 30 + i
            lm.QuestSlot = Blanks("QuestSlot", 10);                                 // maxQuest[10]
            lm.DungeonSlot = Blanks("DungeonSlot", 10);                             // 던전 10개 (DungeonTimePass 0..9)
            lm.UnitPanelStuff = Blanks("UnitPanelStuff", 2);                        // UnitTemplate StuffNum 최대 (2)
            lm.DungeonPopupSkillSlot = Blanks("DungeonPopupSkillSlot", 3);          // BossTemplate SkillCount 최대 (3)
            for (int i = 0; i < 3; i++) Child(lm.DungeonPopupSkillSlot[i], i.ToString()); // 자식 0 아이콘, 이름 = SkillValue 번호 (OnSkillButton)
            lm.StageUnitSlotImg = Blanks<Image>("StageUnitSlot", 10);               // 분대 10칸
            lm.DungeonPopupUnitImage = Blanks<Image>("DungeonPopupUnit", 10);
            lm.StageGroupButton = Blanks<Image>("StageGroupButton", 3);             // 분대 A/B/C
            lm.DungeonGroupButton = Blanks<Image>("DungeonGroupButton", 3);
            lm.UnitGroupButton = Blanks<Image>("UnitGroupButton", 3);
            lm.x10GachaImage = Blanks<Image>("x10GachaImage", 10);                  // 10연 뽑기
            lm.x10GachaText = Blanks<Text>("x10GachaText", 10);
            lm.SkillDisplayValue = Blanks<Text>("SkillDisplayValue", 7);            // [0..6]
            lm.SkillPanelSlot = Blanks<SkillSlot>("SkillPanelSlot", 2);             // 유닛 스킬 2개
        }

        static void Game()
        {
            Pool<SoundPool>(p => p.SoundPrefab = SoundPrefab());
            Pool<HitEffectPool>(p => { p.HitPrefab = Asset("HitPrefab", typeof(HitEffect), typeof(Animator), typeof(SpriteRenderer)).transform; p.HitAmount = 10; });
            Pool<SkillPool>(p => { p.SkillPrefab = SkillPrefab(); p.spawnAmount = 10; });
            Pool<HpBarPool>(p => { p.HpBarPrefab = Asset("HpBarPrefab", typeof(HpBar), typeof(Image)).transform; p.HpAmount = 10; });
            Pool<MonsterPool>(p => { p.MonsterPrefab = MonsterPrefab("MonsterPrefab", true).transform; p.MonsterAmount = 10; });
            Pool<DamagePool>(p => { p.DamagePrefab = DamagePrefab(); p.DamageAmount = 10; });
            Pool<GenPool>(p => { p.GenPrefab = GenPrefab(); p.GenAmount = 5; });

            GameObject go = new GameObject("GameManager");
            go.AddComponent<AudioSource>();
            GameManager gm = go.AddComponent<GameManager>();
            go.AddComponent<SkillManager>();
            Manager = gm;
            ButtonSprites(gm);
            AlarmPopup(gm);

            gm.SkillGauge = Asset("SkillGauge", typeof(Image));
            gm.MapList = Blanks("Map", 2);                               // 0 스테이지 맵, 1 보스 맵
            gm.SubStageIcon = Blanks("SubStageIcon", 5);                 // 하드 서브스테이지 1..5
            gm.InGameSlot = Blanks("InGameSlot", 10, typeof(InGameSlot)); // 분대 10칸
            // 몬스터 길: Monster.Init의 xt/xb/yt/yb 사각형, 오른쪽으로 출발 (GenPos2는 반대편에서 왼쪽으로)
            gm.GenPos = Point("GenPos", -2.2f, 3.7f);
            gm.GenPos2 = Point("GenPos2", 2.3f, -0.85f);
            gm.BossGenPos = Point("BossGenPos", -1.65f, 3.3f);
            gm.InitPos = new Transform[10];                              // 유닛 시작 자리: 길 안쪽, 위아래 길에서 0.8
            for (int i = 0; i < 10; i++)
                gm.InitPos[i] = Point("InitPos" + i, -1.6f + (i % 5) * 0.8f, i < 5 ? 2.9f : -0.05f).transform;
        }

        // ---------------------------------------------------------------- 인스펙터 값

        /// <summary> ManagerBase의 버튼 스프라이트 (가장 큰 인덱스 + 1 만큼) </summary>
        static void ButtonSprites(ManagerBase _m)
        {
            _m.GreenButton = Sprites("GreenButton", 3);
            _m.RedButton = Sprites("RedButton", 3);
            _m.BlueButton = Sprites("BlueButton", 3);
            _m.PurpleButton = Sprites("PurpleButton", 3);
            _m.Star = Sprites("Star", 2);
            _m.GrayButton = Sprites("GrayButton", 3);
            _m.ButtonIcon = Sprites("ButtonIcon", 10);                   // [0..9], BossTemplate Reward 1..10 - 1
            _m.StageGreenButton = Sprites("StageGreenButton", 3);
            _m.StageRedButton = Sprites("StageRedButton", 3);
            _m.StageBlueButton = Sprites("StageBlueButton", 3);
            _m.SoundIcon = Sprites("SoundIcon", 2);
        }

        /// <summary> 알림창: 켜질 때마다 DOTween 애니메이션, 끝나면 매니저의 DoTweenTurnOff </summary>
        static void AlarmPopup(ManagerBase _m)
        {
            GameObject go = new GameObject("alarmpopup");
            go.AddComponent<DOTweenAnimation>().onComplete.AddListener(() => _m.DoTweenTurnOff(go));
        }

        static Sprite[] Sprites(string _prefix, int _n)
        {
            Sprite[] s = new Sprite[_n];
            for (int i = 0; i < _n; i++) s[i] = new Sprite { name = _prefix + "_" + i };
            return s;
        }

        /// <summary> 씬의 빈 오브젝트 n개 (이름 prefix0..), 필요하면 게임 스크립트를 붙여서 </summary>
        static GameObject[] Blanks(string _prefix, int _n, params Type[] _scripts)
        {
            GameObject[] list = new GameObject[_n];
            for (int i = 0; i < _n; i++)
            {
                list[i] = new GameObject(_prefix + i);
                foreach (Type t in _scripts) list[i].AddComponent(t);
            }
            return list;
        }

        static T[] Blanks<T>(string _prefix, int _n) where T : Component
        {
            return Array.ConvertAll(Blanks(_prefix, _n, typeof(T)), g => g.GetComponent<T>());
        }

        static GameObject Point(string _name, float _x, float _y)
        {
            GameObject go = new GameObject(_name);
            go.transform.position = new Vector3(_x, _y, 0);
            return go;
        }

        static void Pool<T>(Action<T> _set) where T : MonoBehaviour
        {
            _set(new GameObject(typeof(T).Name).AddComponent<T>());
        }

        // ---------------------------------------------------------------- 프리팹 (씬에 없는 에셋, 한 번만 만든다)

        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        /// <summary> 컴포넌트를 단 프리팹 </summary>
        static GameObject Asset(string _name, params Type[] _components)
        {
            if (assets.TryGetValue(_name, out GameObject go)) return go;
            go = Engine.Prefab(_name);
            foreach (Type t in _components) go.AddComponent(t);
            return assets[_name] = go;
        }

        /// <summary> 프리팹의 자식: 부모에 먼저 붙이고 컴포넌트를 단다 </summary>
        static GameObject Child(GameObject _parent, string _name, params Type[] _components)
        {
            GameObject go = new GameObject(_name);
            go.transform.SetParent(_parent.transform, false);
            foreach (Type t in _components) go.AddComponent(t);
            return go;
        }

        static Transform SoundPrefab() { return Asset("SoundPrefab", typeof(AudioSource)).transform; }

        static Transform GenPrefab()
        {
            if (assets.ContainsKey("GenPrefab")) return assets["GenPrefab"].transform;
            GameObject go = Asset("GenPrefab");
            Child(go, "icon", typeof(SpriteRenderer));
            return go.transform;
        }

        static Transform DamagePrefab()
        {
            if (assets.ContainsKey("DamagePrefab")) return assets["DamagePrefab"].transform;
            GameObject go = Asset("DamagePrefab", typeof(DamagePrefab));
            Child(go, "text", typeof(Text), typeof(Outline));
            return go.transform;
        }

        /// <summary> 스킬 이펙트: Skill (자기 transform을 풀에 돌려준다), 애니메이터(트리거 = 스킬 이름), 스프라이트.
        /// 마법 유닛의 스킬 애니메이션은 맞히는 순간 'Hit' 이벤트 (Skill.Hit, 마법 데미지); 그 스킬을 쓰는 유닛은 SkillType 1 </summary>
        static Transform SkillPrefab()
        {
            GameObject go = Asset("SkillPrefab", typeof(Skill), typeof(Animator), typeof(SpriteRenderer));
            for (int grade = 1; grade <= 7; grade++)
                foreach (UnitTemplate t in UnitData().GetGrade(grade))
                    if (t.Type == 3) go.GetComponent<Animator>().events[t.SkillName] = "Hit";
            return go.transform;
        }

        /// <summary> 몬스터 (풀) / 보스: Monster.Awake가 읽는 자식 0 몸, 1 그림자, 2 기절, 3 타격 위치, 4 데미지 위치, 5 hp 위치 </summary>
        static GameObject MonsterPrefab(string _name, bool _hp)
        {
            if (assets.TryGetValue(_name, out GameObject go)) return go;
            go = Asset(_name);
            go.layer = LayerMask.NameToLayer("Monster");
            Child(go, "body", typeof(SpriteRenderer));
            Child(go, "shadow", typeof(SpriteRenderer));
            Child(go, "stun", typeof(Animator), typeof(SpriteRenderer));
            Child(go, "hitpos");
            Child(go, "damagepos");
            if (_hp) Child(go, "hppos");
            go.AddComponent<CircleCollider2D>().radius = 0.25f;
            go.AddComponent<Monster>();
            return go;
        }

        /// <summary> Resources.Load(경로)의 프리팹: 04_Unit 유닛, 07_Boss 보스, 08_Build 건물 </summary>
        static UnityEngine.Object LoadPrefab(string _path)
        {
            string name = _path.Substring(_path.LastIndexOf('/') + 1);
            GameObject go = null;
            if (_path.StartsWith("04_Unit/")) go = UnitPrefab(_path, name);
            else if (_path.StartsWith("07_Boss/")) go = MonsterPrefab(_path, false);
            else if (_path.StartsWith("08_Build/")) go = Asset(_path, typeof(SpriteRenderer), typeof(Animator));
            if (go != null) { go.name = name; return go; }
            Debug.LogError("play: no prefab for Resources.Load(\"" + _path + "\")");
            return null;
        }

        static UnitTemplateMgr unitData;

        static UnitTemplateMgr UnitData()
        {
            if (unitData == null)
            {
                unitData = new UnitTemplateMgr();
                unitData.OnDataLoad("01_TextData/UnitTemplate");
            }
            return unitData;
        }

        /// <summary> 유닛 프리팹: Character, 자식 0 몸(애니메이터 'hit' 이벤트 → CharacterAnimation.Hit), 그 자식 1 다리 애니메이터,
        /// range (사거리 원 + 트리거 + CharacterRange), 발사 위치; 원거리는 RangePool, 채널링은 번개(laser) </summary>
        static GameObject UnitPrefab(string _path, string _name)
        {
            if (assets.TryGetValue(_path, out GameObject go)) return go;
            UnitTemplate data = null;
            for (int grade = 1; grade <= 7 && data == null; grade++)
                foreach (UnitTemplate t in UnitData().GetGrade(grade))
                    if (t.Path == _name && _path.Contains(Tribe(t.Index))) { data = t; break; }
            if (data == null) Debug.LogError("play: no UnitTemplate for prefab " + _path);

            go = Asset(_path);
            go.tag = "Character";
            GameObject body = Child(go, "body", typeof(Animator), typeof(CharacterAnimation), typeof(SpriteRenderer));
            body.GetComponent<Animator>().events["hit"] = "Hit";
            Child(body, "sprite", typeof(SpriteRenderer));
            Child(body, "leg", typeof(Animator), typeof(SpriteRenderer));
            GameObject range = Child(go, "range", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(CharacterRange));
            CircleCollider2D trigger = range.GetComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 1f;                    // range의 크기 = 사거리 (SetInit), 반지름 1 → 월드 반지름 = 사거리
            Transform shot = Child(go, "shotpos").transform;
            shot.localPosition = new Vector3(0.2f, 0.3f, 0);

            // 터치 선택용 몸 콜라이더: GameManager.Touch는 레이어 8 (마스크 256)에서 태그 "Character"를 찾는다.
            // 레이어 8이 몬스터 레이어와 같으면 몬스터의 스플래시(OverlapCircleAll)가 유닛을 몬스터로 잡으므로 그때는 두지 않는다.
            if (LayerMask.NameToLayer("Monster") != 8)
            {
                go.layer = 8;
                go.AddComponent<CircleCollider2D>().radius = 0.25f;
            }

            Character c = go.AddComponent<Character>();
            c.ShotPos = shot;
            if (data != null && data.Type == 2)
            {
                RangePool rp = go.AddComponent<RangePool>();
                GameObject weapon = Asset(_path + "/weapon", typeof(SpriteRenderer), typeof(RangeWeapon));
                weapon.name = _name + "_weapon";
                rp.RangePrefab = weapon.transform;
            }
            if (data != null && data.Type == 4)
            {
                c.laser = Child(go, "laser", typeof(LightningBoltScript)).GetComponent<LightningBoltScript>();
                c.isLaser = true;                   // 채널링: 대상까지 번개
            }
            return go;
        }

        static string Tribe(int _index)
        {
            return _index > 3000 ? "/Elf/" : _index > 2000 ? "/Orc/" : "/Human/";
        }
    }
}
