/*
 * Drives the lobby's panels by copying player state from myChar and template data from the data
 * managers into UI texts, images and active flags. Each Set method reads the current values and
 * overwrites the visible widgets, so calling it again simply refreshes the panel. Several methods
 * reuse the shared UnitData, StageData, BossData and UIData fields as scratch slots, and each
 * lookup replaces the previous value. SetReward and SetDungeonCondition read BossData, so
 * SetDungeonPanel must load a boss before either of them runs. Group-dependent panels choose the
 * unit array by myChar.nowGroup (1, 2 or 3) and mark the matching button with BlueButton[2], while
 * the other buttons get BlueButton[0].
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
public partial class LobbyManager : ManagerBase
{
    /// <summary>
    /// Refreshes the upgrade cost, level and effect texts for the three races. With _first true
    /// every index of every race is rebuilt. Otherwise only entry _num of the race picked by _type
    /// is rebuilt: _type 0 is Human, 1 is Elf and 2 is Orc, and any other _type changes nothing.
    /// </summary>
    public void SetUpgradePanel(bool _first,int _type=0,int _num=0)
    {

        if (_first)
        {
            // The loop bound comes from HumanUpgradeBox.Length, so every cost, level and value
            // text array, and each myChar upgrade array, must hold at least that many entries or
            // indexing throws.
            for (int i = 0; i < HumanUpgradeBox.Length; i++)
            {
                // Only exact equality with maxUpgrade produces the Max label, so a level above the
                // cap would still show a price.
                if (myChar.HumanUpgrade[i] == myChar.maxUpgrade[i])
                {
                    HumanUpgradeCostText[i].text = "Max";
                }
                else
                {
                    // The cost grows linearly with the next level. At level 2 with upgradeCost
                    // 100, the label reads (2+1)*100 = 300.
                    HumanUpgradeCostText[i].text = ((myChar.HumanUpgrade[i]+1) * myChar.upgradeCost[i]).ToString();
                }
                if (myChar.OrcUpgrade[i] == myChar.maxUpgrade[i])
                {
                    OrcUpgradeCostText[i].text = "Max";
                }
                else
                {
                    OrcUpgradeCostText[i].text = ((myChar.OrcUpgrade[i]+1) * myChar.upgradeCost[i]).ToString();
                }
                if (myChar.ElfUpgrade[i] == myChar.maxUpgrade[i])
                {
                    ElfUpgradeCostText[i].text = "Max";
                }
                else
                {
                    ElfUpgradeCostText[i].text = ((myChar.ElfUpgrade[i]+1) * myChar.upgradeCost[i]).ToString();
                }

                // Level labels show the raw stored level for all three races, whether or not the
                // level is capped.
                HumanUpgradeLvText[i].text = myChar.HumanUpgrade[i].ToString();
                OrcUpgradeLvText[i].text = myChar.OrcUpgrade[i].ToString();
                ElfUpgradeLvText[i].text = myChar.ElfUpgrade[i].ToString();

                // Only indexes 0, 1 and 2 have effect text, so any higher index keeps whatever
                // value text it already had.
                switch (i)
                {
                    case 0:
                        // Index 0 shows the level followed by a fixed suffix, not a numeric
                        // before-and-after pair.
                        HumanUpgradeValueText[i].text = "Lv" + myChar.HumanUpgrade[i] + " 해당 공격력 증가";
                        OrcUpgradeValueText[i].text = "Lv" + myChar.OrcUpgrade[i] + " 해당 공격력 증가";
                        ElfUpgradeValueText[i].text = "Lv" + myChar.ElfUpgrade[i] + " 해당 공격력 증가";
                        break;
                    case 1:
                        // Index 1 shows a percentage that steps by 0.4 per level, current value
                        // then next value. Level 3 gives 3*0.4 and 4*0.4, about 1.2% -> 1.6%. At
                        // the cap only the current figure appears.
                        if (myChar.HumanUpgrade[i] < myChar.maxUpgrade[i])
                            HumanUpgradeValueText[i].text = myChar.HumanUpgrade[i] * 0.4f + "% ->" + (myChar.HumanUpgrade[i]+1) * 0.4f + "%";
                        else
                            HumanUpgradeValueText[i].text = myChar.HumanUpgrade[i] * 0.4f + "%";

                        if (myChar.OrcUpgrade[i] < myChar.maxUpgrade[i])
                            OrcUpgradeValueText[i].text = myChar.OrcUpgrade[i] * 0.4f + "% ->" + (myChar.OrcUpgrade[i] + 1) * 0.4f + "%";
                        else
                            OrcUpgradeValueText[i].text = myChar.OrcUpgrade[i] * 0.4f + "%";

                        if (myChar.ElfUpgrade[i] < myChar.maxUpgrade[i])
                            ElfUpgradeValueText[i].text = myChar.ElfUpgrade[i] * 0.4f + "% ->" + (myChar.ElfUpgrade[i] + 1) * 0.4f + "%";
                        else
                            ElfUpgradeValueText[i].text = myChar.ElfUpgrade[i] * 0.4f + "%";

                        break;
                    case 2:
                        // Index 2 uses the same 0.4-per-level step, shown as seconds with a
                        // decrease suffix. Level 5 shows 2 -> 2.4. At the cap only the current
                        // seconds value remains.
                        if (myChar.HumanUpgrade[i] < myChar.maxUpgrade[i])
                            HumanUpgradeValueText[i].text = myChar.HumanUpgrade[i] * 0.4f + "초 ->" + (myChar.HumanUpgrade[i] + 1) * 0.4f + "초 감소";
                        else
                            HumanUpgradeValueText[i].text = myChar.HumanUpgrade[i] * 0.4f + "초";

                        if (myChar.OrcUpgrade[i] < myChar.maxUpgrade[i])
                            OrcUpgradeValueText[i].text = myChar.OrcUpgrade[i] * 0.4f + "초 ->" + (myChar.OrcUpgrade[i] + 1) * 0.4f + "초 감소";
                        else
                            OrcUpgradeValueText[i].text = myChar.OrcUpgrade[i] * 0.4f + "초";

                        if (myChar.ElfUpgrade[i] < myChar.maxUpgrade[i])
                            ElfUpgradeValueText[i].text = myChar.ElfUpgrade[i] * 0.4f + "초 ->" + (myChar.ElfUpgrade[i] + 1) * 0.4f + "초 감소";
                        else
                            ElfUpgradeValueText[i].text = myChar.ElfUpgrade[i] * 0.4f + "초";

                        break;
                }

            }
        }
        else
        {                       
            // This partial refresh repeats the per-index rules of the full loop for one race and
            // one index. _num must be a valid index into that race's arrays and into maxUpgrade
            // and upgradeCost.
            switch ( _type)
            {
                case 0:

                    if (myChar.HumanUpgrade[_num] == myChar.maxUpgrade[_num])
                        HumanUpgradeCostText[_num].text = "Max";
                    else                    
                        HumanUpgradeCostText[_num].text = ((myChar.HumanUpgrade[_num]+1) * myChar.upgradeCost[_num]).ToString();

                    HumanUpgradeLvText[_num].text = myChar.HumanUpgrade[_num].ToString();

                    switch (_num)
                    {
                        case 0:

                            HumanUpgradeValueText[_num].text = "Lv" + myChar.HumanUpgrade[_num] + " 해당 공격력 증가";

                            break;
                        case 1:
                            if (myChar.HumanUpgrade[_num] < myChar.maxUpgrade[_num])
                                HumanUpgradeValueText[_num].text = myChar.HumanUpgrade[_num] * 0.4 + "% ->" + (myChar.HumanUpgrade[_num] + 1) * 0.4 + "%";
                            else
                                HumanUpgradeValueText[_num].text = myChar.HumanUpgrade[_num] * 0.4 + "%";

                            break;

                        case 2:
                            if (myChar.HumanUpgrade[_num] < myChar.maxUpgrade[_num])
                                HumanUpgradeValueText[_num].text = myChar.HumanUpgrade[_num] * 0.4f + "초 ->" + (myChar.HumanUpgrade[_num] + 1) * 0.4f + "초 감소";
                            else
                                HumanUpgradeValueText[_num].text = myChar.HumanUpgrade[_num] * 0.4f + "초";

                            break;

                    }
                    break;

                // _type 1 updates the Elf widgets and _type 2 the Orc widgets. This differs from
                // the Human, Orc, Elf order of the full loop, so callers must pass 1 for Elf and 2
                // for Orc.
                case 1:
                    if (myChar.ElfUpgrade[_num] == myChar.maxUpgrade[_num])
                        ElfUpgradeCostText[_num].text = "Max";
                    else
                        ElfUpgradeCostText[_num].text = ((myChar.ElfUpgrade[_num]+1) * myChar.upgradeCost[_num]).ToString();

                    ElfUpgradeLvText[_num].text =myChar.ElfUpgrade[_num].ToString();

                    switch (_num)
                    {
                        case 0:
                            ElfUpgradeValueText[_num].text = "Lv" + myChar.ElfUpgrade[_num] + " 해당 공격력 증가";

                            break;
                        case 1:
                            if (myChar.ElfUpgrade[_num] < myChar.maxUpgrade[_num])
                                ElfUpgradeValueText[_num].text = myChar.ElfUpgrade[_num] * 0.4f + "% ->" + (myChar.ElfUpgrade[_num] + 1) * 0.4f + "%";
                            else
                                ElfUpgradeValueText[_num].text = myChar.ElfUpgrade[_num] * 0.4f + "%";

                            break;
                        case 2:

                            if (myChar.ElfUpgrade[_num] < myChar.maxUpgrade[_num])
                                ElfUpgradeValueText[_num].text = myChar.ElfUpgrade[_num] * 0.4f + "초 ->" + (myChar.ElfUpgrade[_num] + 1) * 0.4f + "초 감소";
                            else
                                ElfUpgradeValueText[_num].text = myChar.ElfUpgrade[_num] * 0.4f + "초";
                            break;


                    }
                    break;
                case 2:
                    if (myChar.OrcUpgrade[_num] == myChar.maxUpgrade[_num])
                        OrcUpgradeCostText[_num].text = "Max";
                    else
                        OrcUpgradeCostText[_num].text = ((myChar.OrcUpgrade[_num]+1) * myChar.upgradeCost[_num]).ToString();

                    OrcUpgradeLvText[_num].text = myChar.OrcUpgrade[_num].ToString();

                    switch (_num)
                    {
                        case 0:
                            OrcUpgradeValueText[_num].text = "Lv" + myChar.OrcUpgrade[_num] + " 해당 공격력 증가";

                            break;
                        case 1:
                            if (myChar.OrcUpgrade[_num] < myChar.maxUpgrade[_num])
                                OrcUpgradeValueText[_num].text = myChar.OrcUpgrade[_num] * 0.4f + "% ->" + (myChar.OrcUpgrade[_num] + 1) * 0.4f + "%";
                            else
                                OrcUpgradeValueText[_num].text = myChar.OrcUpgrade[_num] * 0.4f + "%";

                            break;
                        case 2:

                            if (myChar.OrcUpgrade[_num] < myChar.maxUpgrade[_num])
                                OrcUpgradeValueText[_num].text = myChar.OrcUpgrade[_num] * 0.4f + "초 ->" + (myChar.OrcUpgrade[_num] + 1) * 0.4f + "초 감소";
                            else
                                OrcUpgradeValueText[_num].text = myChar.OrcUpgrade[_num] * 0.4f + "초";
                            break;


                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Marks one bottom-menu button as selected. With _on true, button _num gets GreenButton[2] and
    /// a gray tint, and every other button returns to GreenButton[0] and white. With _on false, all
    /// buttons are reset.
    /// </summary>
    void SetBottomMenu(bool _on, int _num = 0)
    {

        if (_on)
        {
            for (int i = 0; i < BottomButtonImage.Length; i++)
            {
                // If _num matches no index, no button is highlighted, which gives the same result
                // as calling with _on false.
                if (i == _num)
                {
                    BottomButtonImage[_num].sprite = GreenButton[2];
                    BottomButtonImage[_num].color = Color.gray;
                }
                else
                {
                    BottomButtonImage[i].sprite = GreenButton[0];
                    BottomButtonImage[i].color = Color.white;
                }
            }
        }
        else
        {
            for (int i = 0; i < BottomButtonImage.Length; i++)
            {
                BottomButtonImage[i].sprite = GreenButton[0];
                BottomButtonImage[i].color = Color.white;
            }
        }
    }
    /// <summary>
    /// Builds and fills the unit list. With _start true, one UnitMenuPrefab is instantiated under
    /// UnitMenuContent for each UnitSlot entry, and its UnitPrefab component is cached at the same
    /// index. That call must happen once before any call with _start false, which assumes the slots
    /// already exist. A second call with _start true creates a new set and overwrites the stored
    /// references, while the earlier objects stay in the scene.
    /// </summary>
    public void SetUnitMenu(bool _start,int _num = 0)
    {
        if(_start)
        {
            for(int i = 0;i<UnitSlot.Length;i++)
            {
                UnitSlot[i] = Instantiate(UnitMenuPrefab, UnitMenuContent.transform);
                UnitSlotSctipt[i] = UnitSlot[i].GetComponent<UnitPrefab>();
            }
        }
        else
        {
            // With _start false, _num selects a grade from 1 to 7. Slot i stands for unit number
            // i+1 of that grade and is shown only if that grade's count at index i is above zero.
            // Any other _num leaves every slot as it was.
            for (int i = 0; i < UnitSlot.Length; i++)
            {
                switch (_num)
                {
                    case 1:
                        if (myChar.Grade1Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            // For grade 2 and slot 0 this requests grade 2, number 1, and passes
                            // that template's Index to the slot script. The shared UnitData field
                            // is overwritten on every visible slot.
                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);

                        break;
                    case 2:
                        if (myChar.Grade2Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);
                        break;
                    case 3:
                        if (myChar.Grade3Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);
                        break;
                    case 4:
                        if (myChar.Grade4Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);
                        break;
                    case 5:
                        if (myChar.Grade5Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);
                        break;
                    case 6:
                        if (myChar.Grade6Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);
                        break;
                    case 7:
                        if (myChar.Grade7Count[i] > 0)
                        {
                            UnitSlot[i].SetActive(true);

                            UnitData = UnitDataMgr.GetGradeNum(_num, i + 1);
                            UnitSlotSctipt[i].Set(UnitData.Index);
                        }
                        else
                            UnitSlot[i].SetActive(false);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds myChar.nowUnitCount from the current group and shows its unit boxes. With _set
    /// false it only counts units and hides empty boxes, so boxes for filled entries keep their
    /// previous state and content.
    /// </summary>
    public void SetUnitSlot(bool _set=true)
    {
        // The count is rebuilt by incrementing, so it is zeroed first; without this reset,
        // repeated calls would keep adding to the old total.
        myChar.nowUnitCount = 0;

        // nowGroup 1 reads nowAttackerNum, 2 reads groupB and 3 reads groupC. Any other value
        // leaves the count at zero and touches no widget. UnitSlotBox and UnitSlotBoxScript must
        // be at least as long as the group array.
        switch (myChar.nowGroup)
        {
            case 1:
                for(int i = 0;i< myChar.nowAttackerNum.Length;i++)
                {
                    // An id of 0 marks an empty position, and its box is hidden regardless of
                    // _set.
                    if (myChar.nowAttackerNum[i] == 0)
                    {
                        UnitSlotBox[i].SetActive(false);
                    }
                    else
                    {
                        myChar.nowUnitCount++;
                        if(_set)
                        {
                            UnitSlotBox[i].SetActive(true);
                            // The id is narrowed to ushort for the template lookup. The slot
                            // script receives only its position i, while the loaded template stays
                            // in the shared UnitData field.
                            UnitData = UnitDataMgr.GetTemplate((ushort)myChar.nowAttackerNum[i]);
                            UnitSlotBoxScript[i].Set(i);
                        }
                    }
                }
                // The selected group's button gets BlueButton[2], and the other two get
                // BlueButton[0].
                UnitGroupButton[0].sprite = BlueButton[2];
                UnitGroupButton[1].sprite = BlueButton[0];
                UnitGroupButton[2].sprite = BlueButton[0];
                break;
            case 2:
                for (int i = 0; i < myChar.groupB.Length; i++)
                {
                    if (myChar.groupB[i] == 0)
                    {
                        UnitSlotBox[i].SetActive(false);
                    }
                    else
                    {
                        myChar.nowUnitCount++;
                        if (_set)
                        {
                            UnitSlotBox[i].SetActive(true);
                            UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupB[i]);
                            UnitSlotBoxScript[i].Set(i);
                        }
                    }
                }
                UnitGroupButton[0].sprite = BlueButton[0];
                UnitGroupButton[1].sprite = BlueButton[2];
                UnitGroupButton[2].sprite = BlueButton[0];
                break;
            case 3:
                for (int i = 0; i < myChar.groupC.Length; i++)
                {
                    if (myChar.groupC[i] == 0)
                    {
                        UnitSlotBox[i].SetActive(false);
                    }
                    else
                    {
                        myChar.nowUnitCount++;
                        if (_set)
                        {
                            UnitSlotBox[i].SetActive(true);
                            UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupC[i]);
                            UnitSlotBoxScript[i].Set(i);
                        }
                    }
                }
                UnitGroupButton[0].sprite = BlueButton[0];
                UnitGroupButton[1].sprite = BlueButton[0];
                UnitGroupButton[2].sprite = BlueButton[2];
                break;
        }
    }

    /// <summary>
    /// Fills the stage popup. The group icons and group buttons refresh on every call. With
    /// _unitChange true the method stops there, so switching groups does not reload stage data or
    /// change myChar.nowStage.
    /// </summary>
    void SetStagePanel(int _num=0,bool _unitChange=false)
    {
        

        switch (myChar.nowGroup)
        {
            case 1:
                SetUnit(myChar.nowAttackerNum, StageUnitSlotImg);
                StageGroupButton[0].sprite = BlueButton[2];
                StageGroupButton[1].sprite = BlueButton[0];
                StageGroupButton[2].sprite = BlueButton[0];
                break;
            case 2:
                SetUnit(myChar.groupB, StageUnitSlotImg);
                StageGroupButton[0].sprite = BlueButton[0];
                StageGroupButton[1].sprite = BlueButton[2];
                StageGroupButton[2].sprite = BlueButton[0];
                break;
            case 3:
                SetUnit(myChar.groupC, StageUnitSlotImg);
                StageGroupButton[0].sprite = BlueButton[0];
                StageGroupButton[1].sprite = BlueButton[0];
                StageGroupButton[2].sprite = BlueButton[2];
                break;
        }

        if (!_unitChange)
        {
            // _num is narrowed to ushort for the lookup and also stored as myChar.nowStage, so
            // opening a stage records which stage is selected.
            StageData = StageDataMgr.GetTemplate((ushort)_num);
            myChar.nowStage = _num;

            // Stage number and the loaded template's HP, defense, speed, ticket and money values
            // are written as plain numbers.
            StagePanelText.text = _num.ToString();
            StagePanelHpText.text = StageData.Hp.ToString();
            StagePanelDefText.text = StageData.Def.ToString();
            StagePanelSpeedText.text = StageData.Speed.ToString();
            StagePanelTicketText.text = StageData.Ticket.ToString();
            StagePanelMoneyText.text = StageData.Money.ToString();

            // The monster sprite is loaded from Resources by the template's enemy name. If nothing
            // exists at that path, Resources.Load returns null and the image ends up with no
            // sprite.
            StagePanelMonsterImage.sprite = Resources.Load<Sprite>("02_Image/06_monster/" + StageData.EnemyName);
            // Hard stages place two buttons at x -100 and 100, hide the infinite button and both
            // info objects, and use ButtonIcon[1] for the money icon. Normal stages spread three
            // buttons at -170, 0 and 170 and use ButtonIcon[0].
            if (isHardStage)
            {
                StageUnitButton.transform.localPosition = new Vector2(-100, -303);
                StageEnterButton.transform.localPosition = new Vector2(100, -303);
                StageInfiniteButton.SetActive(false);
                StagePanelMoneyImage.sprite = ButtonIcon[1];

                StagePanelInfo1.SetActive(false);
                StagePanelInfo2.SetActive(false);
            }
            else
            {
                StageUnitButton.transform.localPosition = new Vector2(-170, -303);
                StageEnterButton.transform.localPosition = new Vector2(0, -303);
                StageInfiniteButton.SetActive(true);
                StageInfiniteButton.transform.localPosition = new Vector2(170, -303);
                StagePanelMoneyImage.sprite = ButtonIcon[0];

                StagePanelInfo1.SetActive(true);
                StagePanelInfo2.SetActive(true);
                // When isBuyPackage[0] is set, the infinite button's cost icon is hidden and its
                // label is centered at x 0. Otherwise the icon shows and the label moves to x 35
                // to make room.
                if (myChar.isBuyPackage[0])
                {
                    StageInfiniteCostImage.SetActive(false);
                    StageInfiniteText.transform.localPosition = new Vector3(0, 5);
                }
                else
                {
                    StageInfiniteCostImage.SetActive(true);
                    StageInfiniteText.transform.localPosition = new Vector3(35, 5);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors a group array into icon images by position, so _groupSlot must be at least as long
    /// as _group. An id of 0 hides the image. Any other id loads the unit template and lets
    /// myChar.GetUnitIcon fill the image from its Index and Path.
    /// </summary>
    void SetUnit(int[] _group,Image[] _groupSlot)
    {
        for (int i = 0; i < _group.Length; i++)
        {
            if (_group[i] == 0)
            {
                _groupSlot[i].gameObject.SetActive(false);
            }
            else
            {
                _groupSlot[i].gameObject.SetActive(true);
                UnitData = UnitDataMgr.GetTemplate((ushort)_group[i]);                    
                myChar.GetUnitIcon(_groupSlot[i] ,UnitData.Index, UnitData.Path);
            }
        }
    }
    /// <summary>
    /// Does nothing while DungeonMenu is inactive, so the timers only refresh while the menu is
    /// visible and must be called repeatedly to tick.
    /// </summary>
    public void SetDungeonUI()
    {
        if (DungeonMenu.activeSelf)
        {
            for (int i = 0; i < DungeonTimeText.Length; i++)
            {
                // Positive times are shown as minutes, a colon and seconds padded to two digits;
                // for whole seconds, 125 becomes 2:05. A time of zero or less shows the
                // enter-ready text.
                if (myChar.dungeonTime[i] > 0)
                    DungeonTimeText[i].text = (myChar.dungeonTime[i] / 60) + ":" + (myChar.dungeonTime[i] % 60).ToString("00");
                else
                    DungeonTimeText[i].text = "입장가능";
            }
        }
    }
    /// <summary>
    /// Picks the reward pair for a dungeon condition level from BossData, which must already be
    /// loaded. Level 1 swaps in the third reward and scales the second value by 1.5. Level 2
    /// doubles the first value and scales the second by 1.3. Levels 0 and 3 show the base pair.
    /// Level 4, and any value not listed, leaves the reward widgets unchanged.
    /// </summary>
    void SetReward(int _condition)
    {
        switch(_condition)
        {
            case 0:                
                SetRewardInfo(BossData.Reward[0], BossData.Reward[1], BossData.RewardValue[0], BossData.RewardValue[1]);
                break;
            case 1:                
                SetRewardInfo(BossData.Reward[2], BossData.Reward[1], BossData.RewardValue[2], BossData.RewardValue[1]*1.5f);                
                break;
            case 2:                
                // With base values 100 and 10, this shows 200 and 13.
                SetRewardInfo(BossData.Reward[0], BossData.Reward[1], BossData.RewardValue[0] * 2, BossData.RewardValue[1] * 1.3f);
                break;
            case 3:                
                SetRewardInfo(BossData.Reward[0], BossData.Reward[1], BossData.RewardValue[0], BossData.RewardValue[1]);
                break;
            case 4:
                break;          
        }
    }
    /// <summary>
    /// Reward numbers are 1-based indexes into ButtonIcon, so reward 1 uses ButtonIcon[0]. A reward
    /// number of 0 would index -1 and throw.
    /// </summary>
    void SetRewardInfo(int _reward1Num,int _reward2Num,int _reward1Value,float _reward2Value)
    {
        DungeonReward1Image.sprite = ButtonIcon[_reward1Num-1];
        DungeonReward2Image.sprite = ButtonIcon[_reward2Num-1];

        DungeonReward1Text.text = _reward1Value.ToString();
        // The second value is a float, so scaled rewards can show a fraction; for example, 15 *
        // 1.3 displays about 19.5.
        DungeonReward2Text.text = _reward2Value.ToString();
    }

    /// <summary>
    /// Sets the condition text from the kor field of a UIDataMgr template. Level 0 uses a fixed
    /// entry, level 1 chooses by BossData.Condition[0], level 2 by Condition[1], and level 3 by
    /// Condition[1] and then Condition[2]. Values not listed leave the previous text in place.
    /// </summary>
    void SetDungeonCondition(int _condition)
    {
        switch (_condition)
        {
            case 0:
                
                UIData = UIDataMgr.GetTemplate(62);
                DungeonConditionText.text = UIData.kor;

                break;
            case 1:
                switch (BossData.Condition[0])
                {
                    case 1:
                        
                        UIData = UIDataMgr.GetTemplate(63);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 2:
                        
                        UIData = UIDataMgr.GetTemplate(64);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 12:
                        
                        UIData = UIDataMgr.GetTemplate(74);
                        DungeonConditionText.text = UIData.kor;

                        break;
                }
                break;
            case 2:
                switch (BossData.Condition[1])
                {
                    case 3:
                        UIData = UIDataMgr.GetTemplate(65);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 4:
                        UIData = UIDataMgr.GetTemplate(66);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 5:
                        UIData = UIDataMgr.GetTemplate(67);
                        DungeonConditionText.text = UIData.kor;
                        break;
                }
                break;

            case 3:
                switch (BossData.Condition[1])
                {
                    case 3:
                        UIData = UIDataMgr.GetTemplate(65);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 4:
                        UIData = UIDataMgr.GetTemplate(66);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 5:
                        UIData = UIDataMgr.GetTemplate(67);
                        DungeonConditionText.text = UIData.kor;
                        break;
                }
                // Level 3 writes the text for Condition[1] first, then overwrites it if
                // Condition[2] matches, so the later match is the one that stays visible.
                // Condition[2] values 6 and 9, 7 and 10, and 8 and 11 each share the same
                // template.
                switch (BossData.Condition[2])
                {
                    case 6:
                        UIData = UIDataMgr.GetTemplate(68);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 7:
                        UIData = UIDataMgr.GetTemplate(69);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 8:
                        UIData = UIDataMgr.GetTemplate(70);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 9:
                        UIData = UIDataMgr.GetTemplate(68);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 10:
                        UIData = UIDataMgr.GetTemplate(69);
                        DungeonConditionText.text = UIData.kor;
                        break;
                    case 11:
                        UIData = UIDataMgr.GetTemplate(70);
                        DungeonConditionText.text = UIData.kor;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Fills the dungeon popup with the same group-selection handling as SetStagePanel. With
    /// _unitChange false it loads BossData for _num, records _num as myChar.nowStage, and sets
    /// dungeonSkill to true.
    /// </summary>
    void SetDungeonPanel(int _num=0, bool _unitChange = false)
    {
        switch (myChar.nowGroup)
        {
            case 1:
                SetUnit(myChar.nowAttackerNum, DungeonPopupUnitImage);
                DungeonGroupButton[0].sprite = BlueButton[2];
                DungeonGroupButton[1].sprite = BlueButton[0];
                DungeonGroupButton[2].sprite = BlueButton[0];
                break;
            case 2:
                SetUnit(myChar.groupB, DungeonPopupUnitImage);
                DungeonGroupButton[0].sprite = BlueButton[0];
                DungeonGroupButton[1].sprite = BlueButton[2];
                DungeonGroupButton[2].sprite = BlueButton[0];
                break;
            case 3:
                SetUnit(myChar.groupC, DungeonPopupUnitImage);
                DungeonGroupButton[0].sprite = BlueButton[0];
                DungeonGroupButton[1].sprite = BlueButton[0];
                DungeonGroupButton[2].sprite = BlueButton[2];
                break;
        }

        if (!_unitChange)
        {
            // This assignment must come before the SetReward and SetDungeonCondition calls below,
            // because both read BossData.
            BossData = BossDataMgr.GetTemplate((ushort)_num);
            myChar.nowStage = _num;
            dungeonSkill = true;
          

            // Dungeon 1 is handled on its own. It shows the infinite image and reward box, puts
            // the stored best kill count in the condition text, and writes fixed ever-increasing
            // text for HP and defense. Name, reward and condition are not set in this branch.
            if (_num == 1)
            {
                DungeonPopupInfiniteImage.SetActive(true);
                DungeonPopupIconImage.gameObject.SetActive(false);
                DungeonPopupSkillList.SetActive(false);

                BossRewardBox.SetActive(false);
                InfiniteRewardBox.SetActive(true);

                DungeonConditionText.text = "최고 킬 : " + myChar.infiniteKillCount;

                DungeonPopupHpText.text = "계속증가";
                DungeonPopupDefText.text = "계속증가";
                DungeonPopupSpeedText.text = BossData.Speed.ToString();
            }
            else
            {
                DungeonPopupInfiniteImage.SetActive(false);
                DungeonPopupIconImage.gameObject.SetActive(true);
                DungeonPopupSkillList.SetActive(true);

                // The boss icon is loaded from Resources by the boss template's Path, under the
                // same folder as stage monsters.
                DungeonPopupIconImage.sprite = Resources.Load<Sprite>("02_Image/06_monster/" + BossData.Path);

                BossRewardBox.SetActive(true);
                InfiniteRewardBox.SetActive(false);
                // Opening a boss always starts at reward and condition level 0.
                SetReward(0);
                SetDungeonCondition(0);

                DungeonPopupNameText.text = BossData.Name;
                // HP goes through GetThousandCommaText, while defense and speed are printed as
                // plain numbers.
                DungeonPopupHpText.text = GetThousandCommaText(BossData.Hp);
                DungeonPopupDefText.text = BossData.Def.ToString();
                DungeonPopupSpeedText.text = BossData.Speed.ToString();
            }
            // This runs after both branches above, so a SkillCount of 0 hides the skill list and
            // shows the none marker even for a boss.
            if (BossData.SkillCount == 0)
            {
                DungeonPopupSkillList.SetActive(false);
                DungeonPopupSkillNone.SetActive(true);
            }
            else
            {
                DungeonPopupSkillNone.SetActive(false);
                // Slots up to SkillCount are filled and the rest are hidden. Any skills beyond the
                // number of slots are never shown.
                for (int i = 0; i < DungeonPopupSkillSlot.Length; i++)
                {
                    if (i < BossData.SkillCount)
                    {
                        DungeonPopupSkillSlot[i].SetActive(true);
                        // Each slot GameObject is renamed to its skill id, so the slot's name
                        // carries that id.
                        DungeonPopupSkillSlot[i].name = BossData.Skill[i].ToString();
                        // The icon index is the skill id minus 1001, so skill 1001 uses
                        // SkillIcon[0] and skill 1003 uses SkillIcon[2]. An id below 1001 would
                        // produce a negative index and throw.
                        DungeonPopupSkillSlotImage[i].sprite = SkillIcon[BossData.Skill[i] - 1001];
                    }
                    else
                    {
                        DungeonPopupSkillSlot[i].SetActive(false);
                    }
                }
            }
        }

    }

    

}
