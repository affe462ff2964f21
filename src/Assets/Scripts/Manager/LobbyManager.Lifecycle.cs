/*
 * Sets up and drives the lobby screen. Awake sizes the per-slot arrays, finds scene objects by
 * name and caches their Text and Image components, then calls InitUI, hides most panels and loads
 * the lobby music. Start reads the saved character data to place the banner and bottom bar, then
 * calls the Set* refresh methods in order, spawns the current attackers on the lobby field and
 * opens either the start tutorial or the event panel. Each frame, Update runs SaveLoad, refreshes
 * the dungeon list while that menu is open, closes the simple popup on any click, handles Escape
 * and steps the start tutorial forward.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public partial class LobbyManager : ManagerBase {
	protected override void Awake() {
        base.Awake();
        // One entry per attacker slot, so SetUnitTest can store or destroy the spawned unit for
        // slot i at tempUnit[i].
        tempUnit = new GameObject[myChar.nowAttackerNum.Length];
        // 핸드폰 해상도
        Screen.SetResolution(720, 1280, true);
		// Loads every Sprite under Resources/02_Image/07_Build into one array, in the order
		// Resources.LoadAll returns them.
		BuildImage = Resources.LoadAll<Sprite> ("02_Image/07_Build");

		// 로비매니저 인스턴스 지정
		_instance = this;
		// Slot arrays come in pairs: an object array and a script array of the same length, so
		// index i in one matches index i in the other. The unit and mix lists are fixed at 20
		// entries; the others are sized from the character data or from the arrays assigned to
		// this component.
		nowBuild = new GameObject[myChar.nowBuildNum.Length];
		UnitSlot = new GameObject[20];
		UnitSlotSctipt = new UnitPrefab[20];
		UnitMixSlot = new GameObject[20];
		UnitMixSlotScript = new UnitSlot[20];
		bookSlot = new GameObject[myChar.Grade1Count.Length];
		bookSlotScript = new BookSlot[myChar.Grade1Count.Length];

		// These component arrays are only allocated here, sized to match the slot arrays they
		// mirror (shop slots, slot boxes, panel stuff). Their elements start out null.
		UnitShopSlotScript = new UnitShopSlot[UnitShopSlot.Length];
		UnitSlotBoxScript = new UnitInSlot[UnitSlotBox.Length];
		UnitPanelStuffImage = new Image[UnitPanelStuff.Length];
		UnitPanelStuffCount = new Text[UnitPanelStuff.Length];

		// Each race's upgrade screen gets four Text arrays (cost, level, max, value) that are
		// parallel to its upgrade box array. Human, Elf and Orc follow the same pattern.
		HumanUpgradeCostText = new Text[HumanUpgradeBox.Length];
		HumanUpgradeLvText = new Text[HumanUpgradeBox.Length];
		HumanUpgradeMaxText = new Text[HumanUpgradeBox.Length];
		HumanUpgradeValueText = new Text[HumanUpgradeBox.Length];

		ElfUpgradeCostText = new Text[ElfUpgradeBox.Length];
		ElfUpgradeLvText = new Text[ElfUpgradeBox.Length];
		ElfUpgradeMaxText = new Text[ElfUpgradeBox.Length];
		ElfUpgradeValueText = new Text[ElfUpgradeBox.Length];

		OrcUpgradeCostText = new Text[OrcUpgradeBox.Length];
		OrcUpgradeLvText = new Text[OrcUpgradeBox.Length];
		OrcUpgradeMaxText = new Text[OrcUpgradeBox.Length];
		OrcUpgradeValueText = new Text[OrcUpgradeBox.Length];

		// The stage buttons get three parallel arrays. Two of them are Images and one is a Text.
		StageButtonImage = new Image[StageButton.Length];
		StageButtonText = new Text[StageButton.Length];
		STageButtonStarImage = new Image[StageButton.Length];

		QuestCountText = new Text[QuestSlot.Length];
		QuestGaugeImage = new Image[QuestSlot.Length];

		DungeonPopupSkillSlotImage = new Image[DungeonPopupSkillSlot.Length];
		TreasureSlot = new GameObject[TreasureIcon.Length];
		TreasureSlotScript = new TreasureSlot[TreasureIcon.Length];

		// Seven parallel arrays per dungeon slot. Index i in each one refers to DungeonSlot[i].
		DungeonNameText = new Text[DungeonSlot.Length];
		DungeonGoalText = new Text[DungeonSlot.Length];
		DungeonLimitText = new Text[DungeonSlot.Length];
		DungeonLimitChar = new Image[DungeonSlot.Length];
		DungeonDefText = new Text[DungeonSlot.Length];
		DungeonTimeText = new Text[DungeonSlot.Length];
		DungeonImage = new Image[DungeonSlot.Length];

		BuildNameText = new Text[BuildSlot.Length];
		BuildIconImage = new Image[BuildSlot.Length];
		BuildLvText = new Text[BuildSlot.Length];

		// Every lookup must run while its target is still active, because GameObject.Find skips
		// inactive objects. This is why the SetActive(false) block comes after all the Find calls.
		// A name missing from the scene gives null, and the GetComponent calls further down would
		// then throw.
		MiddleMenu = GameObject.Find ("Middle");
		StageMenu = GameObject.Find ("stagemenu");
		UnitMenu = GameObject.Find ("unitmenu");
		UpgradeMenu = GameObject.Find ("upgrademenu");
		DungeonMenu = GameObject.Find ("dungeonmenu");
		ShopMenu = GameObject.Find ("shopmenu");
		QuestMenu = GameObject.Find ("questmenu");
		ShopGoldMenu = GameObject.Find ("shopgoldmenu");
		ShopDiaMenu = GameObject.Find ("shopdiamenu");
		ShopUnitMenu = GameObject.Find ("shopunitmenu");
		ShopUnitBox = GameObject.Find ("shopunitbox");
		ShopUnitSoldOut = GameObject.Find ("shopunitsoldout");
		UpgradeTribeMenu = GameObject.Find ("upgradetribemenu");
		UpgradeTribeBox = GameObject.Find ("upgradetribebox");
		UpgradeTreasureMenu = GameObject.Find ("upgradetreasuremenu");
		UpgradeTreasureBox = GameObject.Find ("upgradetreasurebox");
		MixMenu = GameObject.Find ("mixmenu");
		GachaPanel = GameObject.Find ("gachapanel");
		GachaPopupBox = GameObject.Find ("gachapopupbox");
		GachaBuyBox = GameObject.Find ("gachabuybox");
		LevelUpBox = GameObject.Find ("levelupbox");
		UnitSlotContent = GameObject.Find ("unitslot_content");
		StagePanel = GameObject.Find ("stagepanel");
		UnitPanel = GameObject.Find ("unitpanel");
		UnitMenuContent = GameObject.Find ("unitmenu_content");
		UnitMixContent = GameObject.Find ("unitmix_content");
		UnitBox = GameObject.Find ("unitscrollview");
		GachaBox = GameObject.Find ("gachamenu");
		SettingMenu = GameObject.Find ("settingmenu");
		SkillPanel = GameObject.Find ("skillpanel");
		UnitPanelSkill1Slot = GameObject.Find ("unitskill1slot");
		UnitPanelSkill2Slot = GameObject.Find ("unitskill2slot");
		None1Text = GameObject.Find ("none1_txt");
		None2Text = GameObject.Find ("none2_txt");
		UnitPanelMixList = GameObject.Find ("unitmixlist");
		UnitPanelOnlyGacha = GameObject.Find ("onlygacha");
		// Only the Transform of this object is kept, not the GameObject.
		HeartPos = GameObject.Find ("dia_img").transform;
		DungeonPanel = GameObject.Find ("dungeonpanel");
		DungeonPopupSkillList = GameObject.Find ("dungeonskilllist");
		DungeonPopupSkillNone = GameObject.Find ("dungeonskillnone");
		GachaSecondBox = GameObject.Find ("gachasecondbox");
		GachaSecondSkillBox = GameObject.Find ("gachasecondskill");
		StageBox = GameObject.Find ("stagebox");
		CanFieldStopIcon = GameObject.Find ("canfieldstop_img");
		SimplePanel = GameObject.Find ("simplepanel");
		LoadingPanel = GameObject.Find ("loadingpanel");
		BookPanel = GameObject.Find ("bookpanel");
		BookBox = GameObject.Find ("bookbox");
		TutorialPanel = GameObject.Find ("tutorialpanel");
		TutorialPrevButton = GameObject.Find ("tutorialprev_btn");
		TutorialNextButton = GameObject.Find ("tutorialnext_btn");
		TutorialLobby = GameObject.Find ("lobbytutorial");
		TutorialGame = GameObject.Find ("gametutorial");
		StageUnitButton = GameObject.Find ("stageunit_btn");
		StageEnterButton = GameObject.Find ("stagein_btn");
		StageInfiniteButton = GameObject.Find ("infinitestagein_btn");
		StageInfiniteCostImage = GameObject.Find ("infinitecost_img");
		StageInfiniteText = GameObject.Find ("infinite_txt");
		StagePanelInfo1 = GameObject.Find ("stageinfo1_txt");
		StagePanelInfo2 = GameObject.Find ("stageinfo2_txt");
		BuildMenu = GameObject.Find ("buildmenu");
		TopButtonList = GameObject.Find ("topbtnlist");
		BuildInfoBox = GameObject.Find ("buildinfobox");
		BuildListBox = GameObject.Find ("buildlistbox");
		BuildInfoListButton = GameObject.Find ("buildlist_btn");
		BuildList = GameObject.Find ("buildlist");
		BuildBackButton = GameObject.Find ("buildlistback_btn");
		BuildChageButton = GameObject.Find ("buildchange_btn");
		BuildSkill1 = GameObject.Find ("buildskill1");
		BuildSkill2 = GameObject.Find ("buildskill2");
		BossRewardBox = GameObject.Find ("bossrewardbox");
		InfiniteRewardBox = GameObject.Find ("infiniterewardbox");
		CouponPanel = GameObject.Find ("couponpanel");
		AndroidLoadingImage = GameObject.Find ("androidloading_img");
		IOSLoadingImage = GameObject.Find ("iosloading_img");
		StartTutorialPanel = GameObject.Find ("starttutorialpanel");
		// This searches for the same name as MiddleMenu, so both fields end up holding the same
		// object.
		Middle = GameObject.Find ("Middle");
		EventPanel = GameObject.Find ("eventpanel");

		// Finding the object and taking its component in one step means a missing name or missing
		// component fails here, during Awake.
		GachaSecondImage = GameObject.Find ("gachasecond_img").GetComponent<Image> ();
		GachaSecondText = GameObject.Find ("gachasecond_txt").GetComponent<Text> ();
		GachaUpSecondText = GameObject.Find ("gachaupsecond_txt").GetComponent<Text> ();
		GachaSecondSkillImage = GameObject.Find ("gachasecondskill_img").GetComponent<Image> ();
		GachaSkillText = GameObject.Find ("gachaskill_txt").GetComponent<Text> ();
		GachaDamageText = GameObject.Find ("gachadamage_txt").GetComponent<Text> ();
		GachaUpDamageText = GameObject.Find ("gachaupdamage_txt").GetComponent<Text> ();
		GoldText = GameObject.Find ("gold_txt").GetComponent<Text> ();
		DiaText = GameObject.Find ("dia_txt").GetComponent<Text> ();
		CubicText = GameObject.Find ("cubic_txt").GetComponent<Text> ();
		GachaText = GameObject.Find ("gacha_txt").GetComponent<Text> ();
		GachaImage = GameObject.Find ("gacha_img").GetComponent<Image> ();
		UnitPanelIconImage = GameObject.Find ("unitpanelicon_img").GetComponent<Image> ();
		UnitPanelNameText = GameObject.Find ("unitpanelname_txt").GetComponent<Text> ();
		UnitPanelRangeText = GameObject.Find ("unitrange_txt").GetComponent<Text> ();
		UnitPanelAtkText = GameObject.Find ("unitatk_txt").GetComponent<Text> ();
		UnitPanelAtkSpeedText = GameObject.Find ("unitatkspeed_txt").GetComponent<Text> ();
		UnitPanelMotionSpeedText = GameObject.Find ("unitmotionspeed_txt").GetComponent<Text> ();
		UnitPanelMoveSpeedText = GameObject.Find ("unitmovespeed_txt").GetComponent<Text> ();
		UnitPanelCriText = GameObject.Find ("unitcri_txt").GetComponent<Text> ();
		UnitPanelChanceText = GameObject.Find ("unitchance_txt").GetComponent<Text> ();
		UnitPanelLvText = GameObject.Find ("unitlv_txt").GetComponent<Text> ();
		UnitPanelLvUpCostText = GameObject.Find ("unitpanellvupcost_txt").GetComponent<Text> ();
		UnitPanelSellCostText = GameObject.Find ("unitsellcost_txt").GetComponent<Text> ();
		UnitPanelStarText = GameObject.Find ("unitpanelstar_txt").GetComponent<Text> ();
		UnitPanelExpImage = GameObject.Find ("unitpanelexp_img").GetComponent<Image> ();
		UnitPanelExpText = GameObject.Find ("unitpanelexp_txt").GetComponent<Text> ();
		UnitPanelTribeImage = GameObject.Find ("unitpaneltribe_img").GetComponent<Image> ();

		// These popup and display objects are stored as GameObjects so they can be shown or
		// hidden. Their text and image parts are cached separately just below.
		PopupPanel = GameObject.Find ("popuppanel");
		PopupYesButton = GameObject.Find ("yes_btn");
		PopupNoButton = GameObject.Find ("no_btn");
		x1 = GameObject.Find ("x1");
		x10 = GameObject.Find ("x10");
		BuffDisplay = GameObject.Find ("buffdisplay");
		UnitPanelSellButton = GameObject.Find ("unitsell_btn");
		DungeonPopupInfiniteImage = GameObject.Find ("dungeoninfinite_img");

		PopupYesText = GameObject.Find ("yes_txt").GetComponent<Text> ();
		PopupNoText = GameObject.Find ("no_txt").GetComponent<Text> ();
		PopupText = GameObject.Find ("popup_txt").GetComponent<Text> ();
		PopupIconImage = GameObject.Find ("popupicon_img").GetComponent<Image> ();
		PopupCostImage = GameObject.Find ("popupcost_img").GetComponent<Image> ();
		PopupCostText = GameObject.Find ("popupcost_txt").GetComponent<Text> ();
		StagePanelText = GameObject.Find ("stage_txt").GetComponent<Text> ();
		StagePanelHpText = GameObject.Find ("stagehp_txt").GetComponent<Text> ();
		StagePanelDefText = GameObject.Find ("stagedef_txt").GetComponent<Text> ();
		StagePanelSpeedText = GameObject.Find ("stagespeed_txt").GetComponent<Text> ();
		StagePanelTicketText = GameObject.Find ("stageticket_txt").GetComponent<Text> ();
		StagePanelMoneyText = GameObject.Find ("stagemoney_txt").GetComponent<Text> ();
		StagePanelMoneyImage = GameObject.Find ("stagemoney_img").GetComponent<Image> ();
		StagePanelMonsterImage = GameObject.Find ("stagemonster_img").GetComponent<Image> ();
		ShopUnitRefreshTimeText = GameObject.Find ("shopunittime_txt").GetComponent<Text> ();
		GoldAdTimeText = GameObject.Find ("goldadtime_txt").GetComponent<Text> ();
		HeartADTimeText = GameObject.Find ("heartadtime_txt").GetComponent<Text> ();
		CubicAdTimeText = GameObject.Find ("cubicadtime_txt").GetComponent<Text> ();
		SkillPanelIconImage = GameObject.Find ("skillpanelicon_img").GetComponent<Image> ();
		SkillPanelNameText = GameObject.Find ("skillpanelname_txt").GetComponent<Text> ();
		SkillPanelInfoText = GameObject.Find ("skillpanelinfo_txt").GetComponent<Text> ();
		SkillPanelValueText = GameObject.Find ("skillpanelvalue_txt").GetComponent<Text> ();
		CouponAdTimeText = GameObject.Find ("ticketadtime_txt").GetComponent<Text> ();
		CouponNumText = GameObject.Find ("ticketnum_txt").GetComponent<Text> ();
		BgmButtonImage = GameObject.Find ("bgmbtn_img").GetComponent<Image> ();
		EffectSoundButtonImage = GameObject.Find ("effectsoundbtn_img").GetComponent<Image> ();
		DungeonPopupNameText = GameObject.Find ("dungeonname_txt").GetComponent<Text> ();
		DungeonPopupIconImage = GameObject.Find ("dungeonmonster_img").GetComponent<Image> ();
		DungeonPopupHpText = GameObject.Find ("dungeonhp_txt").GetComponent<Text> ();
		DungeonPopupSpeedText = GameObject.Find ("dungeonspeed_txt").GetComponent<Text> ();
		DungeonPopupDefText = GameObject.Find ("dungeondef_txt").GetComponent<Text> ();
		OneMoreGachaIconImage = GameObject.Find ("onemoregachaicon_img").GetComponent<Image> ();
		DungeonReward1Image = GameObject.Find ("dungeonreward1_img").GetComponent<Image> ();
		DungeonReward2Image = GameObject.Find ("dungeonreward2_img").GetComponent<Image> ();
		DungeonReward1Text = GameObject.Find ("dungeonreward1_txt").GetComponent<Text> ();
		DungeonReward2Text = GameObject.Find ("dungeonreward2_txt").GetComponent<Text> ();
		DungeonConditionText = GameObject.Find ("dungeoncondition_txt").GetComponent<Text> ();
		SimpleText = GameObject.Find ("simple_txt").GetComponent<Text> ();
		BuffDisplayArrowImage = GameObject.Find ("buffdisplayarrow").GetComponent<Image> ();
		StageTimeText = GameObject.Find ("stagetime_txt").GetComponent<Text> ();
		TotDamageText = GameObject.Find ("totdamage_txt").GetComponent<Text> ();
		BuildInfoNameText = GameObject.Find ("buildinfoname_txt").GetComponent<Text> ();
		BuildInfoLvText = GameObject.Find ("buildinfolv_txt").GetComponent<Text> ();
		BuildInfo1Text = GameObject.Find ("buildinfo1_txt").GetComponent<Text> ();
		BuildInfo2ValueText = GameObject.Find ("buildinfo2value_txt").GetComponent<Text> ();
		BuildInfo2Text = GameObject.Find ("buildinfo2_txt").GetComponent<Text> ();
		BuildInfo3ValueText = GameObject.Find ("buildinfo3value_txt").GetComponent<Text> ();
		BuildInfo3Text = GameObject.Find ("buildinfo3_txt").GetComponent<Text> ();
		BuildInfo4ValueText = GameObject.Find ("buildinfo4value_txt").GetComponent<Text> ();
		BuildInfo4Text = GameObject.Find ("buildinfo4_txt").GetComponent<Text> ();
		BuildUpgradeCostText = GameObject.Find ("buildupgradecost_txt").GetComponent<Text> ();
		BuildInfoIconImage = GameObject.Find ("buildinfoicon_img").GetComponent<Image> ();
		BuildSelectImage = GameObject.Find ("buildlistselect_img").GetComponent<Image> ();
		BuildSelectText = GameObject.Find ("buildlistselect_txt").GetComponent<Text> ();
		BuildSelectLvText = GameObject.Find ("buildlistselectlv_txt").GetComponent<Text> ();
		BuildUpgradeButtonText = GameObject.Find ("buildupgradebtn_txt").GetComponent<Text> ();
		BuildGaugeCountText = GameObject.Find ("buildgaugecount_txt").GetComponent<Text> ();
		BuildSkill1Image = GameObject.Find ("buildskill1_img").GetComponent<Image> ();
		BuildSkill2Image = GameObject.Find ("buildskill2_img").GetComponent<Image> ();
		BuildSkill1Text = GameObject.Find ("buildskill1value_txt").GetComponent<Text> ();
		BuildSkill2Text = GameObject.Find ("buildskill2value_txt").GetComponent<Text> ();
		BuildUpgradeCostImage = GameObject.Find ("buildupgradecost_img").GetComponent<Image> ();
		BuildChangeText = GameObject.Find ("buildchange_txt").GetComponent<Text> ();
		// The coupon field is cached as an InputField, not a Text.
		CouponInput = GameObject.Find ("couponinput").GetComponent<InputField> ();

		// InitUI runs while every panel is still active, before the hiding below.
		InitUI ();

		// Everything listed here starts hidden after Awake. StageBox, TopButtonList, the build
		// sub-boxes and the other found objects that are not listed stay as the scene left them.
		DungeonPanel.SetActive (false);
		StageMenu.SetActive (false);
		UnitMenu.SetActive (false);
		MixMenu.SetActive (false);
		UpgradeMenu.SetActive (false);
		DungeonMenu.SetActive (false);
		ShopMenu.SetActive (false);
		SettingMenu.SetActive (false);
		QuestMenu.SetActive (false);
		ShopGoldMenu.SetActive (false);
		ShopDiaMenu.SetActive (false);
		GachaPanel.SetActive (false);
		StagePanel.SetActive (false);
		UnitPanel.SetActive (false);
		PopupPanel.SetActive (false);
		SkillPanel.SetActive (false);
		ShopUnitMenu.SetActive (false);
		MiddleMenu.SetActive (false);
		SimplePanel.SetActive (false);
		LoadingPanel.SetActive (false);
		BookPanel.SetActive (false);
		BuildMenu.SetActive (false);
		CouponPanel.SetActive (false);
		TutorialPanel.SetActive (false);
		EventPanel.SetActive (false);

		// Resources.Load returns null if no AudioClip exists at this path.
		BGM = Resources.Load<AudioClip> ("05_Sound/01_Bgm/lobby");
    }
	// Use this for initialization
	protected override void Start () {
        base.Start();
		// Resets the time scale to normal speed, whatever value it had when the lobby loaded.
		Time.timeScale = 1;
		// Without the first package, the banner is shown and the bottom bar sits at y = -640. With
		// the package, the banner is hidden and the bar drops 110 units lower, to -750.
		if (!myChar.isBuyPackage[0]) {
			Singleton<AdManager>.Instance.m_AdMob.ShowBanner();
			BannerAd.SetActive (true);
			Bottom.transform.localPosition = new Vector3 (0, -640, 0);
		} else {
			BannerAd.SetActive (false);
			Bottom.transform.localPosition = new Vector3 (0, -750, 0);
		}
		// Marks the current scene as the lobby.
		myChar.NowScene = "Lobby";
		isHardStage = false;
		// Groups stages in blocks of 30 and maps only a result of 4 down to 3. For example, stage
		// 95 gives 95/30 = 3, so 3. Stage 125 gives 4, which becomes 3. Stage 150 gives 5, which
		// stays 5.
		stageGrade = ((int)myChar.stage / 30) != 4 ? ((int)myChar.stage/30) : 3;
		// The refresh calls below all run in Start, after Awake has cached every reference they
		// can use.
		SetShopPanel (true, 0);
		SetBuildMenu (true,0,false,false,false);
        SetBuildList (true, 0);
        SetBgmSound ();

        SetFieldTouch ();
		SetResourceUI (true);
		SetStageUI (true, false, 0);

		SetUnitMenu (true, 0 );
		SetMixMenu (true, 0, false);

		// SetSoundIcon is called once with each flag value.
		SetSoundIcon (false);
		SetSoundIcon (true);

		SetQuestUI (true, 0);
		SetTreasureUI (true);

		// SetUnitSlot is called with false here, while most of the other setup calls pass true.
		SetUnitSlot (false);
		SetBook (true);
		UnitShopStart ();

		// Spawns a field unit for every filled attacker slot. See SetUnitTest.
		SetUnitTest (true);

		SetSkillDisplay ();

        // 튜토리얼
        if (!myChar.lobbyTutorial) {
            SetStartTutorial(true);
        } else {
            SetStartTutorial(false);
            SetEventPanel(true, 0);
        }
    }

	// Update is called once per frame
	protected override void Update () {
        base.Update ();
		// SaveLoad runs every frame before any input is handled.
		SaveLoad ();

		// While the dungeon menu is open, its UI is rebuilt every frame, so its displayed values
		// stay current.
		if (DungeonMenu.activeSelf) {
			SetDungeonUI ();
		}

		// While flagPopup is set, any left-button press closes the simple popup.
		if (flagPopup) {
			if (Input.GetMouseButtonDown (0)) {
				OnSimplePopup (false, 0);
			}
		}
		Escape ();

        // 튜토리얼
        if (!myChar.lobbyTutorial) {
            if (Input.GetMouseButtonUp(0)) {
                tutoNum++;
                if (tutoNum == 8) {
                    SetStartTutorial(false);
                } else {
                    SetStartTutorial(true);
                }

            }
        }
    }

	/// <summary>
	/// Picks one of three tutorial layouts. The first layout shows the lobby page with both arrows
	/// hidden. A later lobby page shows only the Next arrow. The game page shows only the Prev
	/// arrow. Passing _on = false hides just the outer panel and leaves the children as they were.
	/// </summary>
	void SetTutorial(bool _on, bool _first = false, bool _lobby = true) {
		if (_on) {
			if (_first) {
				TutorialPanel.SetActive (true);
				TutorialLobby.SetActive (true);
				TutorialGame.SetActive (false);
				TutorialPrevButton.SetActive (false);
				TutorialNextButton.SetActive (false);
			} else {
				if (_lobby) {
					TutorialPanel.SetActive (true);
					TutorialLobby.SetActive (true);
					TutorialPrevButton.SetActive (false);
					TutorialGame.SetActive (false);
					TutorialNextButton.SetActive (true);
				} else {
					TutorialPanel.SetActive (true);
					TutorialLobby.SetActive (false);
					TutorialPrevButton.SetActive (true);
					TutorialGame.SetActive (true);
					TutorialNextButton.SetActive (false);
				}
			}
		} else {
			TutorialPanel.SetActive (false);
		}
	}

	/// <summary>
	/// Runs in one of three modes. With _first, it spawns a unit for every attacker slot whose id
	/// is non-zero. With _out, it destroys the unit in slot _num. Otherwise it spawns one unit for
	/// slot _num.
	/// </summary>
	public void SetUnitTest(bool _first, bool _out = false, int _num = 0) {
		if (_first) {
			for (int i = 0; i < myChar.nowAttackerNum.Length; i++) {
				// A zero id marks an empty slot, so no unit is spawned for it and tempUnit[i]
				// keeps its old value.
				if (myChar.nowAttackerNum[i] != 0) {
					UnitData = UnitDataMgr.GetTemplate ((ushort)myChar.nowAttackerNum [i]);
					// Random.Range with int arguments excludes the max, and the result is scaled
					// by 0.1. So x falls in -2.2 to 2.1 and y in -1.8 to 2.9 world units. For
					// example, a roll of (10, -5) gives the position (1.0, -0.5).
					int _newX = UnityEngine.Random.Range (-22, 22);
					var _newY = UnityEngine.Random.Range (-18, 30);

					// The prefab is loaded only on first use and cached at CacheNum - 1, so
					// CacheNum counts from 1. The folder comes from Index: above 3000 is Elf,
					// above 2000 is Orc, anything else is Human. Index 3000 itself goes to Orc.
					if (prefabManager.UnitCache [UnitData.CacheNum - 1] == null) {
						if (UnitData.Index > 3000) {
							prefabManager.UnitCache [UnitData.CacheNum - 1] = Resources.Load ("04_Unit/Elf/" + UnitData.Path) as GameObject;
						} else if (UnitData.Index > 2000) {
							prefabManager.UnitCache [UnitData.CacheNum - 1] = Resources.Load ("04_Unit/Orc/" + UnitData.Path) as GameObject;
						} else {
							prefabManager.UnitCache [UnitData.CacheNum - 1] = Resources.Load ("04_Unit/Human/" + UnitData.Path) as GameObject;
						}

						// Both branches spawn the same cached prefab at the same random point;
						// they differ only in whether the prefab was loaded first.
						tempUnit [i] = Instantiate (prefabManager.UnitCache [UnitData.CacheNum - 1], new Vector3 (_newX * 0.1f, _newY * 0.1f, 0), Quaternion.identity);
					} else {
						tempUnit [i] = Instantiate (prefabManager.UnitCache [UnitData.CacheNum - 1], new Vector3 (_newX * 0.1f, _newY * 0.1f, 0), Quaternion.identity);
					}
				}
			}
		} else if (_out) {
			// Only the scene object is destroyed. tempUnit[_num] keeps its reference to the
			// destroyed object.
			Destroy(tempUnit[_num]);
		} else {
			// The id is read from slot _num without the non-zero check that the _first mode makes.
			UnitData = UnitDataMgr.GetTemplate ((ushort)myChar.nowAttackerNum[_num]);
			int _newX = UnityEngine.Random.Range (-22, 22);
			// This mode uses a wider y range than the first spawn. The rolls -23 to 39 give -2.3
			// to 3.9 world units, while x stays at -2.2 to 2.1.
			var _newY = UnityEngine.Random.Range (-23, 40);

			// Same lazy cache load and folder choice by Index as in the _first mode above.
			if (prefabManager.UnitCache [UnitData.CacheNum - 1] == null) {
				if (UnitData.Index > 3000) {
					prefabManager.UnitCache [UnitData.CacheNum - 1] = Resources.Load ("04_Unit/Elf/" + UnitData.Path) as GameObject;
				} else if (UnitData.Index > 2000) {
					prefabManager.UnitCache [UnitData.CacheNum - 1] = Resources.Load ("04_Unit/Orc/" + UnitData.Path) as GameObject;
				} else {
					prefabManager.UnitCache [UnitData.CacheNum - 1] = Resources.Load ("04_Unit/Human/" + UnitData.Path) as GameObject;
				}

				tempUnit [_num] = Instantiate (prefabManager.UnitCache [UnitData.CacheNum - 1], new Vector3 (_newX * 0.1f, _newY * 0.1f, 0), Quaternion.identity);
			} else {
				tempUnit [_num] = Instantiate (prefabManager.UnitCache [UnitData.CacheNum - 1], new Vector3 (_newX * 0.1f, _newY * 0.1f, 0), Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Runs only while first is true. It calls SetUnitShopPanel(false, true), then clears the flag
	/// and calls SaveFirst.
	/// </summary>
	void UnitShopStart() {
		if (myChar.first) {
			SetUnitShopPanel (false, true);
			myChar.first = false;
			myChar.SaveFirst ();
		}

	}
}
