/*
 * Serves as the base MonoBehaviour for the scene managers. Awake caches the MyObject, TimeManager
 * and PrefabManager singletons, creates and loads each template manager, loads sound and icon
 * assets, and initialises both ad providers. Update advances each saved countdown in
 * MyObject.myChar one whole second at a time, using a per-timer accumulator: the unit shop, the
 * four ad timers, the stage timer and ten dungeons. Each tick is saved, and when NowScene is
 * "Lobby" the code casts this to LobbyManager to refresh its panels. Pause and quit save every
 * timer with a timestamp, and a resume passes the current time to TimeManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 매니저 기본 클래스
/// 로비와 게임매니져의 공통된 부분을 보유하기 위해 하나로 묶음
/// </summary>
public class ManagerBase : MonoBehaviour
{
    /// <summary>
    /// This AudioSource on the same GameObject plays the background music in SetBgmSound. Effects
    /// use pooled objects instead.
    /// </summary>
    protected AudioSource Sound;
    public AudioClip BGM;
    /// <summary>
    /// EffectSound and SkillSound are replaced in Awake by every clip in their Resources folders,
    /// so values set in the inspector are lost. PlayEffectSound picks a clip by its position in the
    /// array.
    /// </summary>
    public AudioClip[] EffectSound;
    public AudioClip[] SkillSound;

    /// <summary>
    /// These are cached in Awake, and the code below assumes myChar is set. A subclass that
    /// overrides Awake must therefore call base.Awake first.
    /// </summary>
    protected MyObject myChar;
    protected TimeManager timeManager;
    protected PrefabManager prefabManager;

    //DataTemplate
    public UnitTemplate UnitData;
    /// <summary>
    /// Each *Data field is a scratch slot that lookups overwrite, such as SetTotDamage writing
    /// UnitData and OnAlarm writing UIData. Each *Mgr is created and filled in Awake.
    /// </summary>
    public UnitTemplateMgr UnitDataMgr;     //유닛 템플릿 관리 매니저

    public StageTemplate StageData;
    public StageTemplateMgr StageDataMgr;

    public SkillTemplate SkillData;
    public SkillTemplateMgr SkillDataMgr;

	public UITemplate UIData;
	public UITemplateMgr UIDataMgr;

	public BossTemplate BossData;
	public BossTemplateMgr BossDataMgr;

    public ItemTemplate ItemData;
    public ItemTemplateMgr ItemDataMgr;

    public BuildTemplate BuildData;
    public BuildTemplateMgr BuildDataMgr;

    public CouponTemplate CouponData;
    public CouponTemplateMgr CouponDataMgr;

    //버튼 스프라이트
    public Sprite[] GreenButton;
    public Sprite[] RedButton;
    public Sprite[] BlueButton;
    public Sprite[] PurpleButton;
    public Sprite[] Star;
    public Sprite[] GrayButton;
    public Sprite[] ButtonIcon;

    //스테이지 버튼 스프라이트
    public Sprite[] StageGreenButton;
    public Sprite[] StageRedButton;
    public Sprite[] StageBlueButton;
    public Sprite[] SoundIcon;
    /// <summary>
    /// SkillIcon and TreasureIcon are also reloaded from Resources in Awake, which replaces any
    /// inspector values.
    /// </summary>
    public Sprite[] SkillIcon;
    public Sprite[] TreasureIcon;

    protected GameObject AlarmPopup;                //경고창 팝업
    protected Text AlarmText;                       //경고창 텍스트
    protected GameObject BannerAd;               //배너광고
    protected GameObject Bottom; 

    //타이머
    float unitShopTime;
    /// <summary>
    /// These accumulators, like unitShopTime above and stageTime below, collect Time.deltaTime
    /// between whole-second ticks. They start at zero for every new manager, while the remaining
    /// seconds themselves live in myChar.
    /// </summary>
    float goldAdTime;
    float heartAdTime;
    float couponADTime;
    float cubicAdTime;
    /// <summary>
    /// Holds one accumulator per dungeon, sized in Awake to match myChar.dungeonTime.
    /// </summary>
    float[] dungeonTime;

    //Time
    float stageTime;

    /// <summary>
    /// Set on pause, so that only a resume that follows a pause recalculates the timers.
    /// </summary>
    private bool pause;

    protected virtual void Awake()
    {
        myChar = MyObject.myChar;
        timeManager = TimeManager.timeManager;
        prefabManager = PrefabManager.prefabManager;

        Sound = GetComponent<AudioSource>();

        //매니저 데이터 인스턴스 생성
        UnitDataMgr = new UnitTemplateMgr();
        StageDataMgr = new StageTemplateMgr();
        SkillDataMgr = new SkillTemplateMgr();
        UIDataMgr = new UITemplateMgr();
        BossDataMgr = new BossTemplateMgr();
        ItemDataMgr = new ItemTemplateMgr();
        BuildDataMgr = new BuildTemplateMgr();
        CouponDataMgr = new CouponTemplateMgr();

        // These are found by name while still active, since GameObject.Find skips inactive
        // objects. AlarmPopup is hidden only at the end of Awake.
        AlarmPopup = GameObject.Find("alarmpopup");
        AlarmText = GameObject.Find("alarm_txt").GetComponent<Text>();
        BannerAd = GameObject.Find("bannerad");
        Bottom = GameObject.Find("Bottom");
        
        // Sized from myChar, which must already be assigned above. Update reads indexes 0 to 9, so
        // the array needs at least ten entries.
        dungeonTime = new float[myChar.dungeonTime.Length];

        //각종 매니저 로드
        OnLoadUnitTemplateMgr();
        // These loads must come after the constructions above, because each one calls OnDataLoad
        // on its manager with a fixed Resources path.
        OnLoadStageTemplateMgr();
        OnLoadSkillTemplateMgr();
        OnLoadUITemplateMgr();
        OnLoadBossTemplateMgr();
        OnLoadItemTemplateMgr();
        OnLoadBuildTemplateMgr();
        OnLoadCouponTemplateMgr();

        //자원 로드
        SkillIcon = Resources.LoadAll<Sprite>("02_Image/04_SkillIcon/skillicon");
        EffectSound = Resources.LoadAll<AudioClip>("05_Sound/02_Effect");
        SkillSound = Resources.LoadAll<AudioClip>("05_Sound/03_Skill");
        TreasureIcon = Resources.LoadAll<Sprite>("02_Image/05_Treasure");

        //광고 초기화
        Singleton<AdManager>.Instance.m_AdMob.Init();
        Singleton<AdManager>.Instance.m_UnityAd.Init();

        AlarmPopup.SetActive(false);
    }

    //  Use this for initialization
    protected virtual void Start()
    {
        // Stops the device screen from sleeping while this manager's scene runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    //Update is called once per frame
    protected virtual void Update()
    {
        // Each call advances one countdown by at most one second per frame.
        UnitShopTimePass();
        GoldAdTimePass();
        HeartAdTimePass();
        StageTimePass();
        CouponAdTimePass();
        CubicAdTimePass();

        // The ten dungeon indexes are fixed here, matching the ten-step loops in OnApplicationQuit
        // and OnApplicationPause.
        DungeonTimePass(0);
        DungeonTimePass(1);
        DungeonTimePass(2);
        DungeonTimePass(3);
        DungeonTimePass(4);
        DungeonTimePass(5);
        DungeonTimePass(6);
        DungeonTimePass(7);
        DungeonTimePass(8);
        DungeonTimePass(9);
    }

    /// <summary>
    /// 종합 공격력 설정
    /// </summary>
    public void SetTotDamage()
    {
        // The total is rebuilt from zero on each call by summing every nonzero attacker slot;
        // species other than 1, 2 and 3 add nothing. Each unit adds (Damage + UpDamage × (level −
        // 1 + race upgrade)) × (1 + treasureLv[2] × 0.03 + race treasure × 0.05 + building value ×
        // 0.01).
        myChar.nowTotDamage = 0;

        for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
        {
            if (myChar.nowAttackerNum[i] != 0)
            {
                // The slot value is a unit template ID. This lookup overwrites the shared UnitData
                // field.
                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.nowAttackerNum[i]);
                switch (UnitData.Species)
                {
                    case 1:
                        // For example, Damage 10, UpDamage 2, GetUnitInfo 3 and HumanUpgrade[0] 1
                        // give 10 + 2 × 3 = 16. treasureLv[2] 5, treasureLv[10] 2 and
                        // GetBuildValue(2) 10 give 1 + 0.15 + 0.10 + 0.10 = 1.35, so the unit adds
                        // 21.6.
                        myChar.nowTotDamage += (UnitData.Damage + UnitData.UpDamage * (myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) - 1 + myChar.HumanUpgrade[0]))
                                                * (1 + myChar.treasureLv[2] * 0.03f + myChar.treasureLv[10] * 0.05f + myChar.GetBuildValue(2) * 0.01f);
                        break;
                    case 2:
                        // Species 2 uses OrcUpgrade, treasureLv[7] and building value 6. Species 3
                        // below uses ElfUpgrade, treasureLv[1] and building value 4.
                        myChar.nowTotDamage += (UnitData.Damage + UnitData.UpDamage * (myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) - 1 + myChar.OrcUpgrade[0]))
                                                * (1 + myChar.treasureLv[2] * 0.03f + myChar.treasureLv[7] * 0.05f + myChar.GetBuildValue(6) * 0.01f);
                        break;
                    case 3:
                        myChar.nowTotDamage += (UnitData.Damage + UnitData.UpDamage * (myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) - 1 + myChar.ElfUpgrade[0]))
                                                * (1 + myChar.treasureLv[2] * 0.03f + myChar.treasureLv[1] * 0.05f + myChar.GetBuildValue(4) * 0.01f);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// BGM 재생
    /// </summary>
    protected virtual void SetBgmSound()
    {
        // When muted, the clip is paused rather than stopped. Volume is set to 0.5 only on the
        // playing path.
        Sound.clip = BGM;
        if (myChar.bgmMute == false)
        {
            Sound.Play();
            Sound.volume = 0.5f;
        }
        else if (myChar.bgmMute == true)
        {
            Sound.Pause();
        }
    }

    /// <summary>
    /// 알림창 on
    /// </summary>
    public void OnAlarm(ushort _num)
    {
        // Shows the popup with the kor text of UI template _num, overwriting the shared UIData
        // field.
        AlarmPopup.SetActive(true);
        UIData = UIDataMgr.GetTemplate(_num);
        AlarmText.text = UIData.kor;
    }

    /// <summary>
    /// 유닛 Template 로드
    /// </summary>
    void OnLoadUnitTemplateMgr()
    {
        //유닛 Template 경로
        string strFilePath = "01_TextData/UnitTemplate";

        //유닛 Template 로드
        UnitDataMgr.OnDataLoad(strFilePath);
    }


    /// <summary>
    /// 스테이지 Template 로드
    /// </summary>
    void OnLoadStageTemplateMgr()
    {
        //스테이지 Template 경로
        string strFilePath = "01_TextData/StageTemplate";

        //스테이지 Template 로드
        StageDataMgr.OnDataLoad(strFilePath);
       
    }

    /// <summary>
    /// 스킬 Template 로드
    /// </summary>
    void OnLoadSkillTemplateMgr()
    {
        //스킬 Template 경로
        string strFilePath = "01_TextData/SkillTemplate";

        //스킬 Template 로드
        SkillDataMgr.OnDataLoad(strFilePath);
    }

	/// <summary>
	/// 유아이 Template 로드
	/// </summary>
	void OnLoadUITemplateMgr()
	{
		//유아이 Template 경로
		string strFilePath = "01_TextData/UITemplate";

		//유아이 Template 로드
		UIDataMgr.OnDataLoad(strFilePath);
	}

	/// <summary>
	/// 보스 Template 로드
	/// </summary>
	void OnLoadBossTemplateMgr()
	{
		//보스 Template 경로
		string strFilePath = "01_TextData/BossTemplate";

		//보스 Template 로드
		BossDataMgr.OnDataLoad(strFilePath);
	}

    /// <summary>
    /// 상자 Template 로드
    /// </summary>
    void OnLoadItemTemplateMgr()
    {
        //상자 Template 경로
        string strFilePath = "01_TextData/ItemTemplate";

        //상자 Template 로드
        ItemDataMgr.OnDataLoad(strFilePath);
    }

    /// <summary>
    /// 건물 Template 로드
    /// </summary>
    void OnLoadBuildTemplateMgr()
    {
        //건물 Template 경로
        string strFilePath = "01_TextData/BuildingTemplate";

        //건물 Template 로드
        BuildDataMgr.OnDataLoad(strFilePath);
    }

    /// <summary>
    /// 쿠폰 Template 로드
    /// </summary>
    void OnLoadCouponTemplateMgr()
    {
        //쿠폰 Template 경로
        string strFilePath = "01_TextData/CouponTemplate";

        //쿠폰 Template 로드
        CouponDataMgr.OnDataLoad(strFilePath);
    }

    //애니메이션 종료
    public void DoTweenTurnOff(GameObject _pGameObject)
    {
        // Hides the given object; a null argument throws.
        _pGameObject.SetActive(false);
    }

    IEnumerator OneSecoundCoroutine()
    {
        // Calls UnitShopTimePass2 once a second until the coroutine is stopped or its object is
        // disabled or destroyed.
        while (true)
        {
                yield return new WaitForSeconds(1f);
                UnitShopTimePass2();
           
        }
    }

    /// <summary>
    /// 유닛샵 시간
    /// </summary>
    void UnitShopTimePass2()
    {
        // Runs the same countdown as UnitShopTimePass, but takes exactly one second per call and
        // clears the accumulator instead of keeping its remainder.
        if (myChar.unitShopTime > 0)
        {
            myChar.unitShopTime = myChar.unitShopTime - 1;

            if (myChar.unitShopTime <= 0)
            {
                myChar.unitShopTime = 0;
                myChar.unitShopChange = true;

                myChar.SaveUnitShopChange();
            }

            myChar.SaveUnitShopTime();
            unitShopTime = 0;

            if (myChar.NowScene == "Lobby")
            {
                ((LobbyManager)this).SetUnitShopPanel(true);
            }

        }

       

    }

    /// <summary>
    /// 유닛샵 시간
    /// </summary>
    void UnitShopTimePass()
    {
        // Counts only while seconds remain, so the accumulator stops growing at zero.
        if(myChar.unitShopTime > 0)
        {
            unitShopTime += Time.deltaTime;

            // Only one second is taken per frame. A 2.5-second frame ticks once and carries 1.5,
            // which later frames work off.
            if (unitShopTime >= 1f)
            {
                myChar.unitShopTime = myChar.unitShopTime - 1;

                if (myChar.unitShopTime <= 0)
                {
                    // At expiry the count is clamped to zero, and unitShopChange is raised and
                    // saved.
                    myChar.unitShopTime = 0;
                    myChar.unitShopChange = true;

                    myChar.SaveUnitShopChange();
                }

                myChar.SaveUnitShopTime();
                // Subtracting 1 rather than zeroing keeps the fraction, so 1.03 leaves 0.03 and
                // the ticks do not drift behind the frame time.
                unitShopTime -= 1f;

                // This cast requires the object to be a LobbyManager whenever NowScene is "Lobby";
                // otherwise it throws InvalidCastException.
                if (myChar.NowScene == "Lobby")
                {
                    ((LobbyManager)this).SetUnitShopPanel(true);
                }

            }

        }
    }

    /// <summary>
    /// 스테이지 시간
    /// </summary>
    void StageTimePass()
    {
        if (myChar.stageTime > 0)
        {
            // Uses the same whole-second pattern as UnitShopTimePass. It raises no expiry flag and
            // saves after the accumulator update.
            stageTime += Time.deltaTime;

            if (stageTime >= 1f)
            {
                myChar.stageTime = myChar.stageTime - 1;

                if (myChar.stageTime <= 0)
                {
                    myChar.stageTime = 0;
                }

                stageTime -= 1f;

                myChar.SaveStageTime();

                if (myChar.NowScene == "Lobby")
                {
                    ((LobbyManager)this).SetStageTime();
                }
            }
        }
    }

    /// <summary>
    /// 골드 광고 시간
    /// </summary>
    void GoldAdTimePass()
    {
        if (myChar.goldAdTime > 0)
        {
            goldAdTime += Time.deltaTime;

            if (goldAdTime >= 1f)
            {
                // Refreshes ad panel index 0 here. The heart, coupon and cubic timers use indexes
                // 1, 2 and 3.
                myChar.goldAdTime = myChar.goldAdTime - 1;

                if (myChar.goldAdTime <= 0)
                {
                    myChar.goldAdTime = 0;
                }

                goldAdTime -= 1f;
                myChar.SaveGoldAdTime();

                if (myChar.NowScene == "Lobby")
                {
                    ((LobbyManager)this).SetADPanel(0);
                }
            }
        }
    }

    /// <summary>
    /// 하트 광고 시간
    /// </summary>
    void HeartAdTimePass()
    {
        if (myChar.heartAdTime > 0)
        {
            heartAdTime += Time.deltaTime;

            if (heartAdTime >= 1f)
            {
                myChar.heartAdTime = myChar.heartAdTime - 1;

                if (myChar.heartAdTime <= 0)
                {
                    myChar.heartAdTime = 0;
                }

                heartAdTime -= 1f;
                myChar.SaveHeartAdTime();

                if (myChar.NowScene == "Lobby")
                {
                    ((LobbyManager)this).SetADPanel(1);
                }
            }
        }
    }

    /// <summary>
    /// 쿠폰 광고 시간
    /// </summary>
    void CouponAdTimePass()
    {
        if (myChar.couponAdTime > 0)
        {
            // The local couponADTime accumulator is separate from myChar.couponAdTime, which holds
            // the remaining seconds.
            couponADTime += Time.deltaTime;

            if (couponADTime >= 1f)
            {
                myChar.couponAdTime = myChar.couponAdTime - 1;

                if (myChar.couponAdTime <= 0)
                {
                    myChar.couponAdTime = 0;
                }

                couponADTime -= 1f;
                myChar.SaveCouponAdTime();

                if (myChar.NowScene == "Lobby")
                {
                    ((LobbyManager)this).SetADPanel(2);
                }
            }
        }
    }

    /// <summary>
    /// 큐빅 광고 시간
    /// </summary>
    void CubicAdTimePass()
    {
        if (myChar.cubicAdTime > 0)
        {
            cubicAdTime += Time.deltaTime;

            if (cubicAdTime >= 1f)
            {
                myChar.cubicAdTime = myChar.cubicAdTime - 1;

                if (myChar.cubicAdTime <= 0)
                {
                    myChar.cubicAdTime = 0;
                }

                cubicAdTime -= 1f;
                myChar.SaveCubicAdtime();

                if (myChar.NowScene == "Lobby")
                {
                    ((LobbyManager)this).SetADPanel(3);
                }
            }
        }
    }

    /// <summary>
    /// 던전 시간
    /// </summary>
    void DungeonTimePass(int _dungeonNum)
    {
        // Runs the whole-second countdown for one dungeon with no UI refresh. _dungeonNum must be
        // a valid index into both arrays.
        if (myChar.dungeonTime[_dungeonNum] > 0)
        {
            dungeonTime[_dungeonNum] += Time.deltaTime;

            if (dungeonTime[_dungeonNum] >= 1f)
            {
                myChar.dungeonTime[_dungeonNum] = myChar.dungeonTime[_dungeonNum] - 1;

                if (myChar.dungeonTime[_dungeonNum] <= 0)
                {
                    myChar.dungeonTime[_dungeonNum] = 0;
                }

                dungeonTime[_dungeonNum] -= 1f;
                myChar.SaveDungeonTime(_dungeonNum);
            }
        }
    }

    public void PlayEffectSound(int _num, float _volume = 1, bool _skill = false)
    {
        // A muted effect returns before any pooled object is spawned, so nothing is left to
        // despawn.
        if(myChar.effectSoundMute == true)
        {
            //사운도 재생 차단
            return;
        }

        // Each call spawns its own pooled AudioSource, so overlapping effects play side by side.
        Transform t = SoundPool.Instance.soundPool.Spawn(SoundPool.Instance.SoundPrefab);
        AudioClip _audio;
        // _skill chooses the array. _num is a position in that array and must be in range.
        if (!_skill)
            _audio = EffectSound[_num];
        else
            _audio = SkillSound[_num];
        AudioSource _Sound = t.GetComponent<AudioSource>();
        _Sound.clip = _audio;
        _Sound.volume = _volume;

        _Sound.Play();

        // The despawn is scheduled after the clip's length, so the object returns to the pool once
        // playback ends.
        SoundPool.Instance.soundPool.Despawn(t, _audio.length);

    }

    /// <summary>
    /// 게임 종료
    /// </summary>
    protected virtual void OnApplicationQuit()
    {
        // Stores the quit time as a culture-formatted string along with every countdown, the same
        // set that is saved on pause.
        myChar.NowData = DateTime.Now.ToString();
        myChar.SaveNowData();
        myChar.SaveUnitShopTime();
        myChar.SaveGoldAdTime();
        myChar.SaveHeartAdTime();
        myChar.SaveCouponAdTime();
        myChar.SaveCubicAdtime();
        myChar.SaveStageTime();

        for (int i = 0; i < 10; i++)
        {
            myChar.SaveDungeonTime(i);
        }
    }

    /// <summary>
    /// 게임 일시정지
    /// </summary>
    /// <param name="_stats"></param>
    protected virtual void OnApplicationPause(bool _stats)
    {
        // Pausing saves the same state as quitting and records that a pause happened.
        if (_stats)
        {
            pause = true;
	        myChar.NowData = DateTime.Now.ToString();
            myChar.SaveNowData();
            myChar.SaveUnitShopTime();
            myChar.SaveGoldAdTime();
            myChar.SaveHeartAdTime();
            myChar.SaveCouponAdTime();
            myChar.SaveCubicAdtime();
            myChar.SaveStageTime();

            for (int i = 0; i < 10; i++)
            {
                myChar.SaveDungeonTime(i);
            }
        }
        else
        {
            // A resume with no recorded pause is ignored. Otherwise TimeManager gets the current
            // time once per countdown and once per dungeon.
            if (pause)
            {
                pause = false;
                timeManager.SetUnitShopTime(DateTime.Now);
                timeManager.SetGoldAdTime(DateTime.Now);
                timeManager.SetHeartAdTime(DateTime.Now);
                timeManager.SetCouponAdTime(DateTime.Now);
                timeManager.SetCubicAdTime(DateTime.Now);
                timeManager.SetStageTime(DateTime.Now);

                for (int i = 0; i < 10; i++)
                {
                    timeManager.SetDungeonTime(DateTime.Now, i);
                }
            }
        }
    }

    /// <summary>
    /// 퀘스트 갯수 업
    /// </summary>
    /// <param name="_complete">콜백인지</param>
    /// <param name="_num">퀘수트 갯수</param>
    int tempReward;
    /// <summary>
    /// With _complete false, this adds one to the progress of quest _num and saves it. With
    /// _complete true, it claims a reward once progress reaches maxQuest, subtracting the maximum
    /// so any surplus carries over; 7 of 5 leaves 2.
    /// </summary>
    public void UpQuest(bool _complete, int _num)
    {
        if (!_complete)
        {
            myChar.questCount[_num]++;
            myChar.SaveQuestCount(_num);
        }

        else
        {
            if (myChar.questCount[_num] >= myChar.maxQuest[_num])
            {
                myChar.questCount[_num] -= myChar.maxQuest[_num];
                myChar.SaveQuestCount(_num);

                // Sets the base heart reward for quest indexes 0 to 9. Any other index keeps the
                // previous tempReward, because it is a field.
                switch (_num)
                {
                    case 0:
                        tempReward = 3;
                        break;

                    case 1:
                        tempReward = 5;
                        break;

                    case 2:
                        tempReward = 10;
                        break;

                    case 3:
                        tempReward = 10;
                        break;

                    case 4:
                        tempReward = 5;
                        break;

                    case 5:
                        tempReward = 3;
                        break;

                    case 6:
                        tempReward = 3;
                        break;

                    case 7:
                        tempReward = 5;
                        break;

                    case 8:
                        tempReward = 7;
                        break;

                    case 9:
                        tempReward = 10;
                        break;
                }

                // Random.Range(0, 100) returns 0 to 99, so treasureLv[4] works as a percent
                // chance: 0 never succeeds and 100 or more always does. Bases above 5 gain 4 and
                // the rest gain 2, so quest 8's 7 becomes 11 and quest 0's 3 becomes 5.
                if (UnityEngine.Random.Range(0, 100) < myChar.treasureLv[4])
                {
                    if (tempReward > 5)
                    {
                        tempReward = tempReward + 4;
                    }
                    else
                    {
                        tempReward = tempReward + 2;
                    }
                }

                // Hearts are added and saved in every scene. Only in the lobby does it spawn one
                // reward effect per heart, refresh the UI, play sound 3 and show alarm 38.
                myChar.heart += tempReward;
                myChar.SaveHeart();

                if (myChar.NowScene == "Lobby")
                {
                    for (int i = 0; i < tempReward; i++)
                    {
                        ((LobbyManager)this).RewardSpawner(1);
                    }
                    ((LobbyManager)this).SetResourceUI(true);
                    ((LobbyManager)this).SetQuestUI(false, _num);
                    PlayEffectSound(3, 0.7f);
                    OnAlarm(38);
                }

            }

            else
            {
                // Claiming before the target is reached changes nothing and shows alarm 42.
                OnAlarm(42);
            }
        }
    }

    /// <summary>
    /// 천단위로 콤마가 찍힌 문자열 반환
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public string GetThousandCommaText(float data)
    {
        // Zero and negative values return "0". Positive values are rounded to a whole number with
        // group separators, so 1234567.6 gives "1,234,568" under comma grouping.
        if (data > 0f)
        {
            return string.Format("{0:#,###}", data);
        }
        else
            return "0";
    }

    float getMoney;
    public float GetMoney(float _money)
    {
        // Adds 2% per treasureLv[0] level and then floors: 155 at level 3 is 155 × 1.06 = 164.3,
        // which gives 164. The result is also kept in getMoney.
        getMoney = Mathf.Floor(_money * (1 + myChar.treasureLv[0] * 0.02f));
        return getMoney;
    }
}
