/*
 * Holds the lobby screen's shared state as one part of a partial class. Public fields take
 * prefabs, sprites, transforms and slot objects from the Unity Inspector. Private fields hold
 * panel, text and image references and the current selection, popup, gacha and stage values. Unity
 * does not serialize private fields, so those start as null, zero or false and must be assigned in
 * code before use. A static accessor returns the single stored instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public partial class LobbyManager : ManagerBase {
    #region GameObject
    /// <summary>
    /// The prefabs are public, so Unity serializes them. Their values come from the Inspector, not
    /// from code in this class.
    /// </summary>
    public GameObject UnitMenuPrefab;
    public GameObject UnitMixPrefab;
    public GameObject BuildSlotPrefab;
    public Image[] BottomButtonImage;
    public GameObject TreasureSlotPrefab;
    public GameObject BookPrefab;

    public Sprite[] TribeImage;
    public Sprite[] BuildImage;
    /// <summary>
    /// BuildPos and the build sprites come from the Inspector. Unity does not check that related
    /// arrays have the same length, so code that indexes one by another's index depends on the
    /// scene setup.
    /// </summary>
    public Transform[] BuildPos;
    public GameObject[] BlockPackage;
    /// <summary>
    /// Being private, this array is not serialized and stays null until code allocates it.
    /// </summary>
    private GameObject[] nowBuild;
    public GameObject[] StartTutorial;

    #endregion

    #region Panel
    /// <summary>
    /// None of these panel references is marked public or SerializeField, so the Inspector cannot
    /// fill them. Each is null until code looks it up or assigns it.
    /// </summary>
    GameObject MiddleMenu;
    GameObject SettingMenu;
    GameObject StageMenu;
    GameObject UnitMenu;
    GameObject UpgradeMenu;
    GameObject DungeonMenu;
    GameObject ShopMenu;
    GameObject QuestMenu;
    
    GameObject ShopGoldMenu;
    GameObject ShopDiaMenu;
    GameObject ShopUnitMenu;
    GameObject ShopUnitBox;
    GameObject ShopUnitSoldOut;
    GameObject UpgradeTribeMenu;
    GameObject UpgradeTribeBox;
    GameObject UpgradeTreasureMenu;
    GameObject UpgradeTreasureBox;
    GameObject MixMenu;
    GameObject GachaPanel;
    GameObject GachaPopupBox;
    GameObject GachaBuyBox;
    GameObject GachaSecondBox;
    GameObject GachaSecondSkillBox;
    GameObject LevelUpBox;
    GameObject StagePanel;
    GameObject UnitPanel;
    GameObject PopupPanel;
    GameObject SkillPanel;
    GameObject DungeonPanel;
    GameObject BookPanel;
    GameObject BookBox;
    #endregion

    #region Element
    GameObject UnitSlotContent;
    GameObject UnitMenuContent;
    GameObject UnitMixContent;
    GameObject UnitPanelSkill1Slot;
    GameObject UnitPanelSkill2Slot;
    GameObject UnitPanelMixList;
    GameObject UnitPanelOnlyGacha;
    GameObject StageBox;
    GameObject x1;
    GameObject x10;
    GameObject CanFieldStopIcon;
    GameObject SimplePanel;
    GameObject LoadingPanel;
    GameObject BuffDisplay;
    GameObject StagePanelInfo1;
    GameObject StagePanelInfo2;
    GameObject StageUnitButton;
    GameObject StageEnterButton;
    GameObject StageInfiniteButton;
    GameObject StageInfiniteCostImage;
    GameObject StageInfiniteText;
    GameObject TutorialPanel;
    GameObject TutorialPrevButton;
    GameObject TutorialNextButton;
    GameObject TutorialLobby;
    GameObject TutorialGame;
    GameObject BuildMenu;
    GameObject TopButtonList;
    GameObject BuildInfoBox;
    GameObject BuildListBox;
    GameObject BuildInfoListButton;
    GameObject BuildList;
    GameObject BuildBackButton;
    GameObject BuildChageButton;
    GameObject BuildSkill1;
    GameObject BuildSkill2;
    GameObject BossRewardBox;
    GameObject InfiniteRewardBox;
    GameObject CouponPanel;
    GameObject AndroidLoadingImage;
    GameObject IOSLoadingImage;
    GameObject StartTutorialPanel;
    GameObject Middle;
    GameObject EventPanel;
    GameObject UnitPanelSellButton;
    GameObject None1Text;
    GameObject None2Text;

    /// <summary>
    /// These slot arrays and their matching script arrays are private and have no initializer.
    /// Their length is fixed wherever code first creates them.
    /// </summary>
    GameObject[] UnitSlot;
    UnitPrefab[] UnitSlotSctipt;
    GameObject[] UnitMixSlot;
    UnitSlot[] UnitMixSlotScript;

    GameObject UnitBox;
    GameObject GachaBox;

    Transform HeartPos;

    GameObject[] bookSlot;
    BookSlot[] bookSlotScript;
    #endregion

    #region Text&Image&Button
    GameObject PopupYesButton;
    GameObject PopupNoButton;

    Text PopupYesText;
    Text PopupNoText;
    Text PopupText;
    Image PopupIconImage;
    Image PopupCostImage;
    Text PopupCostText;

    Text GoldText;
    Text DiaText;
    Text CubicText;
    Text GachaText;

    Text UnitPanelNameText;
    Image UnitPanelIconImage;
    Text UnitPanelAtkText;
    Text UnitPanelRangeText;
    Text UnitPanelAtkSpeedText;
    Text UnitPanelMotionSpeedText;
    Text UnitPanelMoveSpeedText;
    Text UnitPanelCriText;
    Text UnitPanelChanceText;
    Text UnitPanelStarText;
    Text UnitPanelLvText;
    Text UnitPanelLvUpCostText;
    Text UnitPanelSellCostText;
    Image UnitPanelTribeImage;
    Image UnitPanelExpImage;
    Text UnitPanelExpText;

    Text GoldAdTimeText;
    Text HeartADTimeText;
    Text CubicAdTimeText;
    Text CouponAdTimeText;
    Text CouponNumText;

    Image BgmButtonImage;
    Image EffectSoundButtonImage;

    Image OneMoreGachaIconImage;

    Text SimpleText;

    Image BuffDisplayArrowImage;

    Text StageTimeText;
    Text TotDamageText;
    Text BuildInfoNameText;
    Text BuildInfoLvText;
    Text BuildInfo1Text;
    Text BuildInfo2ValueText;
    Text BuildInfo2Text;
    Text BuildInfo3ValueText;
    Text BuildInfo3Text;
    Text BuildInfo4ValueText;
    Text BuildInfo4Text;
    Text BuildUpgradeCostText;
    Image BuildInfoIconImage;
    Image BuildSelectImage;
    Text BuildSelectText;
    Text BuildSelectLvText;
    Text BuildUpgradeButtonText;
    Text BuildGaugeCountText;
    Image BuildSkill1Image;
    Image BuildSkill2Image;
    Text BuildSkill1Text;
    Text BuildSkill2Text;
    Image BuildUpgradeCostImage;
    Text BuildChangeText;

    InputField CouponInput;
    

    Image[] UnitPanelStuffImage;
    Text[] UnitPanelStuffCount;

    Image GachaImage;
    Text GachaDamageText;
    Text GachaUpDamageText;
    Image GachaSecondImage;
    Text GachaSecondText;
    Text GachaUpSecondText;
    Image GachaSecondSkillImage;
    Text GachaSkillText;

    Text StagePanelText;
    Text StagePanelHpText;
    Text StagePanelDefText;
    Text StagePanelSpeedText;
    Text StagePanelTicketText;
    Text StagePanelMoneyText;
    Image StagePanelMoneyImage;
    Image StagePanelMonsterImage;

    Text ShopUnitRefreshTimeText;

    Image SkillPanelIconImage;
    Text SkillPanelNameText;
    Text SkillPanelInfoText;
    Text SkillPanelValueText;

    GameObject DungeonPopupInfiniteImage;
    Image DungeonPopupIconImage;
    GameObject DungeonPopupSkillList;
    GameObject DungeonPopupSkillNone;
    Text DungeonPopupNameText;
    Text DungeonPopupHpText;
    Text DungeonPopupDefText;
    Text DungeonPopupSpeedText;
    Image DungeonReward1Image;
    Text DungeonReward1Text;
    Image DungeonReward2Image;
    Text DungeonReward2Text;
    Text DungeonConditionText;

    public Image[] DungeonPopupUnitImage;
    public GameObject[] DungeonPopupSkillSlot;
    Image[] DungeonPopupSkillSlotImage;
    public GameObject[] TreasureSlot;
    TreasureSlot[] TreasureSlotScript;
    Text[] DungeonTimeText;
    public SkillSlot[] SkillPanelSlot;

    #endregion

    #region 변수

    /// <summary>
    /// These plain value fields start at zero or false when the component is created. Code that
    /// reads them before anything is selected sees stage 0, popup type 0 and so on.
    /// </summary>
    int nowStageNum;

    int popupType;

    int mixMenuNum;

    int gachaNum;

    int yesType;

    int tempUnitNum;

    bool oneMoreTreasure;

    int stageGrade;

    bool gachaX10;

    /// <summary>
    /// These three ints hold values that code sets elsewhere in the class. They are zero until
    /// something writes to them.
    /// </summary>
    int goldValue;
    int heartValue;
    int couponValue;

    bool preventEscape;

    bool buffDisplayOn;

    int bookPage;

    bool isHardStage;

    bool dungeonSkill;
    #endregion

    #region 리스트
    /// <summary>
    /// The slot GameObjects are public and filled in the Inspector, while their script arrays are
    /// private. The script arrays stay null until code builds them from the slots.
    /// </summary>
    public GameObject[] UnitShopSlot;
    UnitShopSlot[] UnitShopSlotScript;
    public GameObject[] UnitSlotBox;
    UnitInSlot[] UnitSlotBoxScript;
    #endregion

    #region 업그레이드 슬롯
    /// <summary>
    /// Each tribe's upgrade boxes are public, but their text arrays are private, so the text arrays
    /// must be built in code before any text is updated.
    /// </summary>
    public GameObject[] HumanUpgradeBox;
    Text[] HumanUpgradeCostText;
    Text[] HumanUpgradeLvText;
    Text[] HumanUpgradeMaxText;
    Text[] HumanUpgradeValueText;

    public GameObject[] OrcUpgradeBox;
    Text[] OrcUpgradeCostText;
    Text[] OrcUpgradeLvText;
    Text[] OrcUpgradeMaxText;
    Text[] OrcUpgradeValueText;

    public GameObject[] ElfUpgradeBox;
    Text[] ElfUpgradeCostText;
    Text[] ElfUpgradeLvText;
    Text[] ElfUpgradeMaxText;
    Text[] ElfUpgradeValueText;
    #endregion

    #region ETC
    public Image[] StageUnitSlotImg;

    public GameObject[] UnitPanelStuff;

    public GameObject[] StageButton;

    Text[] StageButtonText;

    Image[] StageButtonImage;
    Image[] STageButtonStarImage;

    public GameObject[] QuestSlot;
    Image[] QuestGaugeImage;

    Text[] QuestCountText;

    public GameObject[] DungeonSlot;
    Image[] DungeonImage;
    Text[] DungeonNameText;
    Text[] DungeonGoalText;
    Text[] DungeonDefText;
    Text[] DungeonLimitText;
    Image[] DungeonLimitChar;

    /// <summary>
    /// Public arrays are serialized, so their length comes from the scene rather than from code.
    /// </summary>
    public Image[] x10GachaImage;
    public Text[] x10GachaText;

    public Text[] SkillDisplayValue;

    public GameObject[] BuildSlot;
    /// <summary>
    /// The initializer only applies when no serialized data exists. A value saved in the scene
    /// replaces this empty list.
    /// </summary>
    public List<GameObject> buildListSlot = new List<GameObject>();
    /// <summary>
    /// This list also starts empty in code. Whether Unity serializes its entries depends on the
    /// BuildSelectSlot type.
    /// </summary>
    public List<BuildSelectSlot> buildListSlotScript = new List<BuildSelectSlot>();
    Text[] BuildNameText;
    Text[] BuildLvText;
    Image[] BuildIconImage;

    public Image[] StageGroupButton;
    public Image[] DungeonGroupButton;
    public Image[] UnitGroupButton;

    GameObject[] tempUnit;
    /// <summary>
    /// Both selection indices are public and serialized, so a value set in the Inspector becomes
    /// the starting selection instead of zero.
    /// </summary>
    public int selectSlotNum;
    public int selectBuildNum;

    int buildUpgradeType;
    bool buildIsBuy;
    #endregion

    #region 구매 비용 관련
    int tempUp;
    int tempGachaCost;
    #endregion

    #region 스테이지 정보
    int dungeonStageNum;
    bool infinite;

    int tempStageNum;
    int tempLv;
    int tempGrade;
    int tempAtkSpeed;
    int tempMoveSpeed;
    #endregion

    #region 소환된 병사 리스트
    /// <summary>
    /// This list has no initializer here. As a public serialized list, Unity normally gives it an
    /// empty list or the Inspector's contents when the scene loads.
    /// </summary>
    public List<int> tempUnitList;
    #endregion

    #region 합성 슬롯 리스트
    GameObject TempMixSlot;
    #endregion

    #region 구매 조건 확인
    GameObject TempBuySlot;
    #endregion

    /// <summary>
    /// This starts false, like every unassigned bool here.
    /// </summary>
    bool flagPopup;

    int tutoNum;

    bool cloudsave;

    /// <summary>
    /// This list is private and not serialized, so it always starts as a new empty list.
    /// </summary>
    List<int> tempTreasureLv = new List<int>();

    /// <summary>
    /// Both arrays are created with exactly three elements, all 0f. Only indices 0 to 2 are valid,
    /// and index 3 throws IndexOutOfRangeException.
    /// </summary>
    float[] decreaseArmorValue = new float[3];
    float[] slowValue = new float[3];

    #region 전달 값
    /// <summary>
    /// The field is static, so every LobbyManager shares it. It stays null until code assigns it.
    /// </summary>
    private static LobbyManager _instance;

    /// <summary>
    /// The private constructor stops code outside the class from writing new LobbyManager().
    /// </summary>
    private LobbyManager() { }

    public static LobbyManager Instance
    {
        get
        {
            // A null instance is only logged, not thrown. The getter still returns null, so a
            // caller that goes on to use a member fails there with a NullReferenceException.
            if (_instance == null)
            {
                Debug.LogError("Singleton == null");
            }

            return _instance;
        }
    }
    #endregion
}
