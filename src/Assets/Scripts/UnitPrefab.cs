/*
 * Drives one unit card in the lobby's unit list. Set loads the unit template for a slot number and
 * fills in the star, level, tribe, experience and skill icons. SetInOut then marks whether that
 * unit is in the current group (1, 2 or 3, picked by MyObject.myChar.nowGroup). Awake must run
 * first, because it caches every child widget by fixed child index and wires the two pointer-up
 * handlers. The in/out button calls InOut, which writes the slot number into, or clears it from,
 * that group's array in MyObject.myChar, saves the changed index and asks LobbyManager to rebuild
 * slots and menus; the In flag set by SetInOut decides whether InOut removes or adds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitPrefab : MonoBehaviour
{
    private Image UnitBox;
    private Image StarBack;
    private Image UnitIconImage;
    private Image UnitTribeImage;
    private Text UnitLvText;
    private Text UnitStarText;
    private Image ExpImage;
    private Text ExpText;
    private GameObject InOutArrow;

    private GameObject Skill1Slot;
    private GameObject Skill2Slot;

    private Image Skill1Image;
    private Image Skill2Image;

    private EventTrigger infoButton;
    private EventTrigger InOutButton;

    private UnitTemplate UnitData;

    public int slotNum;
    public int grade;
    public bool In;

    public int skill1Num, skill2Num;

    void Awake()
    {
        // The prefab layout is fixed: child 0 is the card box, and its children 0 to 7 are star
        // back, icon, info button, in/out button, exp bar, tribe image and the two skill slots, so
        // reordering the prefab breaks these lookups.
        UnitBox = this.transform.GetChild(0).GetComponent<Image>();

        StarBack = UnitBox.transform.GetChild(0).GetComponent<Image>();

        UnitStarText = this.transform.GetChild(0).GetChild(0).GetComponentInChildren<Text>();

        UnitIconImage = this.transform.GetChild(0).GetChild(1).GetComponent<Image>();

        UnitLvText = this.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>();

        infoButton = this.transform.GetChild(0).GetChild(2).GetComponent<EventTrigger>();

        InOutButton = this.transform.GetChild(0).GetChild(3).GetComponent<EventTrigger>();

        ExpImage = this.transform.GetChild(0).GetChild(4).GetChild(0).GetComponent<Image>();

        ExpText = this.transform.GetChild(0).GetChild(4).GetChild(1).GetComponent<Text>();

        UnitTribeImage = this.transform.GetChild(0).GetChild(5).GetComponent<Image>();
        

        Skill1Slot = this.transform.GetChild(0).GetChild(6).gameObject;
        Skill2Slot = this.transform.GetChild(0).GetChild(7).gameObject;

        Skill1Image = Skill1Slot.transform.GetChild(0).GetComponent<Image>();
        Skill2Image = Skill2Slot.transform.GetChild(0).GetComponent<Image>();


        // The arrow is the in/out button's second child; SetInOut rotates it 180 degrees for units
        // already in the group.
        InOutArrow = InOutButton.transform.GetChild(1).gameObject;

        // PointerUp entries are appended at runtime, so each handler fires on release over its
        // EventTrigger object.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((eventData) => { Info(); });
        infoButton.triggers.Add(entry);

        EventTrigger.Entry entry1 = new EventTrigger.Entry();
        entry1.eventID = EventTriggerType.PointerUp;
        entry1.callback.AddListener((eventData) => { InOut(); });
        InOutButton.triggers.Add(entry1);
    }

    /// <summary>
    /// Runs after Awake, so the cached widgets exist; it applies the in/out look for the current
    /// group using whatever slotNum is set by then.
    /// </summary>
    void Start()
    {
        SetInOut();
    }

    /// <summary>
    /// Scans the current group's array for slotNum. On a match it sets In, turns the arrow 180
    /// degrees, tints box and star back cyan and returns; each non-match resets the white,
    /// unrotated look, so the end state shows only whether a match was found. A group other than 1
    /// to 3 changes nothing, and an empty array leaves In as it was.
    /// </summary>
    private void SetInOut()
    {
        switch (MyObject.myChar.nowGroup)
        {
            case 1:
                for (int i = 0; i < MyObject.myChar.nowAttackerNum.Length; i++)
                {
                    if (MyObject.myChar.nowAttackerNum[i] == slotNum)
                    {
                        this.In = true;
                        InOutArrow.transform.localRotation = Quaternion.Euler(0, 0, 180); 
                        UnitBox.color = Color.cyan;
                        StarBack.color = Color.cyan;
                        return;
                    }
                    else
                    {
                        this.In = false;
                        InOutArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        UnitBox.color = Color.white;
                        StarBack.color = Color.white;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < MyObject.myChar.groupB.Length; i++)
                {
                    if (MyObject.myChar.groupB[i] == slotNum)
                    {
                        this.In = true;
                        InOutArrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
                        UnitBox.color = Color.cyan;
                        StarBack.color = Color.cyan;
                        return;
                    }
                    else
                    {
                        this.In = false;
                        InOutArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        UnitBox.color = Color.white;
                        StarBack.color = Color.white;
                    }
                }
                break;
            case 3:
                for (int i = 0; i < MyObject.myChar.groupC.Length; i++)
                {
                    if (MyObject.myChar.groupC[i] == slotNum)
                    {
                        this.In = true;
                        InOutArrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
                        UnitBox.color = Color.cyan;
                        StarBack.color = Color.cyan;
                        return;
                    }
                    else
                    {
                        this.In = false;
                        InOutArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        UnitBox.color = Color.white;
                        StarBack.color = Color.white;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Opens the unit info view for this card's unit number and plays effect sound 0.
    /// </summary>
    private void Info()
    {
        LobbyManager.Instance.OnUnitInfoButton(slotNum, true);

        LobbyManager.Instance.PlayEffectSound(0, 0.7f);
    }

    /// <summary>
    /// Toggles this unit's membership in the current group; the sound plays before any check, so it
    /// also plays when the group is full.
    /// </summary>
    private void InOut()
    {
        LobbyManager.Instance.PlayEffectSound(0, 0.7f);

        switch (MyObject.myChar.nowGroup)
        {

            case 1:
                // Removal resets the first entry equal to slotNum to 0, the value that marks an
                // empty place, and saves only that index.
                if (this.In)
                {
                    for (int i = 0; i < MyObject.myChar.nowAttackerNum.Length; i++)
                    {
                        if (MyObject.myChar.nowAttackerNum[i] == slotNum)
                        {
                            MyObject.myChar.nowAttackerNum[i] = 0;
                            MyObject.myChar.SaveNowAttackerNum(i);
                            LobbyManager.Instance.SetUnitSlot(true);
                            LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
                            // Only group 1 also calls SetUnitTest, passing true for a removal
                            // along with the array index.
                            LobbyManager.Instance.SetUnitTest(false, true, i); ;
                            return;
                        }
                    }
                }
                else
                {
                    // A count of 10 shows alarm 23 and adds nothing.
                    if (MyObject.myChar.nowUnitCount == 10)
                    {
                        LobbyManager.Instance.OnAlarm(23);
                        return;
                    }

                    MyObject.myChar.nowUnitCount = 0;


                    // Addition fills the first 0 entry: with [5, 0, 7] and slotNum 9 the array
                    // becomes [5, 9, 7] and index 1 is saved. If no entry is 0, nothing is written
                    // and the UI is not refreshed.
                    for (int i = 0; i < MyObject.myChar.nowAttackerNum.Length; i++)
                    {
                        if (MyObject.myChar.nowAttackerNum[i] == 0)
                        {
                            MyObject.myChar.nowAttackerNum[i] = slotNum;
                            MyObject.myChar.SaveNowAttackerNum(i);

                            // SetInOut runs first so In flips to true at once; Set then reloads
                            // the card and calls SetInOut again.
                            SetInOut();
                            this.Set(slotNum);

                            LobbyManager.Instance.SetUnitSlot(true);
                            LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
                            LobbyManager.Instance.SetUnitTest(false, false, i);
                            return;
                        }
                    }
                }
                break;

            case 2:
                // Group 2 repeats the group 1 steps on groupB with SaveGroupB, without the
                // SetUnitTest call.
                if (this.In)
                {
                    for (int i = 0; i < MyObject.myChar.groupB.Length; i++)
                    {
                        if (MyObject.myChar.groupB[i] == slotNum)
                        {
                            MyObject.myChar.groupB[i] = 0;
                            MyObject.myChar.SaveGroupB(i);
                            LobbyManager.Instance.SetUnitSlot(true);
                            LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
                            return;
                        }
                    }
                }
                else
                {
                    if (MyObject.myChar.nowUnitCount == 10)
                    {
                        LobbyManager.Instance.OnAlarm(23);
                        return;
                    }

                    MyObject.myChar.nowUnitCount = 0;

                    for (int i = 0; i < MyObject.myChar.groupB.Length; i++)
                    {
                        if (MyObject.myChar.groupB[i] == 0)
                        {
                            MyObject.myChar.groupB[i] = slotNum;
                            MyObject.myChar.SaveGroupB(i);
                            SetInOut();
                            this.Set(slotNum);

                            LobbyManager.Instance.SetUnitSlot(true);
                            LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
                            return;
                        }
                    }
                }
                break;

            case 3:
                // Group 3 repeats the same steps on groupC with SaveGroupC.
                if (this.In)
                {
                    for (int i = 0; i < MyObject.myChar.groupC.Length; i++)
                    {
                        if (MyObject.myChar.groupC[i] == slotNum)
                        {
                            MyObject.myChar.groupC[i] = 0;
                            MyObject.myChar.SaveGroupC(i);
                            LobbyManager.Instance.SetUnitSlot(true);
                            LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
                            return;
                        }
                    }
                }
                else
                {
                    if (MyObject.myChar.nowUnitCount == 10)
                    {
                        LobbyManager.Instance.OnAlarm(23);
                        return;
                    }

                    MyObject.myChar.nowUnitCount = 0;

                    for (int i = 0; i < MyObject.myChar.groupC.Length; i++)
                    {
                        if (MyObject.myChar.groupC[i] == 0)
                        {
                            MyObject.myChar.groupC[i] = slotNum;
                            MyObject.myChar.SaveGroupC(i);
                            SetInOut();
                            this.Set(slotNum);

                            LobbyManager.Instance.SetUnitSlot(true);
                            LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
                            return;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows a skill slot only when the unit has a skill (number not 0) and _lv has reached the
    /// unlock level _skillLv. Icon lookup subtracts 1001, so skill 1003 with _lv 12 and _skillLv 10
    /// shows SkillIcon[2]; with _lv 9 the slot is hidden.
    /// </summary>
    private void SetSkillSlot(int _lv, int _skillLv, int _skillNum, GameObject _slot, Image _img)
    {
        if (_skillNum == 0)
        {
            _slot.SetActive(false);
        }
        else if (_lv >= _skillLv)
        {
            _slot.SetActive(true);
            _img.sprite = LobbyManager.Instance.SkillIcon[_skillNum - 1001];
        }
        else
        {
            _slot.SetActive(false);
        }
    }
    

    /// <summary>
    /// Binds the card to unit number _num and must follow Awake, since it writes into the cached
    /// widgets. The template's Grade and GradeNum select the stored progress read through
    /// GetUnitInfo; the true form gives the value shown as the level.
    /// </summary>
    public void Set(int _num)
    {
        slotNum = _num;

        UnitData = MyObject.myChar.UnitDataMgr.GetTemplate((ushort)slotNum);

        // Both skill slots test that same level value against each skill's own unlock level.
        SetSkillSlot(MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum), UnitData.SkillLv[0], UnitData.Skill[0], Skill1Slot, Skill1Image);
        SetSkillSlot(MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum), UnitData.SkillLv[1], UnitData.Skill[1], Skill2Slot, Skill2Image);
        skill1Num = UnitData.Skill[0];

        grade = UnitData.Grade;

        UnitStarText.text = grade + "";

        UnitLvText.text = MyObject.myChar.GetUnitInfo(true, grade, UnitData.GradeNum) + "";

        // Species is 1-based, so species 1 uses TribeImage[0].
        UnitTribeImage.sprite = LobbyManager.Instance.TribeImage[UnitData.Species-1];

        // At 20 or more the bar is full and only the experience value minus one is shown, with no
        // target.
        if (MyObject.myChar.GetUnitInfo(true, grade, UnitData.GradeNum) >= 20 )
        {
            ExpText.text = (MyObject.myChar.GetUnitInfo(false, grade, UnitData.GradeNum)- 1)+ "";
            ExpImage.fillAmount = 1f;
        }
        else
        {
            // Below 20 the target is (7 - grade) times the level value; e.g. grade 4, level 5 and
            // stored experience 8 show 7/15 with fill 7/15, about 0.47.
            ExpText.text = (MyObject.myChar.GetUnitInfo(false, grade, UnitData.GradeNum)-1) + "/" + ((7 - grade) * MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum));
            ExpImage.fillAmount = (float)(MyObject.myChar.GetUnitInfo(false, grade,UnitData.GradeNum)-1) / (float)((7 - grade) * MyObject.myChar.GetUnitInfo(true,UnitData.Grade, UnitData.GradeNum));
        }

        MyObject.myChar.GetUnitIcon(UnitIconImage, UnitData.Index, UnitData.Path);

        // Membership is refreshed last so tint and arrow match the newly bound slotNum.
        SetInOut();
    }
}
