/*
 * Holds a serializable snapshot of the player's progress that mirrors the values and arrays on
 * MyObject.myChar, and moves it between myChar's own storage and JSON text. LoadFromDisk fills a
 * snapshot by having myChar load each value and array. SaveToDisk has myChar write its current
 * state and then reloads the snapshot from it. MergeWith copies every value from another snapshot
 * into both this one and myChar, saving each as it goes. ToString and ToBytes produce
 * Newtonsoft.Json text stamped with a version tag, and FromString and FromBytes parse it back,
 * raising GoogleManager's CloudFail flag when the text does not yield a tagged snapshot.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class GoogleCloud {
    /// <summary>
    /// Base play time and load moment that GetTotalPlayingTime combines; being private,
    /// Newtonsoft.Json leaves both out of the JSON by default.
    /// </summary>
    private TimeSpan PlayingTime;
    private DateTime LoadedTime;

    /// <summary>
    /// Raised by every step of MergeWith and cleared at the end of SaveToDisk; read and written
    /// through Dirty.
    /// </summary>
    private bool mDirty = false;

    /// <summary>
    /// Overwritten with "GPv1" by ToString before each serialization; FromString rejects parsed
    /// text where this is missing or lacks the "GPv" prefix.
    /// </summary>
    public string m_Version;

	public int m_isPlatformLogin;
	public int m_nowGroup;

    /// <summary>
    /// Every array field is sized from the matching array on MyObject.myChar when an instance is
    /// constructed, including when Newtonsoft.Json constructs one inside FromString, so myChar and
    /// these arrays must already be set at that point.
    /// </summary>
    public int[] m_humanUpgrade = new int[MyObject.myChar.HumanUpgrade.Length];
    public int[] m_elfUpgrade = new int[MyObject.myChar.ElfUpgrade.Length];
	public int[] m_orcUpgrade = new int[MyObject.myChar.OrcUpgrade.Length];

    /// <summary>
    /// Counts, levels and items for grades 1 to 7; SaveToDisk and MergeWith index all twenty-one of
    /// these with a bound taken from Grade1Count alone.
    /// </summary>
    public int[] m_grade1Count = new int[MyObject.myChar.Grade1Count.Length];
    public int[] m_grade2Count = new int[MyObject.myChar.Grade2Count.Length];
    public int[] m_grade3Count = new int[MyObject.myChar.Grade3Count.Length];
    public int[] m_grade4Count = new int[MyObject.myChar.Grade4Count.Length];
    public int[] m_grade5Count = new int[MyObject.myChar.Grade5Count.Length];
    public int[] m_grade6Count = new int[MyObject.myChar.Grade6Count.Length];
    public int[] m_grade7Count = new int[MyObject.myChar.Grade7Count.Length];
    public int[] m_grade1Lv = new int[MyObject.myChar.Grade1Lv.Length];
    public int[] m_grade2Lv = new int[MyObject.myChar.Grade2Lv.Length];
    public int[] m_grade3Lv = new int[MyObject.myChar.Grade3Lv.Length];
    public int[] m_grade4Lv = new int[MyObject.myChar.Grade4Lv.Length];
    public int[] m_grade5Lv = new int[MyObject.myChar.Grade5Lv.Length];
    public int[] m_grade6Lv = new int[MyObject.myChar.Grade6Lv.Length];
    public int[] m_grade7Lv = new int[MyObject.myChar.Grade7Lv.Length];
    public int[] m_grade1Item = new int[MyObject.myChar.Grade1Item.Length];
    public int[] m_grade2Item = new int[MyObject.myChar.Grade2Item.Length];
    public int[] m_grade3Item = new int[MyObject.myChar.Grade3Item.Length];
    public int[] m_grade4Item = new int[MyObject.myChar.Grade4Item.Length];
    public int[] m_grade5Item = new int[MyObject.myChar.Grade5Item.Length];
    public int[] m_grade6Item = new int[MyObject.myChar.Grade6Item.Length];
    public int[] m_grade7Item = new int[MyObject.myChar.Grade7Item.Length];

    public int[] m_shopUnitNum = new int[MyObject.myChar.ShopUnitNum.Length];
    public int[] m_nowAttackerNum = new int[MyObject.myChar.nowAttackerNum.Length];
    public int[] m_groupB = new int[MyObject.myChar.groupB.Length];
    public int[] m_groupC = new int[MyObject.myChar.groupC.Length];

    public float[] m_questCount = new float[MyObject.myChar.questCount.Length];

    public int[] m_treasureLv = new int[MyObject.myChar.treasureLv.Length];
    public int[] m_treasureNum = new int[MyObject.myChar.treasureNum.Length];

    public int[] m_buildLv = new int[MyObject.myChar.buildLv.Length];
    public int[] m_nowBuildNum = new int[MyObject.myChar.nowBuildNum.Length];

    public bool[] m_isBuyPackage = new bool[MyObject.myChar.isBuyPackage.Length];
    public bool[] m_useCoupon = new bool[MyObject.myChar.useConpon.Length];

    public bool[] m_eventConnect = new bool[MyObject.myChar.eventConnect.Length];

    public bool m_first;

    public float m_money;
    public float m_heart;
    public float m_coupon;
    public float m_cubic;
    public int m_expToken;
    public int m_buildResource;

    public int m_stage;
    public int m_hardStage;

    public bool m_bgmMute;
    public bool m_effectSoundMute;

    public int m_shopUnitCount;

    public bool m_canFieldClick;
    public bool m_canAuto;

    public bool m_lobbyTutorial;
    public bool m_gameTutorial;

    public int m_infiniteKillCount;

    /// <summary>
    /// Filled from GetTotalPlayingTime just before serialization so the JSON carries it; MergeWith
    /// does not copy it.
    /// </summary>
    public TimeSpan m_totalPlayTime;

    /// <summary>
    /// Creates an empty snapshot and fills it from myChar's stored state; myChar must exist first
    /// because the field initializers read its array lengths.
    /// </summary>
    public static GoogleCloud LoadFromDisk () {
        GoogleCloud gp = new GoogleCloud ();
        LoadFromDisk (gp);

        return gp;
    }

    /// <summary>
    /// Fills gp in place and returns that same instance. Scalars take the return values of myChar's
    /// Load methods directly, while the arrays are picked up from myChar after its parameterless
    /// Load calls have run. Whatever arrays gp held before are replaced, so their earlier lengths
    /// do not matter.
    /// </summary>
    public static GoogleCloud LoadFromDisk (GoogleCloud gp) {
        Debug.Log ("Load From Disk");
		gp.m_isPlatformLogin = MyObject.myChar.LoadPlatform ();
		gp.m_first = MyObject.myChar.LoadFirst ();
		gp.m_nowGroup = MyObject.myChar.LoadNowGroup ();
        gp.m_money = MyObject.myChar.LoadMoney ();
        gp.m_heart = MyObject.myChar.LoadHeart ();
        gp.m_coupon = MyObject.myChar.LoadCoupon ();
        gp.m_cubic = MyObject.myChar.LoadCubic ();
        gp.m_expToken = MyObject.myChar.LoadExpToken ();
        gp.m_buildResource = MyObject.myChar.LoadBuildResource();
        gp.m_stage = MyObject.myChar.LoadStage ();
        gp.m_hardStage = MyObject.myChar.LoadHardStage ();
        gp.m_bgmMute = MyObject.myChar.LoadBgmMute ();
        gp.m_effectSoundMute = MyObject.myChar.LoadEffectSoundMute ();
        gp.m_shopUnitCount = MyObject.myChar.LoadShopUnitCount ();
       gp.m_canFieldClick = MyObject.myChar.LoadCanFieldClick ();
        gp.m_canAuto = MyObject.myChar.LoadCanAuto ();
        gp.m_lobbyTutorial = MyObject.myChar.LoadLobbyTutorial ();
        gp.m_gameTutorial = MyObject.myChar.LoadGameTutorial ();
        gp.m_infiniteKillCount = MyObject.myChar.LoadInfiniteKillCount ();

        // Called for effect only; the arrays read from myChar further down are taken after these
        // calls, so they reflect whatever the calls changed.
        MyObject.myChar.LoadUnitUpgrade ();
        MyObject.myChar.LoadGradeCount ();
        MyObject.myChar.LoadGradeLv ();
        MyObject.myChar.LoadGradeItem ();

        MyObject.myChar.LoadShopUnitNum ();
        MyObject.myChar.LoadNowAttackerNum ();
        MyObject.myChar.LoadQuestCount ();
        MyObject.myChar.LoadTreasure ();
        MyObject.myChar.LoadBuildLv ();
        MyObject.myChar.LoadNowBuildNum ();
        MyObject.myChar.LoadIsBuyPackage ();
        MyObject.myChar.LoadUseCoupon ();
        MyObject.myChar.LoadEventConnect ();

        // Each field takes the array myChar exposes rather than the array built by this object's
        // initializer.
        gp.m_humanUpgrade = MyObject.myChar.HumanUpgrade;
        gp.m_elfUpgrade = MyObject.myChar.ElfUpgrade;
		gp.m_orcUpgrade = MyObject.myChar.OrcUpgrade;
		
        gp.m_grade1Count = MyObject.myChar.Grade1Count;
        gp.m_grade2Count = MyObject.myChar.Grade2Count;
        gp.m_grade3Count = MyObject.myChar.Grade3Count;
        gp.m_grade4Count = MyObject.myChar.Grade4Count;
        gp.m_grade5Count = MyObject.myChar.Grade5Count;
        gp.m_grade6Count = MyObject.myChar.Grade6Count;
        gp.m_grade7Count = MyObject.myChar.Grade7Count;
        gp.m_grade1Lv = MyObject.myChar.Grade1Lv;
        gp.m_grade2Lv = MyObject.myChar.Grade2Lv;
        gp.m_grade3Lv = MyObject.myChar.Grade3Lv;
        gp.m_grade4Lv = MyObject.myChar.Grade4Lv;
        gp.m_grade5Lv = MyObject.myChar.Grade5Lv;
        gp.m_grade6Lv = MyObject.myChar.Grade6Lv;
        gp.m_grade7Lv = MyObject.myChar.Grade7Lv;
        gp.m_grade1Item = MyObject.myChar.Grade1Item;
        gp.m_grade2Item = MyObject.myChar.Grade2Item;
        gp.m_grade3Item = MyObject.myChar.Grade3Item;
        gp.m_grade4Item = MyObject.myChar.Grade4Item;
        gp.m_grade5Item = MyObject.myChar.Grade5Item;
        gp.m_grade6Item = MyObject.myChar.Grade6Item;
        gp.m_grade7Item = MyObject.myChar.Grade7Item;

        gp.m_shopUnitNum = MyObject.myChar.ShopUnitNum;
        gp.m_nowAttackerNum = MyObject.myChar.nowAttackerNum;
		gp.m_groupB = MyObject.myChar.groupB;
		gp.m_groupC = MyObject.myChar.groupC;
		
        gp.m_questCount = MyObject.myChar.questCount;
        gp.m_treasureLv = MyObject.myChar.treasureLv;
        gp.m_treasureNum = MyObject.myChar.treasureNum;
        gp.m_buildLv = MyObject.myChar.buildLv;
        gp.m_nowBuildNum = MyObject.myChar.nowBuildNum;
        gp.m_isBuyPackage = MyObject.myChar.isBuyPackage;
        gp.m_useCoupon = MyObject.myChar.useConpon;
        gp.m_eventConnect = MyObject.myChar.eventConnect;
	
	
        return gp;
    }

    /// <summary>
    /// Decodes with Encoding.Default, the encoding ToBytes uses, then leaves all parsing and
    /// checking to FromString, so it returns exactly what FromString returns, null included.
    /// </summary>
    public static GoogleCloud FromBytes (byte[] b) {
        return FromString (Encoding.Default.GetString (b));
    }

    /// <summary>
    /// Persists myChar's current state rather than this object's fields: none of these Save calls
    /// is passed a value from here. The snapshot is then reloaded from myChar and marked clean, so
    /// any field here that differed from myChar is overwritten.
    /// </summary>
    public void SaveToDisk () {
		MyObject.myChar.SavePlatform ();
		MyObject.myChar.SaveFirst ();
		MyObject.myChar.SaveNowGroup ();

        MyObject.myChar.SaveMoney ();
        MyObject.myChar.SaveHeart ();
        MyObject.myChar.SaveCoupon ();
        MyObject.myChar.SaveCubic ();
        MyObject.myChar.SaveExpToken ();
        MyObject.myChar.SaveBuildResource();
        MyObject.myChar.SaveStage ();
        MyObject.myChar.SaveHardStage ();
        MyObject.myChar.SaveBgmMute ();
        MyObject.myChar.SaveEffectSoundMute ();
        MyObject.myChar.SaveShopUnitCount ();
        MyObject.myChar.SaveCanFieldClick ();
        MyObject.myChar.SaveCanAuto ();
        MyObject.myChar.SaveLobbyTutorial ();
        MyObject.myChar.SaveGameTutorial ();
        MyObject.myChar.SaveInfiniteKillCount ();
        
        // The loop bound comes from HumanUpgrade alone and the same index is passed for the elf
        // and orc saves, so the three race arrays are expected to share one length.
        for (int i = 0; i < MyObject.myChar.HumanUpgrade.Length; i++) {
            MyObject.myChar.SaveHumanUpgrade (i);
            MyObject.myChar.SaveElfUpgrade (i);
            MyObject.myChar.SaveOrcUpgrade (i);
        }

        // Grade1Count's length bounds all twenty-one grade saves, matching the array MergeWith
        // bounds them by.
        for (int i = 0; i < MyObject.myChar.Grade1Count.Length; i++) {
            MyObject.myChar.SaveGrade1Count (i);
            MyObject.myChar.SaveGrade2Count (i);
            MyObject.myChar.SaveGrade3Count (i);
            MyObject.myChar.SaveGrade4Count (i);
            MyObject.myChar.SaveGrade5Count (i);
            MyObject.myChar.SaveGrade6Count (i);
            MyObject.myChar.SaveGrade7Count (i);
            MyObject.myChar.SaveGrade1Lv (i);
            MyObject.myChar.SaveGrade2Lv (i);
            MyObject.myChar.SaveGrade3Lv (i);
            MyObject.myChar.SaveGrade4Lv (i);
            MyObject.myChar.SaveGrade5Lv (i);
            MyObject.myChar.SaveGrade6Lv (i);
            MyObject.myChar.SaveGrade7Lv (i);
            MyObject.myChar.SaveGrade1Item (i);
            MyObject.myChar.SaveGrade2Item (i);
            MyObject.myChar.SaveGrade3Item (i);
            MyObject.myChar.SaveGrade4Item (i);
            MyObject.myChar.SaveGrade5Item (i);
            MyObject.myChar.SaveGrade6Item (i);
            MyObject.myChar.SaveGrade7Item (i);
        }

        for (int i = 0; i < MyObject.myChar.ShopUnitNum.Length; i++) {
            MyObject.myChar.SaveShopUnitNum (i);
        }


        // GroupB and GroupC are saved inside the nowAttackerNum loop, so they are written for
        // exactly nowAttackerNum.Length indices.
        for (int i = 0; i < MyObject.myChar.nowAttackerNum.Length; i++) {
            MyObject.myChar.SaveNowAttackerNum (i);
			MyObject.myChar.SaveGroupB (i);
			MyObject.myChar.SaveGroupC (i);
		}

        for (int i = 0; i < MyObject.myChar.questCount.Length; i++) {
            MyObject.myChar.SaveQuestCount (i);
        }

        // treasureNum is saved under treasureLv's index range.
        for (int i = 0; i < MyObject.myChar.treasureLv.Length; i++) {
            MyObject.myChar.SaveTreasureLv (i);
            MyObject.myChar.SaveTreasureNum (i);
        }

        for (int i = 0; i < MyObject.myChar.buildLv.Length; i++) {
            MyObject.myChar.SaveBuildLv (i);
        }

        for (int i = 0; i < MyObject.myChar.nowBuildNum.Length; i++) {
            MyObject.myChar.SaveNowBuildNum (i);
        }

        for (int i = 0; i < MyObject.myChar.isBuyPackage.Length; i++) {
            MyObject.myChar.SaveIsBuyPackage (i);
        }

        for (int i = 0; i < MyObject.myChar.useConpon.Length; i++) {
            MyObject.myChar.SaveUseCoupon (i);
        }

        for (int i = 0; i < MyObject.myChar.eventConnect.Length; i++) {
            MyObject.myChar.SaveEventConnect (i);
        }

        // Reloading brings the snapshot back in line with myChar after the writes; mDirty is
        // cleared only after the reload, so a reload that throws leaves the flag set.
        LoadFromDisk (this);
        mDirty = false;
    }

    /// <summary>
    /// Overwrites rather than combines: each value in other replaces the one here and on myChar and
    /// is saved at once, with no comparison of which side is newer. mDirty is raised after every
    /// step, so a merge stopped partway by an exception still leaves the snapshot dirty if any step
    /// ran. m_Version and m_totalPlayTime are not copied.
    /// </summary>
    public void MergeWith (GoogleCloud other) {
        Debug.Log ("!!!!!!!!Cloud Load Platform : " + other.m_isPlatformLogin.ToString());
        m_isPlatformLogin = other.m_isPlatformLogin;
		// myChar's field is set before its Save call because SavePlatform takes no argument, so
		// the value has to be on myChar first; the same set-then-save order repeats for every
		// value below.
		MyObject.myChar.isPlatformLogin = m_isPlatformLogin;
		
        MyObject.myChar.SavePlatform ();

        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load First : " + other.m_first.ToString ());
        m_first = other.m_first;
        MyObject.myChar.first = m_first;
        MyObject.myChar.SaveFirst ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load Money : " + other.m_money.ToString ());
        m_money = other.m_money;
        MyObject.myChar.money = m_money;
        MyObject.myChar.SaveMoney ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load Heart : " + other.m_heart.ToString ());
        m_heart = other.m_heart;
        MyObject.myChar.heart = m_heart;
        MyObject.myChar.SaveHeart ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load Coupon : " + other.m_coupon.ToString ());
        m_coupon = other.m_coupon;
        MyObject.myChar.coupon = m_coupon;
        MyObject.myChar.SaveCoupon ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load Cubic : " + other.m_cubic.ToString ());
        m_cubic = other.m_cubic;
        MyObject.myChar.cubic = m_cubic;
        MyObject.myChar.SaveCubic ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load ExpToken : " + other.m_expToken.ToString ());
        m_expToken = other.m_expToken;
        MyObject.myChar.expToken = m_expToken;
        MyObject.myChar.SaveExpToken ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load Stage : " + other.m_stage.ToString ());
        m_stage = other.m_stage;
        MyObject.myChar.stage = m_stage;
        MyObject.myChar.SaveStage ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load HardStage : " + other.m_hardStage.ToString ());
        m_hardStage = other.m_hardStage;
        MyObject.myChar.hardStage = m_hardStage;
        MyObject.myChar.SaveHardStage ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load BgmMute : " + other.m_bgmMute.ToString ());
        m_bgmMute = other.m_bgmMute;
        MyObject.myChar.bgmMute = m_bgmMute;
        MyObject.myChar.SaveBgmMute ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load EffectSoundMute : " + other.m_effectSoundMute.ToString ());
        m_effectSoundMute = other.m_effectSoundMute;
        MyObject.myChar.effectSoundMute = m_effectSoundMute;
        MyObject.myChar.SaveEffectSoundMute ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load ShopUnitCount : " + other.m_shopUnitCount.ToString ());
        m_shopUnitCount = other.m_shopUnitCount;
        MyObject.myChar.shopUnitCount = m_shopUnitCount;
        MyObject.myChar.SaveShopUnitCount ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load CanFieldClick : " + other.m_canFieldClick.ToString ());
        m_canFieldClick = other.m_canFieldClick;
        MyObject.myChar.canFieldClick = m_canFieldClick;
        MyObject.myChar.SaveCanFieldClick ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load CanAuto : " + other.m_canAuto.ToString ());
        m_canAuto = other.m_canAuto;
        MyObject.myChar.canAuto = m_canAuto;
        MyObject.myChar.SaveCanAuto ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load LobbyTutorial : " + other.m_lobbyTutorial.ToString ());
        m_lobbyTutorial = other.m_lobbyTutorial;
        MyObject.myChar.lobbyTutorial = m_lobbyTutorial;
        MyObject.myChar.SaveLobbyTutorial ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load GameTutorial : " + other.m_gameTutorial.ToString ());
        m_gameTutorial = other.m_gameTutorial;
        MyObject.myChar.gameTutorial = m_gameTutorial;
        MyObject.myChar.SaveGameTutorial ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load UnitUpgrade");
        // Arrays are copied element by element up to the shorter of myChar's array and other's
        // array, so the two sides need not match in length: with 10 local entries and 8 in other,
        // indices 0 to 7 are replaced, 8 and 9 keep their values, and extra entries in other are
        // ignored. This object's arrays are written under myChar's bound, which holds because they
        // were sized or loaded from myChar. Elf and orc entries use the human bound.
        for (int i = 0; i < MyObject.myChar.HumanUpgrade.Length && i < other.m_humanUpgrade.Length; i++) {
            m_humanUpgrade[i] = other.m_humanUpgrade[i];
            m_elfUpgrade[i] = other.m_elfUpgrade[i];
            m_orcUpgrade[i] = other.m_orcUpgrade[i];
            MyObject.myChar.HumanUpgrade[i] = m_humanUpgrade[i];
            MyObject.myChar.ElfUpgrade[i] = m_elfUpgrade[i];
            MyObject.myChar.OrcUpgrade[i] = m_orcUpgrade[i];

            MyObject.myChar.SaveHumanUpgrade (i);
            MyObject.myChar.SaveElfUpgrade (i);
            MyObject.myChar.SaveOrcUpgrade (i);

        }
        mDirty = true;
        Debug.Log ("!!!!!!!!Cloud Load UnitUpgrade");
        // Each index writes this snapshot first, then myChar, then saves, so both hold the same
        // value for every copied index; all twenty-one arrays run under the Grade1Count pair's
        // bound.
        for (int i = 0; i < MyObject.myChar.Grade1Count.Length && i < other.m_grade1Count.Length; i++) {
            m_grade1Count[i] = other.m_grade1Count[i];
            m_grade2Count[i] = other.m_grade2Count[i];
            m_grade3Count[i] = other.m_grade3Count[i];
            m_grade4Count[i] = other.m_grade4Count[i];
            m_grade5Count[i] = other.m_grade5Count[i];
            m_grade6Count[i] = other.m_grade6Count[i];
            m_grade7Count[i] = other.m_grade7Count[i];
            m_grade1Lv[i] = other.m_grade1Lv[i];
            m_grade2Lv[i] = other.m_grade2Lv[i];
            m_grade3Lv[i] = other.m_grade3Lv[i];
            m_grade4Lv[i] = other.m_grade4Lv[i];
            m_grade5Lv[i] = other.m_grade5Lv[i];
            m_grade6Lv[i] = other.m_grade6Lv[i];
            m_grade7Lv[i] = other.m_grade7Lv[i];
            m_grade1Item[i] = other.m_grade1Item[i];
            m_grade2Item[i] = other.m_grade2Item[i];
            m_grade3Item[i] = other.m_grade3Item[i];
            m_grade4Item[i] = other.m_grade4Item[i];
            m_grade5Item[i] = other.m_grade5Item[i];
            m_grade6Item[i] = other.m_grade6Item[i];
            m_grade7Item[i] = other.m_grade7Item[i];
            MyObject.myChar.Grade1Count[i] = m_grade1Count[i];
            MyObject.myChar.Grade2Count[i] = m_grade2Count[i];
            MyObject.myChar.Grade3Count[i] = m_grade3Count[i];
            MyObject.myChar.Grade4Count[i] = m_grade4Count[i];
            MyObject.myChar.Grade5Count[i] = m_grade5Count[i];
            MyObject.myChar.Grade6Count[i] = m_grade6Count[i];
            MyObject.myChar.Grade7Count[i] = m_grade7Count[i];
            MyObject.myChar.Grade1Lv[i] = m_grade1Lv[i];
            MyObject.myChar.Grade2Lv[i] = m_grade2Lv[i];
            MyObject.myChar.Grade3Lv[i] = m_grade3Lv[i];
            MyObject.myChar.Grade4Lv[i] = m_grade4Lv[i];
            MyObject.myChar.Grade5Lv[i] = m_grade5Lv[i];
            MyObject.myChar.Grade6Lv[i] = m_grade6Lv[i];
            MyObject.myChar.Grade7Lv[i] = m_grade7Lv[i];
            MyObject.myChar.Grade1Item[i] = m_grade1Item[i];
            MyObject.myChar.Grade2Item[i] = m_grade2Item[i];
            MyObject.myChar.Grade3Item[i] = m_grade3Item[i];
            MyObject.myChar.Grade4Item[i] = m_grade4Item[i];
            MyObject.myChar.Grade5Item[i] = m_grade5Item[i];
            MyObject.myChar.Grade6Item[i] = m_grade6Item[i];
            MyObject.myChar.Grade7Item[i] = m_grade7Item[i];

            MyObject.myChar.SaveGrade1Count (i);
            MyObject.myChar.SaveGrade2Count (i);
            MyObject.myChar.SaveGrade3Count (i);
            MyObject.myChar.SaveGrade4Count (i);
            MyObject.myChar.SaveGrade5Count (i);
            MyObject.myChar.SaveGrade6Count (i);
            MyObject.myChar.SaveGrade7Count (i);
            MyObject.myChar.SaveGrade1Lv (i);
            MyObject.myChar.SaveGrade2Lv (i);
            MyObject.myChar.SaveGrade3Lv (i);
            MyObject.myChar.SaveGrade4Lv (i);
            MyObject.myChar.SaveGrade5Lv (i);
            MyObject.myChar.SaveGrade6Lv (i);
            MyObject.myChar.SaveGrade7Lv (i);
            MyObject.myChar.SaveGrade1Item (i);
            MyObject.myChar.SaveGrade2Item (i);
            MyObject.myChar.SaveGrade3Item (i);
            MyObject.myChar.SaveGrade4Item (i);
            MyObject.myChar.SaveGrade5Item (i);
            MyObject.myChar.SaveGrade6Item (i);
            MyObject.myChar.SaveGrade7Item (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load ShopUnitNum");
        for (int i = 0; i < MyObject.myChar.ShopUnitNum.Length && i < other.m_shopUnitNum.Length; i++) {
            m_shopUnitNum[i] = other.m_shopUnitNum[i];
            MyObject.myChar.ShopUnitNum[i] = m_shopUnitNum[i];
            MyObject.myChar.SaveShopUnitNum (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load NowAttackerNum");
        // Only nowAttackerNum is copied here; groupB and groupC are merged later under their own
        // bound.
        for (int i = 0; i < MyObject.myChar.nowAttackerNum.Length && i < other.m_nowAttackerNum.Length; i++) {
            m_nowAttackerNum[i] = other.m_nowAttackerNum[i];
            MyObject.myChar.nowAttackerNum[i] = m_nowAttackerNum[i];
            MyObject.myChar.SaveNowAttackerNum (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load QuestCount");
        for (int i = 0; i < MyObject.myChar.questCount.Length && i < other.m_questCount.Length; i++) {
            m_questCount[i] = other.m_questCount[i];
            MyObject.myChar.questCount[i] = m_questCount[i];
            MyObject.myChar.SaveQuestCount (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load Treasure");
        // treasureNum is copied under treasureLv's bound, as in SaveToDisk.
        for (int i = 0; i < MyObject.myChar.treasureLv.Length && i < other.m_treasureLv.Length; i++) {
            m_treasureLv[i] = other.m_treasureLv[i];
            m_treasureNum[i] = other.m_treasureNum[i];
            MyObject.myChar.treasureLv[i] = m_treasureLv[i];
            MyObject.myChar.treasureNum[i] = m_treasureNum[i];
            MyObject.myChar.SaveTreasureLv (i);
            MyObject.myChar.SaveTreasureNum (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load BuildLv");
        for (int i = 0; i < MyObject.myChar.buildLv.Length && i < other.m_buildLv.Length; i++) {
            m_buildLv[i] = other.m_buildLv[i];
            MyObject.myChar.buildLv[i] = m_buildLv[i];
            MyObject.myChar.SaveBuildLv (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load NowBuildNum");
        for (int i = 0; i < MyObject.myChar.nowBuildNum.Length && i < other.m_nowBuildNum.Length; i++) {
            m_nowBuildNum[i] = other.m_nowBuildNum[i];
            MyObject.myChar.nowBuildNum[i] = m_nowBuildNum[i];
            MyObject.myChar.SaveNowBuildNum (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load IsBuyPackage");
        for (int i = 0; i < MyObject.myChar.isBuyPackage.Length && i < other.m_isBuyPackage.Length; i++) {
            m_isBuyPackage[i] = other.m_isBuyPackage[i];
            MyObject.myChar.isBuyPackage[i] = m_isBuyPackage[i];
            MyObject.myChar.SaveIsBuyPackage (i);
        }
        mDirty = true;

        // buildResource and infiniteKillCount are merged here, after the array sections, while
        // LoadFromDisk and SaveToDisk handle them together with the other scalars.
        Debug.Log ("!!!!!!!!Cloud Load BuildResource : " + other.m_buildResource.ToString());
        m_buildResource = other.m_buildResource;
        MyObject.myChar.buildResource = m_buildResource;
        MyObject.myChar.SaveBuildResource();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load InfiniteKillCount : " + other.m_infiniteKillCount.ToString());
        m_infiniteKillCount = other.m_infiniteKillCount;
        MyObject.myChar.infiniteKillCount = m_infiniteKillCount;
        MyObject.myChar.SaveInfiniteKillCount ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load useCoupon");
        for (int i = 0; i < MyObject.myChar.useConpon.Length && i < other.m_useCoupon.Length; i++) {
            m_useCoupon[i] = other.m_useCoupon[i];
            MyObject.myChar.useConpon[i] = m_useCoupon[i];
            MyObject.myChar.SaveUseCoupon (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load NowGroup : " + other.m_nowGroup.ToString ());
        m_nowGroup = other.m_nowGroup;
        MyObject.myChar.nowGroup = m_nowGroup;
        MyObject.myChar.SaveNowGroup ();
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load GroupBC");
        // groupC is copied under groupB's bound here, whereas SaveToDisk saves both under
        // nowAttackerNum's length.
        for (int i = 0; i < MyObject.myChar.groupB.Length && i < other.m_groupB.Length; i++) {
            m_groupB[i] = other.m_groupB[i];
            m_groupC[i] = other.m_groupC[i];
            MyObject.myChar.groupB[i] = m_groupB[i];
            MyObject.myChar.groupC[i] = m_groupC[i];
            MyObject.myChar.SaveGroupB (i);
            MyObject.myChar.SaveGroupC (i);
        }
        mDirty = true;

        Debug.Log ("!!!!!!!!Cloud Load EventConnect");
        for (int i = 0; i < MyObject.myChar.eventConnect.Length && i < other.m_eventConnect.Length; i++) {
            m_eventConnect[i] = other.m_eventConnect[i];
            MyObject.myChar.eventConnect[i] = m_eventConnect[i];
            MyObject.myChar.SaveEventConnect (i);
        }
        mDirty = true;
    }

    /// <summary>
    /// Adds the time elapsed since LoadedTime to PlayingTime: a stored 2 hours with LoadedTime 30
    /// minutes ago gives 2 hours 30 minutes. DateTime.Now is local time, so a clock change between
    /// load and call shifts the result.
    /// </summary>
    public TimeSpan GetTotalPlayingTime () {
        TimeSpan span = DateTime.Now.Subtract (LoadedTime);
        return (PlayingTime.Add (span));
    }

    /// <summary>
    /// Serializes the whole object with Newtonsoft.Json, which writes the public fields and the
    /// public Dirty property. It is declared without override, so it runs only when called through
    /// a GoogleCloud-typed reference; through an object reference the inherited ToString runs
    /// instead. Calling it changes m_Version and m_totalPlayTime.
    /// </summary>
    public String ToString () {
        // Stamped on every serialization, so the output carries the prefix FromString checks for.
        m_Version = "GPv1";
        // Assigned before SerializeObject so the current total is part of the JSON.
        m_totalPlayTime = GetTotalPlayingTime ();
        return JsonConvert.SerializeObject (this, Formatting.Indented);
    }

    /// <summary>
    /// Encodes with Encoding.Default so FromBytes, which decodes with the same encoding, can read
    /// the result back.
    /// </summary>
    public byte[] ToBytes () {
        return Encoding.Default.GetBytes (this.ToString ());
    }

    /// <summary>
    /// Returns the deserialized object or null. A parse exception is logged and leaves p null. A
    /// result that is null, has no version, or has a version not starting with "GPv" is logged,
    /// sets CloudFail and is still returned as is, so callers get null after a parse failure but a
    /// non-null object after a bad tag; CloudFail is the signal to check.
    /// </summary>
    public static GoogleCloud FromString (string serialized) {
        GoogleCloud p = null;
        try {
            p = JsonConvert.DeserializeObject<GoogleCloud> (serialized);
        } catch (Exception e) {
            Debug.LogError (e.Message);
        }
        // Text such as the JSON literal null deserializes to null without throwing and is caught
        // by the first test here.
        if (p == null || String.IsNullOrEmpty (p.m_Version) || !p.m_Version.StartsWith ("GPv")) {
            Debug.LogError ("Failed to parse game prgress");
            // Only ever set to true here; a later successful parse does not reset it.
            Singleton<GoogleManager>.Instance.CloudFail = true;
            return p;
        }
        return p;
    }

    /// <summary>
    /// A public read/write property, so Newtonsoft.Json writes it in ToString output and sets it
    /// from the JSON in FromString; a snapshot serialized after a merge and before SaveToDisk
    /// carries true.
    /// </summary>
    public bool Dirty {
        get { return mDirty; }
        set { mDirty = value; }
    }

}
