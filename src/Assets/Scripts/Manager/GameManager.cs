/*
 * Runs one battle scene from setup to result. Awake caches UI objects by name, and Start sets up
 * the ad banner, tutorial, skill gauge, speed and mode-specific HUD. Start then calls StartGame,
 * which spawns the player's units and, once the tutorial flag is set, runs GameTimeCoroutine to
 * count down and launch the mode's spawn coroutine. Each frame Update expires selections, refills
 * the skill gauge, handles selecting and moving units, ticks the clock and toggles pause on
 * Escape. The shared field nowState moves between Ready, Start, Play, EndGen, Wait, Clear,
 * TimeOver and End under the coroutines, GamePlay and CheckEnd, and CheckProcess turns the final
 * state into result or repeat panels and rewards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class GameManager : ManagerBase {

	/// <summary>
	/// Assigned in Awake; until then Instance logs an error and returns null, so other scripts must
	/// not read it earlier than this object's Awake.
	/// </summary>
	static GameManager _instance = null;


	/// <summary>
	/// Raised by Touch with the clicked world point, with z set to 0, when the "all" toggle is on,
	/// so every subscriber moves at once.
	/// </summary>
	public delegate void UnitMoveHandler(Vector3 DesPos);
	public static event UnitMoveHandler OnMove;
	/// <summary>
	/// Raised by PlayBuildSkill; the damage argument is already scaled, for example nowTotDamage
	/// 1000 with a skill value of 150 gives 1500.
	/// </summary>
	public delegate void BuildSkillHandler(int _skill, float _damage, float _skillValue);
	public static event BuildSkillHandler OnBuildSkill;

	public static GameManager Instance {
		get { 
			if (_instance == null) {
				Debug.LogError ("Singleton == null");
				return null;
			}

			return _instance;
		}
	}

	public GameObject TestHpBar;
	public GameObject BossPrefab;
	public GameObject SkillGauge;
	/// <summary>
	/// Replaced in SetSkillGauge(true) with skillMaxCount instantiated charge icons, so any
	/// inspector contents are discarded.
	/// </summary>
	public GameObject[] NowSkillGauge;
	public Image[] NowSkillGaugeImg;
	public GameObject[] MapList;

	/// <summary>
	/// Cached waits that every countdown and spawn coroutine reuses, so no new wait object is
	/// created per step.
	/// </summary>
	WaitForSeconds oneSecond = new WaitForSeconds(1);
	WaitForSeconds sec75 = new WaitForSeconds (0.75f);
	public GameObject GenPos;
	public GameObject GenPos2;
	public GameObject BossGenPos;
	/// <summary>
	/// Indexed in parallel with InGameSlot and the unit id array in SetUnit: entry i is the spawn
	/// point of the unit shown in slot i.
	/// </summary>
	public Transform[] InitPos;
	public GameObject[] InGameSlot;
	public GameObject[] SubStageIcon;
	InGameSlot[] InGameSlotSctipt;
	/// <summary>
	/// Units in spawn order. Each slot's name is set to its unit's index here, which is how
	/// MenuSelect finds the unit for a slot.
	/// </summary>
	public List<GameObject> InGameUnit = new List<GameObject> ();
	public GameObject SelectObject;
	public float selectTime;
	/// <summary>
	/// One strongest value per armor-reduction type, indexes 0 to 2; SetDecreaseArmor only ever
	/// raises an entry.
	/// </summary>
	public float[] decreaseArmorValue;
	/// <summary>
	/// Seconds since the last select or move command; Update clears the selection once it passes 1.
	/// </summary>
	float selectPassTime;
	bool isSelect=false;
	/// <summary>
	/// Charges currently stored; SkillGuageTimePass adds them, PlayBuildSkill spends them, and
	/// SetSkillGauge lights that many icons.
	/// </summary>
	public int nowSkillCount;
	public float skillGaugeTime;
	/// <summary>
	/// Hard mode sub-stage from 1 to 5, used as a 1-based index into SubStageIcon.
	/// </summary>
	public int subStage=0;


	/// <summary>
	/// Shared game phase. The spawn coroutines, GamePlay and CheckEnd all read and change it, and
	/// CheckProcess acts only on Clear, TimeOver and End.
	/// </summary>
	public StateIndex nowState = StateIndex.Ready;
	/// <summary>
	/// Passed to IsPointerOverGameObject so clicks over UI are not treated as field clicks; Awake
	/// sets it to 0.
	/// </summary>
	int fingerId = -1;
	/// <summary>
	/// Remaining seconds on the round clock, set to 30 in Hard and 50 otherwise by StartGame;
	/// infinite mode shows killCount in its place.
	/// </summary>
	public int gameTime;
	/// <summary>
	/// Monsters alive now: the spawn coroutines add to it and CheckEnd subtracts one per call.
	/// Reaching 60 ends Hard and infinite runs.
	/// </summary>
	public int monsterCount=0;
	/// <summary>
	/// Total monsters spawned in infinite mode; SetInfiniteInfo scales the displayed monster HP and
	/// defense from it.
	/// </summary>
	public int genMonsterCount;
	public bool isAll = false;
	int unitCount = 0;


	GameObject PausePanel, ResultPanel, StartPanel, RepeatPanel, 
	ClearImage, DefeatImage, StartImage, PopupPanel, BossHpBox,
	ResultRestartButton, ResultHomeButton, ResultNextStageButton,  YesButton, NoButton,
	AlreadyGet, RepeatInfo,
	AllButton, x2Button,
	ResultStageReward, ResultBossReward,
	BottomCountBox, BottomSubStageBox, BottomTimeBox, BottomInfiniteInfoBox,
	TutorialPanel, SkillGaugeBox,
	Skill1Button, Skill2Button, 
	PausePanelText, PausePanelRepeatTot, PausePanelRepeatCount, PausePanelHomeBtn, PausePanelReturnBtn, PausePanelStopBtn,
	Tutorial1, Tutorial2, TutorialNextButton;
	GameObject[] SecImage;

	Text RepeatCountText, RepeatTimeText, RepeatCoinNowText, RepeatCoinTotText, 
	ResultStageText, ResultBossText, ResultCouponText,
	TimeText, StageText, PopupPanelText, BossHpGaugeText, YesButtonText, NoButtonText,
	MonsterCountText, Skill1Cost, Skill2Cost,
	InfiniteHpText, InfiniteDefText,
	PausePanelRepeatTotText, PausePanelRepeatCountText, PausePanelInfoText,
	TutorialInfoText;
	Image BossHpGaugeImage, AllButtonImage, x2ButtonImage, ResultStageRewardIcon, ResultBossRewardIcon, ResultCouponIcon, TimeImage,
	Skill1Image, Skill2Image;

	GameObject tempUnit;
	float tempPlayTime;
	Transform tempSkill;

	int nowStage;
	Vector3 DesPos;

	private int[] skill1Info;
	private int[] skill2Info;
	private string skill1Name;
	private string skill2Name;
	private int skillMaxCount;
	private float skillGenTime;
	/// <summary>
	/// Two groups of indexes: the first three name clips passed with two arguments, the last four
	/// name clips passed with the extra true flag, so equal numbers such as ButtonSound and
	/// WindSound refer to different clips.
	/// </summary>
	const int ButtonSound = 0, ClearSound = 4, DefeatSound = 7, WindSound = 0, BoomSound = 1, PoisonSound = 2, LightningSound = 3;	//효과음(02_Effect), 스킬음(03_Skill) 번호

	int getCoin;
	int getHeart;
	int getCoupon;

	/// <summary>
	/// Successful repeat clears, shown on the repeat and pause panels.
	/// </summary>
	int infiniteCount;
	/// <summary>
	/// Money earned across all repeat clears, shown on the repeat and pause panels.
	/// </summary>
	float totCoin;
	/// <summary>
	/// Kills counted by CheckEnd. StartGame does not reset it, so it keeps growing through repeat
	/// rounds; infinite mode shows it on the clock and pays rewards from it.
	/// </summary>
	int killCount;

	bool seeAd;
	/// <summary>
	/// Set by the pause panel's stop button; when true, a repeat clear shows the end text instead
	/// of counting down to the next round.
	/// </summary>
	bool repeatEnd;

	/// <summary>
	/// A private constructor keeps other code from creating the manager with new; Unity creates it
	/// as a component.
	/// </summary>
	GameManager() {
	}

	/// <summary>
	/// Every lookup runs before the SetActive(false) calls at the end, because GameObject.Find only
	/// returns active objects; hiding a panel first would make later finds for its children return
	/// null.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		_instance = this;

		fingerId = 0;

		// Allocated here with exactly three entries, replacing any inspector array, which matches
		// the index range SetDecreaseArmor expects.
		decreaseArmorValue = new float[3];
		SecImage = new GameObject[3];
		skill1Info = new int[4];
		skill2Info = new int[4];
		InGameSlotSctipt = new InGameSlot[InGameSlot.Length];

		TimeText = GameObject.Find ("time_txt").GetComponent<Text> ();
		StageText = GameObject.Find ("stage_txt").GetComponent<Text> ();
		PausePanel = GameObject.Find ("pausepanel");
		ResultPanel = GameObject.Find ("resultpanel");
		StartPanel = GameObject.Find ("startpanel");
		StartImage = GameObject.Find ("start_img");
		ClearImage = GameObject.Find ("clear_img");
		DefeatImage = GameObject.Find ("defeat_img");
		PopupPanel = GameObject.Find ("popuppanel");
		BossHpBox = GameObject.Find ("bosshpbox");
		YesButton = GameObject.Find ("yes_btn");
		NoButton = GameObject.Find ("no_btn");
		AllButton = GameObject.Find ("all_btn");
		x2Button = GameObject.Find ("x2_btn");
		RepeatPanel = GameObject.Find ("repeatpanel");
		ResultHomeButton = GameObject.Find ("resulthome_btn");
		ResultRestartButton = GameObject.Find ("resultrestart_btn");
		ResultNextStageButton = GameObject.Find ("resultnextstage_btn");
		AlreadyGet = GameObject.Find ("alreadyget_txt");
		RepeatInfo = GameObject.Find ("repeatinfo_txt");


		ResultBossReward = GameObject.Find ("resultbossreward");
		ResultStageReward = GameObject.Find ("resultstagereward");
		BottomCountBox = GameObject.Find ("bottomcountbox");
		BottomSubStageBox = GameObject.Find ("bottomsubstagebox");
		BottomTimeBox = GameObject.Find ("bottomtimebox");
		BottomInfiniteInfoBox = GameObject.Find ("bottominfiniteinfobox");
		TutorialPanel = GameObject.Find ("tutorialpanel");
		SkillGaugeBox = GameObject.Find ("skillgaugebox");
		Skill1Button = GameObject.Find ("skill1_btn");
		Skill2Button = GameObject.Find ("skill2_btn");


		PausePanelText = GameObject.Find ("pause_txt");
		PausePanelHomeBtn = GameObject.Find ("pausehome_btn");
		PausePanelReturnBtn = GameObject.Find ("pausereturn_btn");
		PausePanelStopBtn = GameObject.Find ("pausestop_btn");
		PausePanelRepeatTot = GameObject.Find ("pausecoin");
		PausePanelRepeatCount = GameObject.Find ("pausecount");

		Tutorial1 = GameObject.Find ("tutorial1_panel");
		Tutorial2 = GameObject.Find ("tutorial2_panel");
		TutorialNextButton = GameObject.Find ("tutorialnext_btn");
			
		ResultStageText = GameObject.Find ("resultstagereward_txt").GetComponent<Text> ();
		ResultBossText = GameObject.Find ("resultbossreward_txt").GetComponent<Text> ();
		ResultCouponText = GameObject.Find ("resultcoupon_txt").GetComponent<Text> ();
		ResultStageRewardIcon = GameObject.Find ("resultstagereward_img").GetComponent<Image> ();
		ResultBossRewardIcon = GameObject.Find ("resultbossreward_img").GetComponent<Image> ();
		ResultCouponIcon = GameObject.Find ("resultcoupon_img").GetComponent<Image> ();

		PopupPanelText = GameObject.Find ("popup_txt").GetComponent<Text> ();
		BossHpGaugeImage = GameObject.Find ("bosshpgauge_img").GetComponent<Image> ();
		BossHpGaugeText = GameObject.Find ("bosshpgauge_txt").GetComponent<Text> ();

		TimeImage = GameObject.Find ("bottomtimeicon").GetComponent<Image> ();
		RepeatTimeText = GameObject.Find ("repeattime_txt").GetComponent<Text> ();
		RepeatCountText = GameObject.Find ("repeatcount_txt").GetComponent<Text> ();
		RepeatCoinNowText = GameObject.Find ("repeatnow_txt").GetComponent<Text> ();
		RepeatCoinTotText = GameObject.Find ("repeattot_txt").GetComponent<Text> ();
		MonsterCountText = GameObject.Find ("monstercount_txt").GetComponent<Text> ();

		Skill1Cost = GameObject.Find ("skill1cost_txt").GetComponent<Text> ();
		Skill2Cost = GameObject.Find ("skill2cost_txt").GetComponent<Text> ();
		Skill1Image = GameObject.Find ("skill1_img").GetComponent<Image> ();
		Skill2Image = GameObject.Find ("skill2_img").GetComponent<Image> ();

		InfiniteHpText = GameObject.Find ("infinitehp_txt").GetComponent<Text> ();
		InfiniteDefText = GameObject.Find ("infinitedef_txt").GetComponent<Text> ();

		PausePanelRepeatTotText = GameObject.Find ("pauserepeattot_txt").GetComponent<Text> ();
		PausePanelRepeatCountText = GameObject.Find ("pauserepeatcount_txt").GetComponent<Text> ();
		PausePanelInfoText =GameObject.Find ("pauseinfo_txt").GetComponent<Text> ();

		TutorialInfoText = GameObject.Find ("tutorialinfo_txt").GetComponent<Text> ();


		AllButtonImage = AllButton.GetComponent<Image> ();
		x2ButtonImage = x2Button.GetComponent<Image> ();

		// Ordered so index 0 is shown first in the countdown coroutines, giving 3, 2, 1 on screen.
		SecImage [0] = GameObject.Find ("3_txt");
		SecImage [1] = GameObject.Find ("2_txt");
		SecImage [2] = GameObject.Find ("1_txt");


		YesButtonText = YesButton.GetComponentInChildren <Text>();
		NoButtonText = NoButton.GetComponentInChildren <Text>();


		SecImage [0].SetActive (false);
		SecImage [1].SetActive (false);
		SecImage [2].SetActive (false);
		StartImage.SetActive (false);
		PausePanel.SetActive (false);
		ResultPanel.SetActive (false);
		PopupPanel.SetActive (false);
		RepeatPanel.SetActive (false);

		// Caches each slot's InGameSlot component once, so SetUnit can call Set without a lookup
		// per unit.
		for (int i = 0; i < InGameSlot.Length; i++) {
			InGameSlotSctipt [i] = InGameSlot [i].GetComponent<InGameSlot> ();
		}

		// Loaded here and played by SetBgmSound at the end of Start.
		BGM = Resources.Load<AudioClip>("05_Sound/01_Bgm/game"); 

	}

	/// <summary>
	/// Order matters here. InitGame hides every sub-stage icon before SetGameMode shows the first
	/// one in Hard mode, and SetSkillGauge(true) builds the gauge arrays that Update later
	/// refreshes. StartGame comes last so the HUD is ready before units spawn.
	/// </summary>
	protected override void Start()
	{
		base.Start ();

		// Without the first package the banner is shown and the bottom bar sits at -660, 90 units
		// higher than the -750 it uses when there is no banner.
		if (!myChar.isBuyPackage[0]) {
			Singleton<AdManager>.Instance.m_AdMob.ShowBanner ();
			BannerAd.SetActive (true);
			Bottom.transform.localPosition = new Vector3 (0, -660, 0);
		} else {
			BannerAd.SetActive (false);
			Bottom.transform.localPosition = new Vector3 (0, -750, 0);
		}

		myChar.NowScene = "Game";
		subStage = 1;
		isAll = false;
		SetTutorial (myChar.gameTutorial, 1);
		SetTotDamage ();
		SetSkillGauge (true);
		SetX2 ();
		InitGame ();
		SetGameMode ();
		SetBgmSound ();



		StartGame (true);
	}
		
	protected override void Update()
	{
		base.Update ();

		// A selection expires after 1 second only once the tutorial is finished; during the
		// tutorial it stays until the tutorial step clears it.
		if (isSelect&&myChar.gameTutorial == true) {
			selectPassTime += Time.deltaTime;

			if (selectPassTime > 1) {
				SelectObject = null;
				isSelect = false;
				selectPassTime = 0;
			}
		}

		SkillGuageTimePass();

		Touch ();
		GamePlay ();
		Escape ();
	}

	/// <summary>
	/// Tutorial steps advance on user actions: 1 from Start, 2 when a character is clicked, 3 after
	/// a move, and 4 from the next button, which only swaps the panels. The tutorial end button in
	/// OnButtonDown closes it.
	/// </summary>
	void SetTutorial(bool _finish, int _num=1){
		if (_finish) {
			TutorialPanel.SetActive (false);
		} else {
			TutorialPanel.SetActive (true);


			switch (_num) {
			case 1:
				Tutorial1.SetActive (true);
				TutorialNextButton.SetActive (false);
				Tutorial2.SetActive (false);
				TutorialInfoText.text = "원하는 캐릭터를 눌러보세요.";
				break;
			case 2:
				TutorialInfoText.text = "캐릭터의 사정거리가 표시되고 일정시간후 케릭터의 선택이 해제됩니다. 이동하고 싶으신 위치를 눌러보세요";
				break;
			case 3:
				TutorialInfoText.text = "이런 방식으로 케릭터를 이동 시킬수 있습니다.";
				TutorialNextButton.SetActive (true);
				break;
			case 4:
				Tutorial1.SetActive (false);
				Tutorial2.SetActive (true);
				break;
			}
		}
	}

	/// <summary>
	/// Lays out the HUD for the current mode. In Boss mode it also loads BossData, which BossHpSet,
	/// GenBoss and the boss rewards read later, so it must run before the countdown starts.
	/// </summary>
	void SetGameMode(){
		switch (myChar.gameMode) {
		case GameIndex.Normal:
			MapList [0].SetActive (true);
			MapList [1].SetActive (false);

			BossHpBox.SetActive (false);
			BottomCountBox.SetActive (false);
			BottomInfiniteInfoBox.SetActive (false);
			BottomSubStageBox.SetActive (false);

			StageText.text = myChar.nowStage.ToString ();
			TimeImage.sprite = ButtonIcon [2];

			AllButton.transform.localPosition = new Vector3 (310, 440);
			x2Button.transform.localPosition = new Vector3 (215, 440);

			repeatEnd = false;

			break;
		case GameIndex.Hard:
			MapList [0].SetActive (true);
			MapList [1].SetActive (false);

			BossHpBox.SetActive (false);
			BottomCountBox.SetActive (true);
			BottomInfiniteInfoBox.SetActive (false);
			BottomSubStageBox.SetActive (true);

			// Hard stages are numbered from 1000, so nowStage 1007 is shown as 7.
			StageText.text = (myChar.nowStage-1000).ToString ();
			TimeImage.sprite = ButtonIcon [2];

			AllButton.transform.localPosition = new Vector3 (310, 440);
			x2Button.transform.localPosition = new Vector3 (215, 440);

			subStage = 1;
			// Shows the first sub-stage icon, after InitGame hid them all.
			SetSubStage (false, subStage);
			MonsterCountText.text = monsterCount.ToString ();
			break;
		case GameIndex.Boss:

			BossData = BossDataMgr.GetTemplate ((ushort)myChar.nowStage);

			MapList [0].SetActive (false);
			MapList [1].SetActive (true);

			BossHpBox.SetActive (true);
			BottomCountBox.SetActive (false);
			BottomInfiniteInfoBox.SetActive (false);
			BottomSubStageBox.SetActive (false);



			TimeImage.sprite = ButtonIcon [2];

			StageText.text = BossData.Name;
			AllButton.transform.localPosition = new Vector3 (310, 500);
			x2Button.transform.localPosition = new Vector3 (215, 500);

			BossHpSet (true);
			break;
		case GameIndex.infinite:
			MapList [0].SetActive (true);
			MapList [1].SetActive (false);

			BossHpBox.SetActive (false);
			BottomCountBox.SetActive (true);
			BottomSubStageBox.SetActive (false);

			BottomTimeBox.SetActive (true);
			BottomInfiniteInfoBox.SetActive (true);
			SetInfiniteInfo ();
			// Infinite mode shows a different clock icon because the clock field holds the kill
			// count, not seconds.
			TimeImage.sprite = ButtonIcon [3];

			StageText.text = "무한모드";
			AllButton.transform.localPosition = new Vector3 (310, 440);
			x2Button.transform.localPosition = new Vector3 (215, 440);

			MonsterCountText.text = monsterCount.ToString ();
			TimeText.text = killCount.ToString ();
			break;
		}
	}

	/// <summary>
	/// The monster HP shown is (genMonsterCount / 8 + 1) times a multiplier that rises in tiers,
	/// using integer division. For example 20 spawned gives 3 × 50 = 150, and 100 spawned gives 13
	/// × 500 = 6500.
	/// </summary>
	void SetInfiniteInfo(){
		// When the step count times 200 reaches 1E+12, the text is pinned at 1E+12 instead of
		// using the tier table.
		if ((genMonsterCount/8 + 1) * 200f < 1E+12f) {
			if (genMonsterCount < 10)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 30f);
			else if (genMonsterCount < 30)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 50f);
			else if (genMonsterCount < 50)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 100f);
			else if (genMonsterCount < 80)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 200f);
			else if (genMonsterCount < 150) 
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 500f);
			else if (genMonsterCount < 180)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 1000f);
			else if (genMonsterCount < 200)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 1500f);
			else if (genMonsterCount < 250)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 2000f);
			else if (genMonsterCount < 300)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 3000f);
			else if (genMonsterCount < 350)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 5000f);
			else if (genMonsterCount < 400)
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 8000f);
			else
				InfiniteHpText.text = GetThousandCommaText((genMonsterCount / 8 + 1) * 10000f);
		} else {
			InfiniteHpText.text = GetThousandCommaText(1E+12f);
		}
		// Defense level rises by one every 50 spawned monsters, so 120 spawned shows 3.
		InfiniteDefText.text = ((genMonsterCount / 50) + 1).ToString ();
	}

	/// <summary>
	/// With _all true it hides every icon; otherwise it shows icon _num - 1. Earlier icons stay on,
	/// so Hard progress builds up as a row of icons; _num must be between 1 and
	/// SubStageIcon.Length.
	/// </summary>
	void SetSubStage(bool _all, int _num=0){
		if (_all) {
			for (int i = 0; i < SubStageIcon.Length; i++) {
				SubStageIcon [i].SetActive (false);
			}
		} else {
			SubStageIcon [_num-1].SetActive (true);
		}
	}

	void SetReward(){

	}

	/// <summary>
	/// Resets the ad flag, hides the sub-stage icons, shows the starting clock and records the
	/// stage being played.
	/// </summary>
	void InitGame(){
		seeAd = false;
		SetSubStage (true);
		TimeText.text = gameTime.ToString ();
		nowStage = myChar.nowStage;
	}

	/// <summary>
	/// Type 0 is a two-button confirmation used by the pause panel's home button, and type 1 a
	/// single-button notice. The texts come from UIDataMgr templates by id.
	/// </summary>
	void OnPopup(int _type){
		PopupPanel.SetActive (true);

		switch (_type) {
		case 0:
			PopupPanelText.text = UIDataMgr.GetTemplate (34).kor;
			YesButton.SetActive (true);
			NoButton.SetActive (true);
			YesButton.transform.localPosition = new Vector3 (-100, -60, 0);
			NoButton.transform.localPosition = new Vector3 (100, -60, 0);
			YesButtonText.text = UIDataMgr.GetTemplate (3).kor;
			NoButtonText.text = UIDataMgr.GetTemplate (4).kor;
			break;
		case 1:
			PopupPanelText.text = UIDataMgr.GetTemplate (39).kor;
			YesButton.SetActive (false);
			NoButton.transform.localPosition = new Vector3 (0, -60, 0);
			NoButtonText.text = UIDataMgr.GetTemplate (2).kor;
			break;
		}

	}

	public void Get(Vector3 _Object, bool _coin){
		GetSpawner (_Object, _coin);
	}

	/// <summary>
	/// Keeps only the largest value per type, so a weaker reduction arriving later does not replace
	/// a stronger one.
	/// </summary>
	public void SetDecreaseArmor(int _Type, float _Value){
		if (decreaseArmorValue [_Type] < _Value) {
			decreaseArmorValue [_Type] = _Value;
		}
	}
		
	/// <summary>
	/// Runs with true from Start and with false from InfinitePanelCoroutine for each repeat round.
	/// Only the first call spawns units, so repeat rounds reuse the units already on the field. It
	/// resets the clock, coin count and unit count but not killCount or monsterCount.
	/// </summary>
	void StartGame(bool _first){
		StageData = StageDataMgr.GetTemplate ((ushort)myChar.nowStage);

		if (myChar.gameMode == GameIndex.Hard) {
			gameTime = 30;
		} else {
			gameTime = 50;
		}

		getCoin = 0;
		unitCount = 0;

		nowState = StateIndex.Ready;
		TimeText.text = myChar.gameMode == GameIndex.infinite ? killCount.ToString () : gameTime.ToString ();

		if (_first) {
			// nowGroup picks the unit id array: 1 uses nowAttackerNum, 2 groupB and 3 groupC; any
			// other value spawns no units.
			switch (myChar.nowGroup) {
			case 1:
				SetUnit (myChar.nowAttackerNum);
				break;
			case 2:
				SetUnit (myChar.groupB);
				break;
			case 3:
				SetUnit (myChar.groupC);
				break;
			}
		}

		// While the tutorial is unfinished the countdown waits; the tutorial end button starts it
		// instead.
		if (myChar.gameTutorial) {
			StartCoroutine (GameTimeCoroutine ());
		}
	}

	/// <summary>
	/// Each nonzero id fills slot i and spawns a unit at InitPos[i]; a zero hides the slot. The
	/// slot is named with the running unitCount, which equals the new unit's index in InGameUnit,
	/// so _group must not be longer than InGameSlot or InitPos.
	/// </summary>
	void SetUnit(int[] _group){
		for (int i = 0; i < _group.Length; i++) {
			if (_group[i] != 0) {
				UnitData = UnitDataMgr.GetTemplate ((ushort)_group [i]);
				InGameSlot [i].SetActive (true);
				InGameSlot [i].name = unitCount.ToString ();
				InGameSlotSctipt [i].Set (UnitData.Index);
				unitCount++;
				// Prefabs are loaded lazily into the 1-based CacheNum entry of the shared cache.
				// The folder depends on the id range: above 3000 is Elf, above 2000 Orc, else
				// Human, so id 2150 loads from Orc.
				if (prefabManager.UnitCache [UnitData.CacheNum - 1] == null) {
					if (UnitData.Index > 3000) {
						prefabManager.UnitCache [UnitData.CacheNum - 1] = (Resources.Load ("04_Unit/Elf/" + UnitData.Path) as GameObject);
					} else if (UnitData.Index > 2000) {
						prefabManager.UnitCache [UnitData.CacheNum - 1] = (Resources.Load ("04_Unit/Orc/" + UnitData.Path) as GameObject);
					} else {
						prefabManager.UnitCache [UnitData.CacheNum - 1] = (Resources.Load ("04_Unit/Human/" + UnitData.Path) as GameObject);
					}
					tempUnit = Instantiate (prefabManager.UnitCache [UnitData.CacheNum - 1], InitPos [i].position, Quaternion.identity);
				} else {
					tempUnit = Instantiate (prefabManager.UnitCache [UnitData.CacheNum-1], InitPos [i].position, Quaternion.identity);
				}
				InGameUnit.Add (tempUnit);
				// SetInit receives the unit id, not the slot index.
				tempUnit.SendMessage ("SetInit", _group [i]);
			} else {
				InGameSlot [i].SetActive (false);
			}
		}

	}

	/// <summary>
	/// Time.timeScale also scales Time.deltaTime and WaitForSeconds, so at 1.7 the round clock,
	/// gauge refill, spawn intervals and countdowns all run faster too.
	/// </summary>
	void SetX2(){
		if (myChar.x2) {
			x2ButtonImage.sprite = GrayButton [2];
			Time.timeScale = 1.7f;
		} else if (!myChar.x2) {
			x2ButtonImage.sprite = GrayButton [0];
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Spends _gaugeNum charges if enough are stored, refreshes the icons, raises OnBuildSkill with
	/// damage as a percentage of nowTotDamage, then plays _skillRepeat waves of _skillCount
	/// effects. With too few charges it shows alarm 76 and spends nothing.
	/// </summary>
	void PlayBuildSkill(int _gaugeNum, int _damage, int _skillRepeat, int _skill, int _skillValue, string _skillName, int _skillCount, bool _rotation=false, bool _flip=false){
		if (nowSkillCount >= _gaugeNum) {
			nowSkillCount -= _gaugeNum;
			SetSkillGauge ();
			if (OnBuildSkill != null)
				OnBuildSkill (_skill, myChar.nowTotDamage * (_damage * 0.01f), _skillValue);
						
			StartCoroutine (SkillCoroutine (_skillRepeat, _skillCount,  _skillName, _rotation, _flip));
		} else {
			OnAlarm(76);
		}
	}
		
	/// <summary>
	/// Dispatches on the clicked object's name; the click sound plays for any non-null object, even
	/// one whose name matches no case.
	/// </summary>
	public void OnButtonDown(GameObject _pGameObject)
	{
		if (_pGameObject == null) {
			return;
		}

		PlayEffectSound (ButtonSound, 0.7f);

		switch (_pGameObject.name) {
		case "tutorialnext_btn":
			SetTutorial (false, 4);
			break;
		case "skill1_btn":
			// Both skill buttons spawn 10 effects per wave; skill 1 plays 3 waves and skill 2
			// plays 2.
			PlayBuildSkill (skill1Info [0], skill1Info [1], 3, skill1Info [2], skill1Info [3], skill1Name, 10);
			break;
		case "skill2_btn":
			PlayBuildSkill (skill2Info [0], skill2Info [1], 2, skill2Info [2], skill2Info [3], skill2Name, 10);
			break;
		// Marks the tutorial done, saves it and starts the countdown that StartGame skipped while
		// the tutorial was open.
		case "tutorialend_btn":
			TutorialPanel.SetActive (false);
			myChar.gameTutorial = true;
			myChar.SaveGameTutorial ();
			StartCoroutine (GameTimeCoroutine ());
			break;
		case "all_btn":
			if (isAll) {
				isAll = false;
				AllButtonImage.sprite = GrayButton [0];
			} else if (!isAll) {
				isAll = true;
				AllButtonImage.sprite = GrayButton [2];
			} 
			break;
		case "x2_btn":
			// Double speed stays locked until the best stage reaches 5; the setting is saved, so
			// it carries into later sessions through SetX2 in Start.
			if (myChar.stage < 5) {
				OnAlarm(84);
				return;
			}
			if (myChar.x2) {
				myChar.x2 = false;
			} else if (!myChar.x2) {
				myChar.x2 = true;
			} 
			SetX2 ();
			myChar.SaveX2 ();
			break;
		case "pausereturn_btn":
			PausePanel.SetActive (false);
			break;
		case "resultrestart_btn":
			myChar.nextScene = "GameScene";
			SceneManager.LoadScene ("LoadingScene");
			ResultPanel.SetActive (false);
			break;
		// With repeatEnd set, the next repeat clear shows the end text instead of starting the
		// countdown to another round.
		case "pausestop_btn":
			repeatEnd = true;
			SetPausePanel (true);
			break;
		case "pause_btn":
			if (myChar.repeat) {
				SetPausePanel (true);
			} else {
				SetPausePanel ();
			}



			break;
		case "resultnextstage_btn":
			// Advances only up to stage 120; from stage 120 it shows alarm 41 and stays.
			if (myChar.nowStage < 120) {
				myChar.nowStage++;
				myChar.nextScene = "GameScene";
				SceneManager.LoadScene ("LoadingScene");
				ResultPanel.SetActive (false);
			} else {
				OnAlarm (41);
			}
			break;
		case "resulthome_btn":
			myChar.nextScene = "LobbyScene";
			SceneManager.LoadScene ("LoadingScene");
			break;
		case "pausehome_btn":
			OnPopup (0);
			break;
		case "yes_btn":
			myChar.nextScene = "LobbyScene";
			SceneManager.LoadScene ("LoadingScene");
			break;
		case "no_btn":
			PopupPanel.SetActive (false);
			break;
		case "repeatstop_btn":
			// StopCoroutine with a string stops only coroutines started with the string overload,
			// which is how SetRepeatPanel starts this one.
			StopCoroutine ("InfinitePanelCoroutine");
			RepeatTimeText.text = "끝";
			break;
		case "repeathome_btn":
			StopCoroutine ("InfinitePanelCoroutine");
			myChar.nextScene = "LobbyScene";
			SceneManager.LoadScene ("LoadingScene");
			break;
		}

	}

	/// <summary>
	/// The plain layout shows only home and return. The repeat layout adds the run count, total
	/// coins, the stop button and a status text that depends on repeatEnd, and spreads the buttons
	/// wider.
	/// </summary>
	void SetPausePanel(bool _repeat=false){
		PausePanel.SetActive (true);

		if (!_repeat) {
			PausePanelRepeatCount.SetActive (false);
			PausePanelRepeatTot.SetActive (false);
			PausePanelStopBtn.SetActive (false);
			PausePanelInfoText.gameObject.SetActive (false);
			PausePanelHomeBtn.transform.localPosition = new Vector2 (-90, -85);
			PausePanelReturnBtn.transform.localPosition = new Vector2 (90, -85);
			PausePanelText.transform.localPosition = new Vector2 (0, 75);
		} else {
			PausePanelRepeatCount.SetActive (true);
			PausePanelRepeatTot.SetActive (true);
			PausePanelStopBtn.SetActive (true);
			PausePanelInfoText.gameObject.SetActive (true);
			if (repeatEnd)
				PausePanelInfoText.text = "반복종료";
			else
				PausePanelInfoText.text = "반복진행중..";
			PausePanelRepeatCountText.text = "횟수 : " + infiniteCount;
			PausePanelRepeatTotText.text = GetThousandCommaText (totCoin);
			PausePanelHomeBtn.transform.localPosition = new Vector2 (-135, -110);
			PausePanelReturnBtn.transform.localPosition = new Vector2 (135, -110);
			PausePanelText.transform.localPosition = new Vector2 (0, 145);
		}


	}

	/// <summary>
	/// _num is a slot index, which matches the unit's index in InGameUnit as set up by SetUnit;
	/// selecting restarts the 1-second expiry.
	/// </summary>
	public void MenuSelect(int _num){
		SelectObject = InGameUnit [_num];

		SelectObject.SendMessage ("Select", true);
		selectPassTime = 0;
		isSelect = true;
	}

	void Touch()
	{
		// Clicks on UI are ignored, so buttons do not also move or select units.
		if(EventSystem.current.IsPointerOverGameObject(fingerId))
		{
			return;
		}

		Ray raycastPos = Camera.main.ScreenPointToRay(Input .mousePosition);
		// The mask 256 limits the ray to layer 8, so only colliders on that layer count as a hit.
		RaycastHit2D hitInfo = Physics2D.Raycast(raycastPos.origin, raycastPos.direction, Mathf.Infinity, 256);


		if (Input.GetMouseButtonDown (0)) {
			DesPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			DesPos.z = 0;

			// There are three paths. With the toggle on, every unit gets the target; with field
			// clicks allowed, an empty point moves the selected unit and a character hit selects
			// it; otherwise a click only moves the current selection.
			if (isAll) {
				OnMove(DesPos);
			} else if (myChar.canFieldClick) {
				if (hitInfo.collider == null) {
					if (SelectObject != null) {
						SelectObject.SendMessage ("Move", DesPos);
						selectPassTime = 0;
						isSelect = true;
						// During the tutorial a move clears the selection at once and shows step
						// 3, so the player has to select again.
						if (!myChar.gameTutorial) {
							SetTutorial(false, 3);
							SelectObject = null;
							isSelect = false;
							selectPassTime = 0;
						}
					}
					return;
				} else {
					if (hitInfo.collider.CompareTag ("Character")) {
						if (!myChar.gameTutorial) {
							SetTutorial(false, 2);
						}
						SelectObject = hitInfo.collider.gameObject;
						SelectObject.SendMessage ("Select", true);
						selectPassTime = 0;
						isSelect = true;
					} 
				}
			} else {
				if (SelectObject != null) {
					SelectObject.SendMessage ("Move", DesPos);
					selectPassTime = 0;
					isSelect = true;
				}
			}
		}
	}

	/// <summary>
	/// Only Clear, TimeOver and End cause any action; the other states are accepted and ignored.
	/// </summary>
	public void CheckProcess(StateIndex _now){
		switch (_now) {
		case StateIndex.Ready:

			break;
		case StateIndex.Start:

			break;
		case StateIndex.EndGen:

			break;
		case StateIndex.Clear:
			if (myChar.repeat) {
				if (PausePanel.activeSelf)
					PausePanel.SetActive (false);
				// Repeat mode closes any open pause panel and goes to the repeat panel instead of
				// the result panel.
				SetRepeatPanel (true);
			} else {
				// The result panel must run before the best-stage record below: SetResultPanel
				// compares nowStage with the old best to decide whether a ticket is given, so
				// updating the record first would mark every first clear as already claimed.
				SetResultPanel (true);
			}

			if (myChar.gameMode == GameIndex.Boss)
				UpQuest (false, 3);
			else {
				UpQuest (false, 4);

				if (myChar.gameMode == GameIndex.Normal) {
					// The record only rises, is capped at 120 for normal and 30 for Hard, and is
					// saved and sent to the leaderboard only when beaten.
					if (myChar.stage < 120) {
						if (myChar.nowStage > myChar.stage) {
							myChar.stage = myChar.nowStage;
							myChar.SaveStage ();
							Singleton<GoogleManager>.Instance.ReportScore ((int)myChar.stage, "YOUR_STAGE_LEADERBOARD_ID", delegate(bool success) {
							});
						}
					}
				} else if (myChar.gameMode == GameIndex.Hard) {
					if (myChar.hardStage < 30) {
						if (myChar.nowStage - 1000 > myChar.hardStage) {
							myChar.hardStage = myChar.nowStage - 1000;
							myChar.SaveHardStage ();
							Singleton<GoogleManager>.Instance.ReportScore ((int)myChar.hardStage, "YOUR_HARD_LEADERBOARD_ID", delegate(bool success) {
							});
						}
					}
				}
			}

			// The background music is lowered before the clear sound plays.
			Sound.volume = 0.2f;
			PlayEffectSound (ClearSound, 0.7f);
			break;
		case StateIndex.TimeOver:

			if (myChar.repeat) {
				SetRepeatPanel (false);
			}else {
				SetResultPanel (false);
			}

			PlayEffectSound (DefeatSound, 0.7f);
			break;
		case StateIndex.End:
			// Infinite runs end here when the field fills, and they are shown as a clear so kill
			// rewards are paid.
			SetResultPanel (true);
			PlayEffectSound (ClearSound, 0.7f);
			break;
		}
	}

	/// <summary>
	/// On a clear it counts the run, pays and saves GetMoney(StageData.Money), and starts the
	/// 3-second countdown to the next round unless repeatEnd is set. On a failure no countdown
	/// starts, so the repeat chain stops there.
	/// </summary>
	void SetRepeatPanel(bool _clear){
		RepeatPanel.SetActive (true);
		ResultPanel.SetActive (false);

		if (_clear) {
			RepeatInfo.SetActive (true);
			if (!repeatEnd)
				StartCoroutine ("InfinitePanelCoroutine");
			else
				RepeatTimeText.text = "끝";
			infiniteCount++;
			RepeatCountText.text = "성공횟수 : " + infiniteCount;
			totCoin += GetMoney (StageData.Money);
			myChar.money += GetMoney (StageData.Money);	
			myChar.SaveMoney ();
			RepeatCoinTotText.text = totCoin.ToString ();
			RepeatCoinNowText.text = GetMoney (StageData.Money).ToString ();
		} else {
			RepeatInfo.SetActive (false);
			RepeatTimeText.text = "실패";
			RepeatCoinTotText.text = totCoin.ToString ();
			RepeatCoinNowText.text = "0";

		}
	}

	/// <summary>
	/// Shows the win or loss layout and pays rewards for the mode. After any clear all four
	/// currencies are saved together, even those that did not change.
	/// </summary>
	void SetResultPanel(bool _clear){
		ResultPanel.SetActive (true);
		RepeatPanel.SetActive (false);
		if (_clear) {
			DefeatImage.SetActive (false);
			ClearImage.SetActive (true);
			ResultNextStageButton.SetActive (true);
			ResultRestartButton.transform.localPosition = new Vector3 (-150, -220, 0);
			ResultHomeButton.transform.localPosition = new Vector3 (0, -220, 0);
			ResultNextStageButton.transform.localPosition = new Vector3 (150, -220, 0);


			if (myChar.gameMode == GameIndex.Boss || myChar.gameMode == GameIndex.Hard || myChar.gameMode == GameIndex.infinite) {
				ResultBossReward.SetActive (true);
				ResultStageReward.SetActive (false);

				ResultRestartButton.SetActive (false);
				ResultNextStageButton.SetActive (false);
				ResultCouponText.gameObject.SetActive (true);
				AlreadyGet.SetActive (false);

				if (myChar.gameMode == GameIndex.Boss) {
					// Condition 0 or 3 pays base money plus RewardValue[0] hearts or coupons,
					// chosen by Reward[0] being 2 or 6. Condition 1 pays 1.5× money plus
					// RewardValue[2] cubes, and condition 2 pays 1.3× money plus double hearts or
					// coupons. For example RewardValue[1] = 1000 passes 1500 to GetMoney under
					// condition 1.
					switch (myChar.dungeonCondition) {
					case 0:
					case 3:
						ResultBossText.text = GetMoney (BossData.RewardValue [1]).ToString ();
						ResultCouponText.text = BossData.RewardValue [0].ToString ();
						myChar.money += GetMoney (BossData.RewardValue [1]);
						ResultBossRewardIcon.sprite = ButtonIcon [0];
						if (BossData.Reward [0] == 2) {
							myChar.heart += BossData.RewardValue [0];
							ResultCouponIcon.sprite = ButtonIcon [1];
						} else if (BossData.Reward [0] == 6) {
							myChar.coupon += BossData.RewardValue [0];
							ResultCouponIcon.sprite = ButtonIcon [4];
						}
						break;
					case 1:
						ResultBossText.text = GetMoney (BossData.RewardValue [1] * 1.5f).ToString ();
						ResultCouponText.text = BossData.RewardValue [2].ToString ();
						myChar.money += GetMoney (BossData.RewardValue [1] * 1.5f);
						ResultCouponIcon.sprite = ButtonIcon [5];
						myChar.cubic += BossData.RewardValue [2];
						myChar.SaveCubic ();
						break;
					case 2:
						ResultBossText.text = GetMoney (BossData.RewardValue [1] * 1.3f).ToString ();
						ResultCouponText.text = (BossData.RewardValue [0] * 2f).ToString ();
						myChar.money += GetMoney (BossData.RewardValue [1] * 1.3f);
						if (BossData.Reward [0] == 2) {
							myChar.heart += BossData.RewardValue [0] * 2f;
							ResultCouponIcon.sprite = ButtonIcon [1];
						} else if (BossData.Reward [0] == 6) {
							myChar.coupon += BossData.RewardValue [0] * 2f;
							ResultCouponIcon.sprite = ButtonIcon [4];
						}
						break;
					}
					// Sets the boss cooldown to 600 minus 12 per level of treasure 5, so level 10
					// gives 480.
					myChar.dungeonTime [BossData.Index - 1] = 600 - (myChar.treasureLv [5] * 12);
					myChar.SaveDungeonTime (BossData.Index - 1);

				} else if (myChar.gameMode == GameIndex.Hard) {
					// In Hard mode StageData.Ticket is paid as coupons and StageData.Money as
					// hearts, not money.
					ResultBossText.text = StageData.Ticket.ToString ();
					ResultBossRewardIcon.sprite = ButtonIcon [4];
					ResultCouponText.text = StageData.Money.ToString ();
					ResultCouponIcon.sprite = ButtonIcon [1];
					myChar.heart += StageData.Money;
					myChar.coupon += StageData.Ticket;
					myChar.stageTime = 180;
					myChar.SaveStageTime ();
					myChar.SaveHeart ();
					myChar.SaveCoupon ();
				} else if (myChar.gameMode == GameIndex.infinite) {
					ResultBossRewardIcon.sprite = ButtonIcon [0];
					// Infinite pays GetMoney of 50 per kill and one coupon per 20 kills with
					// integer division, so 130 kills passes 6500 to GetMoney and gives 6 coupons.
					ResultBossText.text = GetMoney (killCount * 50).ToString ();
					ResultCouponIcon.sprite = ButtonIcon [4];
					ResultCouponText.text = (killCount / 20).ToString ();
					myChar.money += GetMoney (killCount * 50);
					myChar.coupon += (killCount / 20);
					myChar.dungeonTime [0] = 600 - (myChar.treasureLv [5] * 12);
					if (killCount > myChar.infiniteKillCount) {
						myChar.infiniteKillCount = killCount;
						myChar.SaveInfiniteKillCount ();
						Singleton<GoogleManager>.Instance.ReportScore (myChar.infiniteKillCount, "YOUR_INFINITE_LEADERBOARD_ID", delegate(bool success) {
						});
					}
					myChar.SaveDungeonTime (0);
				}
			} else {
				ResultStageReward.SetActive (true);
				ResultBossReward.SetActive (false);

				ResultRestartButton.SetActive (true);
				ResultNextStageButton.SetActive (true);
				ResultStageText.text = GetMoney (StageData.Money).ToString ();
				myChar.money += GetMoney (StageData.Money);
				ResultCouponIcon.sprite = ButtonIcon [4];
				ResultBossRewardIcon.sprite = ButtonIcon [0];
				// A ticket is paid only when this stage is beyond the best cleared stage; a replay
				// shows the already-received text instead.
				if (myChar.nowStage > myChar.stage) {
					ResultCouponText.gameObject.SetActive (true);
					AlreadyGet.SetActive (false);
					ResultCouponText.text = StageData.Ticket.ToString ();
					myChar.coupon += StageData.Ticket;
				} else {
					AlreadyGet.SetActive (true);
					ResultCouponText.gameObject.SetActive (false);
				}
			}

			myChar.SaveCoupon ();
			myChar.SaveMoney ();
			myChar.SaveHeart ();
			myChar.SaveCubic ();
		} else {
			DefeatImage.SetActive (true);
			ClearImage.SetActive (false);
			ResultNextStageButton.SetActive (false);
			if (myChar.gameMode == GameIndex.Boss) {
				ResultHomeButton.transform.localPosition = new Vector3 (0, -220, 0);
				ResultRestartButton.SetActive (false);
				ResultBossReward.SetActive (true);
				ResultStageReward.SetActive (false);
				ResultCouponText.gameObject.SetActive (true);
				AlreadyGet.SetActive (false);
				ResultBossText.text = "-";
				ResultCouponText.text = "-";
			} else if (myChar.gameMode == GameIndex.Hard) {
				ResultHomeButton.transform.localPosition = new Vector3 (0, -220, 0);
				ResultRestartButton.SetActive (false);
				ResultBossReward.SetActive (true);
				ResultStageReward.SetActive (false);
				ResultCouponText.gameObject.SetActive (true);
				AlreadyGet.SetActive (false);
				ResultCouponIcon.sprite = ButtonIcon [1];
				ResultBossRewardIcon.sprite = ButtonIcon [4];
				ResultBossText.text = "-";
				ResultCouponText.text = "-";

			} else {
				ResultRestartButton.SetActive (true);
				ResultHomeButton.transform.localPosition = new Vector3 (-100, -220, 0);
				ResultRestartButton.transform.localPosition = new Vector3 (100, -220, 0);
				ResultCouponIcon.sprite = ButtonIcon [4];
				ResultBossRewardIcon.sprite = ButtonIcon [0];
				ResultStageReward.SetActive (true);
				ResultBossReward.SetActive (false);
				ResultStageText.text = "-";
				ResultCouponText.text = "-";
				AlreadyGet.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Each call counts one kill. In Boss mode any call clears unless time already ran out. In
	/// normal and Hard modes a clear needs an empty field after spawning has finished.
	/// </summary>
	public void CheckEnd(){
		
		monsterCount--;
		killCount++;

		if (myChar.gameMode == GameIndex.Boss) {

			if (nowState == StateIndex.TimeOver)
				return;
			
			nowState = StateIndex.Clear;

			CheckProcess (nowState);
		} else {
			if (myChar.gameMode == GameIndex.Hard) {
				MonsterCountText.text = monsterCount.ToString ();
			}
			if (myChar.gameMode == GameIndex.infinite) {
				MonsterCountText.text = monsterCount.ToString ();
				TimeText.text = killCount.ToString ();
			}

			if (myChar.gameMode == GameIndex.Normal) {
				if (monsterCount == 0 && nowState == StateIndex.EndGen) {
					nowState = StateIndex.Clear;

					CheckProcess (nowState);
				}
			} else if (myChar.gameMode == GameIndex.Hard) {
				if (monsterCount == 0&&nowState == StateIndex.EndGen) {
					// After sub-stage 5 the run is cleared; before it, the clock resets to 30, the
					// next icon lights up and HardCoroutine counts down to the next wave.
					if (subStage == 5) {
						nowState = StateIndex.Clear;

						CheckProcess (nowState);
					} else {
						nowState = StateIndex.Wait;
						gameTime = 30;
						subStage++;
						SetSubStage (false, subStage);
						StartCoroutine (HardCoroutine ());
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits one second, then loads and places the prefab named by BossData.Path at the boss spawn
	/// point.
	/// </summary>
	IEnumerator GenBoss(){
		yield return oneSecond;
		Instantiate (Resources.Load ("07_Boss/"+BossData.Path), BossGenPos.transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Spawns 20 pairs 0.75 s apart, up to 40 monsters over 15 s. Monsters left from earlier
	/// sub-stages still count toward the limit of 60, which sets TimeOver and stops all coroutines.
	/// </summary>
	IEnumerator HardGenCoroutine(){
		for (int i = 0; i < 20; i++) {
			yield return sec75;
			MonsterSpawner (GenPos.transform.position);
			// The second spawn point's monsters get the left flag and are initialised again.
			MonsterSpawner (GenPos2.transform.position, false, true);
			monsterCount += 2;
			MonsterCountText.text = monsterCount.ToString ();

			if (monsterCount >= 60) {
				nowState = StateIndex.TimeOver;
				CheckProcess (nowState);
				StopAllCoroutines ();
				yield break;
			}
		}

		nowState = StateIndex.EndGen;
	}

	/// <summary>
	/// Spawns 40 monsters 0.75 s apart, 30 s in all, well inside the 50 s clock; EndGen then lets
	/// CheckEnd declare a clear once the field is empty.
	/// </summary>
	IEnumerator GenCoroutine(){
		for (int i = 0; i < 40; i++) {
			yield return sec75;
			MonsterSpawner (GenPos.transform.position);
			monsterCount++;
		}

		nowState = StateIndex.EndGen;
	}

	/// <summary>
	/// Spawns a pair every 0.75 s with no end. At 60 alive it sets End, and StopAllCoroutines ends
	/// this loop, whose next wait never resumes.
	/// </summary>
	IEnumerator InfiniteCoroutine(){
		while (true) {
			yield return sec75;
			SetInfiniteInfo ();
			MonsterSpawner (GenPos.transform.position);
			MonsterSpawner (GenPos2.transform.position, true, true);
			monsterCount += 2;
			genMonsterCount += 2;
			MonsterCountText.text = monsterCount.ToString ();

			if (monsterCount >= 60) {
				nowState = StateIndex.End;
				CheckProcess (nowState);
				StopAllCoroutines ();
			}
		}
	}

	/// <summary>
	/// Counts down three seconds on the repeat panel, then hides it and starts a new round. It is
	/// started by name so the repeat stop and home buttons can stop it.
	/// </summary>
	IEnumerator InfinitePanelCoroutine(){
		RepeatTimeText.text = "3";
		yield return oneSecond;
		RepeatTimeText.text = "2";
		yield return oneSecond;
		RepeatTimeText.text = "1";
		yield return oneSecond;
		RepeatTimeText.text = "0";
		RepeatPanel.SetActive (false);
		StartGame (false);
	}

	/// <summary>
	/// Countdown between Hard sub-stages. Unlike GameTimeCoroutine it shows no start image and sets
	/// Play as soon as the wave coroutine starts.
	/// </summary>
	IEnumerator HardCoroutine(){
		StartPanel.SetActive (true);
		StartImage.SetActive (false);
		SecImage [0].SetActive (true);
		yield return oneSecond;

		SecImage [0].SetActive (false);
		SecImage [1].SetActive (true);
		yield return oneSecond;

		SecImage [1].SetActive (false);
		SecImage [2].SetActive (true);
		yield return oneSecond;

		SecImage [2].SetActive (false);
		StartCoroutine (HardGenCoroutine ());

		StartPanel.SetActive (false);
		nowState = StateIndex.Play;
	}

	/// <summary>
	/// Shows 3, 2, 1, starts the spawner for the current mode and then shows the start image for
	/// one second. The state stays Start during that second, so GamePlay does not tick the clock
	/// until Play is set.
	/// </summary>
	IEnumerator GameTimeCoroutine(){
		nowState = StateIndex.Start;
		StartPanel.SetActive (true);
		SecImage [0].SetActive (true);
		yield return oneSecond;

		SecImage [0].SetActive (false);
		SecImage [1].SetActive (true);
		yield return oneSecond;

		SecImage [1].SetActive (false);
		SecImage [2].SetActive (true);
		yield return oneSecond;

		SecImage [2].SetActive (false);
		if (myChar.gameMode == GameIndex.Normal) {
			StartCoroutine (GenCoroutine ());
		} else if (myChar.gameMode == GameIndex.Hard) {
			StartCoroutine (HardGenCoroutine ());
		} else if (myChar.gameMode == GameIndex.Boss) {
			StartCoroutine (GenBoss ());
		} else if (myChar.gameMode == GameIndex.infinite) {
			StartCoroutine (InfiniteCoroutine ());
		}
		StartImage.SetActive (true);
		yield return oneSecond;

		StartImage.SetActive (false);
		StartPanel.SetActive (false);
		nowState = StateIndex.Play;
	}

	/// <summary>
	/// Counts the clock down in whole seconds only during Play or EndGen, and never in infinite
	/// mode. Subtracting 1 instead of resetting keeps the leftover fraction, so 1.02 s leaves 0.02
	/// toward the next second.
	/// </summary>
	void GamePlay(){
		if (myChar.gameMode == GameIndex.infinite)
			return;

		if (nowState == StateIndex.Play || nowState == StateIndex.EndGen) {
			tempPlayTime += Time.deltaTime;

			if (tempPlayTime >= 1) {
				if (gameTime > 0) {
					gameTime--;
					tempPlayTime -= 1;
					TimeText.text = gameTime.ToString ();
				}
				else {
					// When Hard time runs out before sub-stage 5, it advances only once spawning
					// has ended; while still in Play nothing happens until HardGenCoroutine sets
					// EndGen. At sub-stage 5, or in other modes, running out of time is a loss
					// unless the run has already cleared.
					if (myChar.gameMode == GameIndex.Hard) {
						if (subStage == 5) {
							if (nowState != StateIndex.Clear) {
								nowState = StateIndex.TimeOver;
								CheckProcess (nowState);
							}
						} else {
							if (nowState == StateIndex.EndGen) {
								nowState = StateIndex.Wait;
								gameTime = 30;
								subStage++;
								SetSubStage (false, subStage);
								StartCoroutine (HardCoroutine ());
							}
						}
					}
					else {
						if (nowState != StateIndex.Clear) {
							nowState = StateIndex.TimeOver;
							CheckProcess (nowState);
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// The first call shows the boss's starting HP reduced by 0.4% per level of treasure 6, so Hp
	/// 100000 at level 25 shows 90000/100000, with the bar still full. Later calls clamp negative
	/// HP to 0 and fill by now / max, so _max must not be 0.
	/// </summary>
	public void BossHpSet(bool _first, float _now=0, float _max=0){
		if (_first) {
			BossHpGaugeText.text = GetThousandCommaText(BossData.Hp*(1-(MyObject.myChar.treasureLv[6]*0.004f))) + "/" + GetThousandCommaText(BossData.Hp);
			BossHpGaugeImage.fillAmount = 1;
		} else {
			if (_now <= 0) {
				_now = 0;
				BossHpGaugeText.text = GetThousandCommaText(_now) + "/" + GetThousandCommaText(_max);
				BossHpGaugeImage.fillAmount = _now/_max;
			} else {
				BossHpGaugeText.text = GetThousandCommaText(_now) + "/" + GetThousandCommaText(_max);
				BossHpGaugeImage.fillAmount = _now/_max;
			}
		}
	}

	/// <summary>
	/// Escape closes an open pause panel, or else opens it in the repeat or plain layout.
	/// </summary>
	void Escape()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (PausePanel.activeSelf) {
				PausePanel.SetActive (false);
			}else {
				if (myChar.repeat) {
					SetPausePanel (true);
				}else {
					SetPausePanel ();
				}
			}
		}
	}

	/// <summary>
	/// Takes a bar from the pool at the target's world position and binds it to the target; the
	/// caller keeps the returned transform, since no timed despawn is set here.
	/// </summary>
	public Transform HpBarSpawner(Transform _Object){
		int num = HpBarPool.Instance.HpAmount;

		Vector3 pos = Camera.main.WorldToScreenPoint (_Object.position);

		Transform hp = HpBarPool.Instance.hpPool.Spawn (HpBarPool.Instance.HpBarPrefab, _Object.position, Quaternion.identity);
		HpBar hpScript = hp.GetComponent<HpBar> ();
		hpScript.Target = _Object;
		num--;

		return hp;
	}

	/// <summary>
	/// The pooled number is placed at the screen point of the world position. Critical hits get
	/// white text with an outline, normal hits black text without one, and it returns to the pool
	/// after 0.5 s.
	/// </summary>
	public void DamageSpawner(Vector3 _Object, float _num, bool _cri=false){
		int num = DamagePool.Instance.DamageAmount;

		Vector3 pos = Camera.main.WorldToScreenPoint (_Object);

		Transform dam = DamagePool.Instance.damagePool.Spawn 
			(DamagePool.Instance.DamagePrefab, pos, Quaternion.identity);

		Text text = dam.GetComponentInChildren<Text>();
		Outline outline = dam.GetComponentInChildren<Outline> ();
		text.text = _num.ToString ();

		if (!_cri) {
			text.color = Color.black;
		} else {
			text.color = Color.white;
		}

		if (!_cri) {
			outline.enabled = false;
		} else {
			outline.enabled = true;
		}

		num--;
		DamagePool.Instance.damagePool.Despawn (dam, 0.5f);
	}

	public void HitSpawner(Vector3 _Object){
		int num = HitEffectPool.Instance.HitAmount;

		Transform hit = HitEffectPool.Instance.hitPool.Spawn 
			(HitEffectPool.Instance.HitPrefab, _Object, Quaternion.Euler(0,0,Random.Range(0, 360)));
		num--;
		HitEffectPool.Instance.hitPool.Despawn (hit, 0.1f);
	}

	/// <summary>
	/// Only _left changes the spawned monster here: it sets infiniteLeft and calls Init again so
	/// the monster applies that flag.
	/// </summary>
	public void MonsterSpawner(Vector3 _Object, bool _infinite=false, bool _left=false){
		int num = MonsterPool.Instance.MonsterAmount;
	
		Transform mon = MonsterPool.Instance.monsterPool.Spawn 
			(MonsterPool.Instance.MonsterPrefab, _Object, Quaternion.identity);
		if (_left) {
			mon.GetComponent<Monster> ().infiniteLeft = true;
			mon.GetComponent<Monster> ().Init ();
		}
		num--;
	}

	/// <summary>
	/// Shows the sprite used for money when _coin is true and the one used for hearts otherwise,
	/// and returns the pickup to the pool after 0.25 s.
	/// </summary>
	public void GetSpawner(Vector3 _Object, bool _coin = true){
		int num = GenPool.Instance.GenAmount;

		Transform get = GenPool.Instance.genPool.Spawn 
			(GenPool.Instance.GenPrefab, _Object, Quaternion.identity);

		if (_coin) {
			get.GetComponentInChildren<SpriteRenderer> ().sprite = ButtonIcon[0];
		} else {
			get.GetComponentInChildren<SpriteRenderer> ().sprite = ButtonIcon[1];
		}
		num--;
		GenPool.Instance.genPool.Despawn (get, 0.25f);
	}

	/// <summary>
	/// Unit skill effect: it carries damage, owner and target transform through SetInfo(true, ...),
	/// and its sorting layer defaults to "effect".
	/// </summary>
	public void SkillSpawner(GameObject _Object, Transform _Pos, string _name, string _sort="effect", bool _rotate=false, bool _flip=false, float _damage=0){
		int num = SkillPool.Instance.spawnAmount;

		tempSkill = SkillPool.Instance.skillPool.Spawn 
			(SkillPool.Instance.SkillPrefab, _Pos.position, Quaternion.identity);
		if (_rotate) {
			tempSkill.transform.localRotation = Quaternion.Euler (0, 0, Random.Range (0, 360));
		} else if (_flip) {
			// The scale is reset before the random flip, so a pooled instance mirrored by an
			// earlier use does not stay mirrored; each effect faces either way with even odds.
			tempSkill.transform.localScale = Vector3.one;
			if (Random.Range (0, 2) == 0) {
				Vector3 scale = tempSkill.transform.localScale;
				scale.x = scale.x * -1;
				tempSkill.transform.localScale = scale;
			}
		}

		tempSkill.GetComponentInChildren<SpriteRenderer> ().sortingLayerName = _sort;

		tempSkill.GetComponentInChildren<Skill> ().SetInfo (true, _damage, _Object, _Pos);
		tempSkill.GetComponentInChildren<Animator> ().SetTrigger (_name);
		num--;
	}

	/// <summary>
	/// Build skill effect: SetInfo(false, 0, null, null) gives it no damage or owner, while
	/// PlayBuildSkill sends the damage through OnBuildSkill. Random rotation takes priority over
	/// flipping.
	/// </summary>
	public void BuildSkillSpawner(Vector2 _Pos, string _name, bool _rotation=false, bool _flip=false){
		int num = SkillPool.Instance.spawnAmount;

		tempSkill = SkillPool.Instance.skillPool.Spawn 
			(SkillPool.Instance.SkillPrefab, _Pos, Quaternion.identity);

		tempSkill.GetComponentInChildren<Animator> ().SetTrigger (_name);
		tempSkill.GetComponentInChildren<Skill> ().SetInfo (false, 0, null, null);

		if (_rotation) {
			tempSkill.transform.localRotation = Quaternion.Euler (0, 0, Random.Range (0, 360));
		} else if (_flip) {
			tempSkill.transform.localScale = Vector3.one;
			if (Random.Range (0, 2) == 0) {
				Vector3 scale = tempSkill.transform.localScale;
				scale.x = scale.x * -1;
				tempSkill.transform.localScale = scale;
			}
		}
		num--;
	}

	/// <summary>
	/// Adds one charge each time skillGenTime seconds pass, up to skillMaxCount. The timer resets
	/// to 0, dropping any overshoot, and stops advancing while the gauge is full.
	/// </summary>
	void SkillGuageTimePass(){
		if (nowSkillCount < skillMaxCount) {
			skillGaugeTime += Time.deltaTime;
			if (skillGaugeTime >= skillGenTime) {
				nowSkillCount += 1;
				skillGaugeTime = 0;
				SetSkillGauge ();
			}
		}

	}

	/// <summary>
	/// With _first it sizes the gauge from build level buildLv[0]. Each level from 1 to level - 1
	/// adds a charge if it is 1, 2, 10, 16 or 20, and otherwise cuts 0.1 s from a 5 s refill. For
	/// example level 12 gives 3 + 3 = 6 charges and 5 - 0.8 = 4.2 s. Without _first it lights the
	/// first nowSkillCount icons.
	/// </summary>
	void SetSkillGauge(bool _first=false, bool _all=false){
		if (_first) {
			int genTimeUpCount=0;
			int gaugeUpCount=0;
			for (int i = 1; i < myChar.buildLv [0]; i++) {
				if (i == 1 || i == 2 || i == 10 || i == 16 || i == 20) {
					gaugeUpCount++;
				} else {
					genTimeUpCount++;
				}
			}

			skillMaxCount = 3 + gaugeUpCount;
			skillGenTime = 5 - (genTimeUpCount*0.1f);

			NowSkillGauge = new GameObject[skillMaxCount];
			NowSkillGaugeImg = new Image[skillMaxCount];

			for (int i = 0; i < skillMaxCount; i++) {
				NowSkillGauge [i] = Instantiate (SkillGauge, SkillGaugeBox.transform);
				NowSkillGaugeImg [i] = NowSkillGauge [i].GetComponent<Image> ();
				NowSkillGaugeImg [i].enabled = false;
			}
			// Build slots 1 and 3 become skill buttons only when their build Type is 3; the icon
			// index is the skill id minus 1001.
			if (myChar.nowBuildNum[1] != 0) {
				BuildData = BuildDataMgr.GetTemplate ((ushort)myChar.nowBuildNum[1]);
				if (BuildData.Type == 3) {
					Skill1Button.SetActive (true);
					Skill1Cost.text = BuildData.Cost.ToString ();

					skill1Name = BuildData.SkillName;
					skill1Info [0] = BuildData.Cost;
					skill1Info [1] = BuildData.Value;
					skill1Info [2] = BuildData.Detail;
					skill1Info [3] = BuildData.DetailValue;
					Skill1Image.sprite = SkillIcon [BuildData.Skill - 1001];
				} else {
					Skill1Button.SetActive (false);
				}
			} else {
				Skill1Button.SetActive (false);
			}

			if (myChar.nowBuildNum[3] != 0) {
				BuildData = BuildDataMgr.GetTemplate ((ushort)myChar.nowBuildNum[3]);
				if (BuildData.Type == 3) {
					Skill2Button.SetActive (true);
					Skill2Cost.text = BuildData.Cost.ToString ();

					skill2Name = BuildData.SkillName;
					skill2Info [0] = BuildData.Cost;
					skill2Info [1] = BuildData.Value;
					skill2Info [2] = BuildData.Detail;
					skill2Info [3] = BuildData.DetailValue;
					Skill2Image.sprite = SkillIcon [BuildData.Skill - 1001];
				} else {
					Skill2Button.SetActive (false);
				}
			} else {
				Skill2Button.SetActive (false);
			}
		} else {
			for (int i = 0; i < skillMaxCount; i++) {
				if (i < nowSkillCount) {
					NowSkillGaugeImg [i].enabled = true;
				} else {
					NowSkillGaugeImg [i].enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// The cyclone sound plays once at the start. Each wave spawns effects at random half-unit
	/// points, x from -2 to 3 and y from -1 to 4.5, since int Random.Range excludes its maximum;
	/// the other skill sounds play once per wave, and waves are 0.3 s apart.
	/// </summary>
	IEnumerator SkillCoroutine(int _num, int _skillCount, string _skillName, bool _rotation, bool _flip){
		if (_skillName == "cyclone") {
			PlayEffectSound (WindSound, 0.4f, true);
		}

		for (int i = 0; i < _num; i++) {
			for (int j = 0; j < _skillCount; j++) {
				BuildSkillSpawner (new Vector2 (Random.Range (-4, 7) * 0.5f, Random.Range (-2, 10) * 0.5f), _skillName, _rotation, _flip);
			}

			if (_skillName == "blast") {
				PlayEffectSound (BoomSound, 0.4f, true);
			} else if (_skillName == "poison") {
				PlayEffectSound (PoisonSound, 0.4f, true);
			} else if (_skillName == "ice") {
				PlayEffectSound (LightningSound, 0.4f, true);
			}
			yield return new WaitForSeconds (0.3f);
		}
	}
}
