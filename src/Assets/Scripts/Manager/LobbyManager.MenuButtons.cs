/*
 * Handles the lobby's menu buttons for quests, dungeons, gacha draws, the mix list, stages, unit
 * and skill info and the unit book. Most handlers read a number or key from the clicked
 * GameObject's name and store it in LobbyManager fields shared with the other partial parts
 * (dungeonStageNum, tempGachaCost, gachaNum, gachaX10, tempStageNum, bookPage, tempLv, UnitData).
 * They then fill a panel and play effect sound 0. Dungeon entry passes a cooldown check, a
 * unit-count check and a boss-condition check before it sets myChar.gameMode and loads
 * LoadingScene. SetSkillPanel reads tempLv and UnitData, which OnUnitInfoButton sets, so the unit
 * panel must be filled first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class LobbyManager : ManagerBase
{
    /// <summary>
    /// Recounts myChar.nowUnitCount as the number of nonzero entries in one group array: 1 uses
    /// nowAttackerNum, 2 uses groupB, 3 uses groupC. A zero entry is an empty slot. Any other _num
    /// leaves the count at 0. Example: nowAttackerNum {5, 0, 12} with _num 1 gives 2.
    /// </summary>
    private void SetUnitCount(int _num)
    {
        // The loops below only add to the count, so without this reset the total from an earlier
        // call would carry over.
        myChar.nowUnitCount = 0;

        switch (_num)
        {
            case 1:
                for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
                {
                    if (myChar.nowAttackerNum[i] != 0)
                    {
                        myChar.nowUnitCount += 1;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < myChar.groupB.Length; i++)
                {
                    if (myChar.groupB[i] != 0)
                    {
                        myChar.nowUnitCount += 1;
                    }
                }
                break;
            case 3:
                for (int i = 0; i < myChar.groupC.Length; i++)
                {
                    if (myChar.groupC[i] != 0)
                    {
                        myChar.nowUnitCount += 1;
                    }
                }
                break;
        }

    }

    #region 퀘스트
    //퀘스트 버튼
    public void OnQuestButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        // The button name must be a plain integer, or int.Parse throws FormatException. Names are
        // 1-based and quest indices are 0-based, so a button named "3" calls UpQuest(true, 2).
        int _num = int.Parse(_pGameObject.name);

        UpQuest(true, _num - 1);
    }

    #endregion

    #region 던전
    //던전 보상 조건 버튼
    public void OnDungeonLvButton(GameObject _pGameObject)
    {
        // The click sound plays even when the next check ignores the click.
        PlayEffectSound(0);

        // Returns before dungeonCondition changes, so the panel and the reward keep their current
        // state.
        if (myChar.nowStage == 1)
            return;

        // Maps the button name to condition index 0 to 3. An unrecognised name keeps the previous
        // index, and the panel and reward below are still refreshed with it.
        switch (_pGameObject.name)
        {
            case "none":
                myChar.dungeonCondition = 0;
                break;
            case "grade":
                myChar.dungeonCondition = 1;
                break;
            case "tribe":
                myChar.dungeonCondition = 2;
                break;
            case "double":
                myChar.dungeonCondition = 3;
                break;
        }

        // Panel and reward are refreshed with the same index, so they always show the same
        // condition.
        SetDungeonCondition(myChar.dungeonCondition);
        SetReward(myChar.dungeonCondition);
    }

    //던전 보스 조건 체크 함수
    private bool CheckCondition(int _type, int _one, int _two = 0)
    {
        switch (_type)
        {
            case 1:
                switch (myChar.nowGroup)
                {
                    case 1:
                        for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
                        {
                            if (myChar.nowAttackerNum[i] != 0)
                            {
                                // UnitData is a class field, so every lookup in this method
                                // replaces whatever unit was last stored there by another panel or
                                // by Gacha.
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.nowAttackerNum[i]);

                                if (UnitData.Grade > _one)
                                    return true;
                            }
                        }
                        break;
                    case 2:
                        for (int i = 0; i < myChar.groupB.Length; i++)
                        {
                            if (myChar.groupB[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupB[i]);

                                if (UnitData.Grade > _one)
                                    return true;
                            }
                        }
                        break;
                    case 3:
                        for (int i = 0; i < myChar.groupC.Length; i++)
                        {
                            if (myChar.groupC[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupC[i]);

                                if (UnitData.Grade > _one)
                                    return true;
                            }
                        }
                        break;
                }
                break;
            case 2:
                switch (myChar.nowGroup)
                {
                    case 1:
                        for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
                        {
                            if (myChar.nowAttackerNum[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.nowAttackerNum[i]);

                                if (UnitData.Species != _one)
                                    return true;
                            }
                        }
                        break;
                    case 2:
                        for (int i = 0; i < myChar.groupB.Length; i++)
                        {
                            if (myChar.groupB[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupB[i]);

                                if (UnitData.Species != _one)
                                    return true;
                            }
                        }
                        break;
                    case 3:
                        for (int i = 0; i < myChar.groupC.Length; i++)
                        {
                            if (myChar.groupC[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupC[i]);

                                if (UnitData.Species != _one)
                                    return true;
                            }
                        }
                        break;
                }
                break;

            case 3:
                switch (myChar.nowGroup)
                {
                    case 1:
                        for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
                        {
                            if (myChar.nowAttackerNum[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.nowAttackerNum[i]);

                                if (UnitData.Species != _two || UnitData.Grade > _one)
                                    return true;
                            }
                        }
                        break;
                    case 2:
                        for (int i = 0; i < myChar.groupB.Length; i++)
                        {
                            if (myChar.groupB[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupB[i]);

                                if (UnitData.Species != _two || UnitData.Grade > _one)
                                    return true;
                            }
                        }
                        break;
                    case 3:
                        for (int i = 0; i < myChar.groupC.Length; i++)
                        {
                            if (myChar.groupC[i] != 0)
                            {
                                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.groupC[i]);

                                if (UnitData.Species != _two || UnitData.Grade > _one)
                                    return true;
                            }
                        }
                        break;
                }
                break;
        }

        return false;
    }

    //유닛 중 조건에 부합하는 유닛이 하나라도 있으면 입장 불가
    private bool CheckDungeonCondition()
    {
        // Index 0 is the "none" condition, so it passes without consulting BossData.
        if (myChar.dungeonCondition == 0)
            return true;

        // BossData.Condition is indexed by dungeonCondition - 1, so condition buttons 1 to 3 read
        // entries 0 to 2. The stored value picks one of twelve rules. Values 1, 2 and 12 cap the
        // grade at 4, 3 and 5. Values 3 to 5 require a single species. Values 6 to 11 pass the
        // grade cap first and the species second.
        switch (BossData.Condition[myChar.dungeonCondition - 1])
        {
            case 1:
                // Example: value 1 calls CheckCondition(1, 4), so any Grade 5 or higher unit in
                // the group blocks entry.
                if (CheckCondition(1, 4))
                {
                    OnAlarm(42);

                    return false;
                }
                break;
            case 2:
                if (CheckCondition(1, 3))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 3:     //중갑족
                if (CheckCondition(2, 1))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 4:     //산악족
                if (CheckCondition(2, 2))
                {
                    OnAlarm(42);
                    return false;

                }
                break;
            case 5:     //특수족
                if (CheckCondition(2, 3))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 6:     //정예 3/1
                // Example: CheckCondition(3, 3, 1) requires every unit to be species 1 and grade 3
                // or lower. One unit failing either test blocks entry.
                if (CheckCondition(3, 3, 1))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 7:     //정예 3/2
                if (CheckCondition(3, 3, 2))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 8:     //정예 3/3
                if (CheckCondition(3, 3, 3))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 9:     //정예 4/1
                if (CheckCondition(3, 4, 1))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 10:    //정예 4/2
                if (CheckCondition(3, 4, 2))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 11:    //정예 4/3
                if (CheckCondition(3, 4, 3))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
            case 12:
                if (CheckCondition(1, 5))
                {
                    OnAlarm(42);
                    return false;
                }
                break;
        }

        // Also reached for condition values outside 1 to 12, which therefore impose no
        // restriction.
        return true;
    }

    //던전 입장
    public void OnDungeonInButton(GameObject _pGameObject)
    {
        // A null sender is ignored. The handler otherwise relies on dungeonStageNum, which
        // OnDungeonButton stores, so that button must be pressed first.
        if (_pGameObject == null)
            return;

        // dungeonTime is 0-based per stage. A positive remaining time for the selected stage
        // blocks entry.
        if(myChar.dungeonTime[dungeonStageNum - 1] > 0)
        {
            OnAlarm(25);

            return;
        }
        
        // Uses whatever nowUnitCount SetUnitCount last computed. The count is not refreshed here,
        // so it reflects the last group that was counted.
        if(myChar.nowUnitCount < 1)
        {
            OnAlarm(43);

            return;
        }

        // Runs last because it may raise its own alarm and rewrites UnitData while it checks the
        // units.
        if(!CheckDungeonCondition())
        {
            OnAlarm(42);

            return;
        }

        // repeat is cleared on every dungeon entry before the game mode is chosen.
        myChar.repeat = false;

        // Stage 1 is the infinite mode, the same split that OnDungeonButton uses for the infinite
        // flag. Every other stage starts a boss game.
        if (dungeonStageNum == 1)
            myChar.gameMode = GameIndex.infinite;
        else
            myChar.gameMode = GameIndex.Boss;
        
        // nextScene is written on myChar before LoadingScene is loaded by name, so the value is
        // already in place when that scene starts.
        myChar.nextScene = "GameScene";
        SceneManager.LoadScene("LoadingScene");
    }

    public void OnDungeonButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        // The button name must be an integer stage number. Opening any dungeon resets the
        // condition to 0, so each panel starts with no restriction selected.
        dungeonStageNum = int.Parse(_pGameObject.name);

        myChar.dungeonCondition = 0;

        if (dungeonStageNum == 1)
            infinite = true;
        else
            infinite = false;

        // The panel is activated before SetDungeonPanel fills it.
        DungeonPanel.SetActive(true);
        SetDungeonPanel(dungeonStageNum);

        PlayEffectSound(0);
    }

    #endregion

    #region 가챠
    
    //가챠 버튼
    public void OnGachaButtonDown(GameObject _pGameObject)
    {
        // Ignores a null sender. Otherwise it only records the price and tier and opens a popup;
        // nothing is drawn here.
        if (_pGameObject == null)
            return;

        // Button names follow "<tier>_<count>_btn". Prices are 3/30 for tier 1, 10/100 for tier 2
        // and 30/300 for tier 3, so a ten-pull always costs exactly ten singles. An unrecognised
        // name keeps the previous price, tier and count and still opens the popup.
        switch (_pGameObject.name)
        {
            case "1_1_btn":
                tempGachaCost = 3;
                gachaNum = 1;
                gachaX10 = false;
                break;
            case "1_10_btn":
                tempGachaCost = 30;
                gachaNum = 1;
                gachaX10 = true;
                break;
            case "2_1_btn":
                tempGachaCost = 10;
                gachaNum = 2;
                gachaX10 = false;
                break;
            case "2_10_btn":
                tempGachaCost = 100;
                gachaNum = 2;
                gachaX10 = true;
                break;
            case "3_1_btn":
                tempGachaCost = 30;
                gachaNum = 3;
                gachaX10 = false;
                break;
            case "3_10_btn":
                tempGachaCost = 300;
                gachaNum = 3;
                gachaX10 = true;
                break;
        }

        // Shows the popup with tempGachaCost as its price. gachaNum and gachaX10 stay in the
        // fields for the draw that follows.
        OnPopup(2, 19, 8, tempGachaCost, 3, null, 0);
        PlayEffectSound(0);
    }

    /// <summary>
    /// Draws units of grade _lv from UnitDataMgr.GetGrade. Random.Range(int, int) excludes its
    /// upper bound, so the index stays within 0 to Count - 1. The list must hold at least one unit.
    /// Each draw adds to the grade's owned count, saves it, advances the matching quest and then
    /// calls LvUp(true, ...) so the unit is unlocked.
    /// </summary>
    private void Gacha(int _lv)
    {
        GachaPanel.SetActive(true);
        GachaPopupBox.SetActive(true);
        GachaBuyBox.SetActive(false);
        LevelUpBox.SetActive(false);
        
        // The icon and oneMoreTreasure are reset on every draw, so nothing carries over from the
        // previous result.
        OneMoreGachaIconImage.sprite = ButtonIcon[5];

        List<UnitTemplate> UnitList = UnitDataMgr.GetGrade(_lv);
        oneMoreTreasure = false;

        if (gachaX10 == false)
        {
            x1.SetActive(true);
            x10.SetActive(false);

            UnitData = UnitList[Random.Range(0, UnitList.Count)];

            myChar.GetUnitIcon(GachaImage, UnitData.Index, UnitData.Path);

            GachaText.text = UnitData.Name;

            // Counts and quests are tracked only for grades 1 to 3, with quest index grade - 1.
            // GradeNum is 1-based within its grade, so it is shifted to a 0-based array index.
            // Other grades skip counting but still reach LvUp.
            switch (UnitData.Grade)
            {
                case 1:
                    myChar.Grade1Count[UnitData.GradeNum - 1] += 1;
                    myChar.SaveGrade1Count(UnitData.GradeNum - 1);
                    
                    UpQuest(false, 0);
                    break;
                case 2:
                    myChar.Grade2Count[UnitData.GradeNum - 1] += 1;
                    myChar.SaveGrade2Count(UnitData.GradeNum - 1);

                    UpQuest(false, 1);
                    break;
                case 3:
                    myChar.Grade3Count[UnitData.GradeNum - 1] += 1;
                    myChar.SaveGrade3Count(UnitData.GradeNum - 1);

                    UpQuest(false, 2);
                    break;
            }

            // With _first true, LvUp only raises level 0 to 1. A duplicate draw therefore leaves
            // the level unchanged and only raises the owned count.
            LvUp(true, UnitData.Grade, UnitData.GradeNum - 1);
        }
        else
        {
            x1.SetActive(false);
            x10.SetActive(true);

            // Ten independent draws, so the same unit can appear more than once. x10GachaImage and
            // x10GachaText need at least ten entries. After the loop, UnitData holds the last unit
            // drawn.
            for (int i = 0; i < 10; i++)
            {
                UnitData = UnitList[Random.Range(0, UnitList.Count)];

                myChar.GetUnitIcon(x10GachaImage[i], UnitData.Index, UnitData.Path);

                x10GachaText[i].text = UnitData.Name;

                switch (UnitData.Grade)
                {
                    case 1:
                        myChar.Grade1Count[UnitData.GradeNum - 1] += 1;
                        myChar.SaveGrade1Count(UnitData.GradeNum - 1);

                        UpQuest(false, 0);
                        break;
                    case 2:
                        myChar.Grade2Count[UnitData.GradeNum - 1] += 1;
                        myChar.SaveGrade2Count(UnitData.GradeNum - 1);

                        UpQuest(false, 1);
                        break;
                    case 3:
                        myChar.Grade3Count[UnitData.GradeNum - 1] += 1;
                        myChar.SaveGrade3Count(UnitData.GradeNum - 1);

                        UpQuest(false, 2);
                        break;
                }

                LvUp(true, UnitData.Grade, UnitData.GradeNum - 1);
            }
        }

        PlayEffectSound(2);
    }

    //레벨업(첫 번째 매개변수가 true일 경우 첫 번째 획득(lv = 1))
    private void LvUp(bool _first, int _grade, int _num)
    {
        if (_first)
        {
            switch (_grade)
            {
                case 1:
                    if (myChar.Grade1Lv[_num] == 0)
                    {
                        myChar.Grade1Lv[_num] = 1;
                    }

                    // The save runs even when the level was already above 0, which rewrites the
                    // unchanged value.
                    myChar.SaveGrade1Lv(_num);
                    break;
                case 2:
                    if (myChar.Grade2Lv[_num] == 0)
                    {
                        myChar.Grade2Lv[_num] = 1;
                    }

                    myChar.SaveGrade2Lv(_num);
                    break;
                case 3:
                    if (myChar.Grade3Lv[_num] == 0)
                    {
                        myChar.Grade3Lv[_num] = 1;
                    }

                    myChar.SaveGrade3Lv(_num);
                    break;
                case 4:
                    if (myChar.Grade4Lv[_num] == 0)
                    {
                        myChar.Grade4Lv[_num] = 1;
                    }

                    myChar.SaveGrade4Lv(_num);
                    break;
                case 5:
                    if (myChar.Grade5Lv[_num] == 0)
                    {
                        myChar.Grade5Lv[_num] = 1;
                    }

                    myChar.SaveGrade5Lv(_num);
                    break;
                case 6:
                    if (myChar.Grade6Lv[_num] == 0)
                    {
                        myChar.Grade6Lv[_num] = 1;
                    }

                    myChar.SaveGrade6Lv(_num);
                    break;
                case 7:
                    if (myChar.Grade7Lv[_num] == 0)
                    {
                        myChar.Grade7Lv[_num] = 1;
                    }

                    myChar.SaveGrade7Lv(_num);
                    break;
            }
        }
        else
        {
            // No upper bound is checked here. Any cap has to be applied by the caller before it
            // calls this method.
            switch (_grade)
            {
                case 1:
                    myChar.Grade1Lv[_num]++;

                    myChar.SaveGrade1Lv(_num);
                    break;
                case 2:
                    myChar.Grade2Lv[_num]++;

                    myChar.SaveGrade2Lv(_num);
                    break;
                case 3:
                    myChar.Grade3Lv[_num]++;

                    myChar.SaveGrade3Lv(_num);
                    break;
                case 4:
                    myChar.Grade4Lv[_num]++;

                    myChar.SaveGrade4Lv(_num);
                    break;
                case 5:
                    myChar.Grade5Lv[_num]++;

                    myChar.SaveGrade5Lv(_num);
                    break;
                case 6:
                    myChar.Grade6Lv[_num]++;

                    myChar.SaveGrade6Lv(_num);
                    break;
                case 7:
                    myChar.Grade7Lv[_num]++;

                    myChar.SaveGrade7Lv(_num);
                    break;
            }
        }
    }
    #endregion Gacha

    #region 뽑기
    //뽑기
    private void SetMixMenu(bool _start, int _num = 0, bool _mix = false)
    {
        if(!_mix)
            UnitMixContent.transform.localPosition = Vector3.zero;

        if (_start)
        {
            for (int i = 0; i < UnitSlot.Length; i++)
            {
                // The slot count follows UnitSlot.Length. Each call with _start true instantiates
                // a fresh set under UnitMixContent and overwrites the stored references and
                // UnitSlot components.
                UnitMixSlot[i] = Instantiate(UnitMixPrefab, UnitMixContent.transform);
                UnitMixSlotScript[i] = UnitMixSlot[i].GetComponent<UnitSlot>();
            }
        }
        else
        {
            List<UnitTemplate> UnitList = UnitDataMgr.GetGrade(_num);

            for (int i = 0; i < UnitSlot.Length; i++)
            {
                // Shows the first units of the grade in list order and hides the remaining slots.
                // Example: 7 units and 10 slots show 7 and hide 3. Units beyond the slot count are
                // not shown.
                if (i < UnitList.Count)
                {
                    UnitMixSlot[i].SetActive(true);
                    UnitMixSlotScript[i].Set(UnitList[i].Index);
                }
                else
                {
                    UnitMixSlot[i].SetActive(false);
                }
            }
        }
    }
    #endregion GACHA

    #region STAGE
    /// <summary>
    /// The button name must be an integer stage number. In normal mode the stage panel opens
    /// directly. In hard mode, stages at or below myChar.hardStage raise an alarm, and the others
    /// are passed with 1000 added. Example: hardStage 4 and button "5" call SetStagePanel(1005),
    /// while button "4" only raises the alarm.
    /// </summary>
    public void OnStageButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        tempStageNum = int.Parse(_pGameObject.name);

        if (!isHardStage)
        {
            StagePanel.SetActive(true);
            SetStagePanel(tempStageNum);

            PlayEffectSound(0);
        }
        else
        {
            if (tempStageNum <= myChar.hardStage)
            {
                OnAlarm(75);
                return;
            }
            StagePanel.SetActive(true);
            SetStagePanel(tempStageNum + 1000);

            PlayEffectSound(0);
        }
    }
    #endregion STAGE

    #region Unit
    //유닛 정보

    //군집 메뉴에서 등급 버튼
    public void OnUnitGradeButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        // The name is the grade to list, passed to SetUnitMenu in fill mode rather than build
        // mode.
        int _num = int.Parse(_pGameObject.name);

        SetUnitMenu(false, _num);

        PlayEffectSound(0);
    }

    //뽑기 메뉴에서 등급 버튼
    public void OnMixGradeButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        int _num = int.Parse(_pGameObject.name);

        // Swaps the gacha box for the unit box before filling the list with that grade.
        GachaBox.SetActive(false);
        UnitBox.SetActive(true);

        SetMixMenu(false, _num);

        PlayEffectSound(0);
    }

    /// <summary>
    /// Fills the unit panel for unit id _num, and _sell controls whether a sell button may appear.
    /// It leaves the unit's template in UnitData and its grade and level in tempGrade and tempLv
    /// for SetSkillPanel and other parts.
    /// </summary>
    public void OnUnitInfoButton(int _num, bool _sell = true)
    {
        UnitPanel.SetActive(true);

        dungeonSkill = false;

        // Both values are counted up by the loops below, so they must start at 0 for each unit
        // shown.
        tempAtkSpeed = 0;
        tempMoveSpeed = 0;

        tempUnitNum = _num;

        //유닛 정보
        UnitData = UnitDataMgr.GetTemplate((ushort)_num);

        //유닛 등급
        tempGrade = UnitData.Grade;

        //유닛 레벨
        tempLv = myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum);

        //종족
        UnitPanelTribeImage.sprite = TribeImage[UnitData.Species - 1];

        // tempAtkSpeed becomes the number of thresholds in lvUpAttackSpeed that tempLv has
        // reached, and the move-speed loop works the same way. Example: thresholds {5, 10, 15}
        // with tempLv 12 give 2.
        for (int i = 0; i < myChar.lvUpAttackSpeed.Count; i++)
        {
            if (tempLv >= myChar.lvUpAttackSpeed[i])
                tempAtkSpeed++;
        }

        for (int i = 0; i < myChar.lvUpMoveSpeed.Count; i++)
        {
            if (tempLv >= myChar.lvUpMoveSpeed[i])
                tempMoveSpeed++;
        }

        // Each species uses its own upgrade array, species treasure slot and build value. The
        // shared treasure slots 2, 3, 8 and 9 apply to all species, and a species outside 1 to 3
        // leaves these texts unchanged.
        switch (UnitData.Species)
        {
            case 1:     //중갑족(인간족)
                if (tempLv == 0)
                {
                    UnitPanelAtkText.text = "공격력 : " + UnitData.Damage;
                }
                else
                {
                    // Level 0 shows base damage. Otherwise it shows (Damage + UpDamage × (level -
                    // 1 + upgrade[0])) multiplied by (1 + treasure[2] × 0.03 + species treasure ×
                    // 0.05 + build × 0.01). Example: Damage 10, UpDamage 2, level 3, upgrade 1
                    // gives 16, and treasureLv[2] = 1 raises it to 16.48.
                    UnitPanelAtkText.text = "공격력 : " + (UnitData.Damage + (UnitData.UpDamage * (tempLv - 1 + myChar.HumanUpgrade[0])))
                        * (1 + myChar.treasureLv[2] * 0.03f + myChar.treasureLv[10] * 0.05f + myChar.GetBuildValue(2) * 0.01f);
                }

                // Delay drops by 0.4 for each point of upgrade[2] plus treasureLv[3]. Example:
                // Delay 2 with 2 points shows 1.2.
                UnitPanelAtkSpeedText.text = "공격속도 : " + (UnitData.Delay - ((myChar.HumanUpgrade[2] + myChar.treasureLv[3]) * 0.4f));
                // Crit chance is 0.4% per combined point of treasureLv[8] and upgrade[1], and crit
                // damage below starts at 150% and rises by 2% for each treasure or build point.
                UnitPanelChanceText.text = "치명타확률 : " + ((myChar.treasureLv[8] + myChar.HumanUpgrade[1]) * 0.4f) + "%";
                UnitPanelCriText.text = "치명타공격력 : " + (150 + myChar.treasureLv[9] * 2 + myChar.GetBuildValue(3) * 2) + "%";
                break;
            case 2:     //산악족
                if (tempLv == 0)
                {
                    UnitPanelAtkText.text = "공격력 : " + UnitData.Damage;
                }
                else
                {
                    UnitPanelAtkText.text = "공격력 : " + (UnitData.Damage + (UnitData.UpDamage * (tempLv - 1 + myChar.OrcUpgrade[0])))
                        * (1 + myChar.treasureLv[2] * 0.03f + myChar.treasureLv[7] * 0.05f + myChar.GetBuildValue(6) * 0.01f);
                }

                UnitPanelAtkSpeedText.text = "공격속도 : " + (UnitData.Delay - ((myChar.OrcUpgrade[2] + myChar.treasureLv[3]) * 0.4f));
                UnitPanelChanceText.text = "치명타확률 : " + ((myChar.treasureLv[8] + myChar.OrcUpgrade[1]) * 0.4f) + "%";
                UnitPanelCriText.text = "치명타공격력 : " + (150 + myChar.treasureLv[9] * 2 + myChar.GetBuildValue(7) * 2) + "%";
                break;
            case 3:      //특수족(요정족)
                if (tempLv == 0)
                {
                    UnitPanelAtkText.text = "공격력 : " + UnitData.Damage;
                }
                else
                {
                    UnitPanelAtkText.text = "공격력 : " + (UnitData.Damage + (UnitData.UpDamage * (tempLv - 1 + myChar.ElfUpgrade[0])))
                        * (1 + myChar.treasureLv[2] * 0.03f + myChar.treasureLv[1] * 0.05f + myChar.GetBuildValue(4) * 0.01f);
                }

                UnitPanelAtkSpeedText.text = "공격속도 : " + (UnitData.Delay - ((myChar.ElfUpgrade[2] + myChar.treasureLv[3]) * 0.4f));
                UnitPanelChanceText.text = "치명타확률 : " + ((myChar.treasureLv[8] + myChar.ElfUpgrade[1]) * 0.4f) + "%";
                UnitPanelCriText.text = "치명타공격력 : " + (150 + myChar.treasureLv[9] * 2 + myChar.GetBuildValue(5) * 2) + "%";
                break;
        }

        UnitPanelNameText.text = UnitData.Name;
        UnitPanelRangeText.text = "사정거리 : " + UnitData.Range;
        UnitPanelMoveSpeedText.text = "이동속도 : " + (UnitData.MoveSpeed + tempMoveSpeed);
        UnitPanelMotionSpeedText.text = "모션속도 : " + tempAtkSpeed;
        UnitPanelStarText.text = UnitData.Grade.ToString();

        // Below level 20 the panel shows progress. Required experience is (7 - Grade) × level and
        // the stored value is displayed minus one. Example: Grade 2, level 3, stored 6 gives
        // "5/15" with fill 0.333, and a level-up cost of 2 × 3 × 200 = 1200.
        if (myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) < 20)
        {
            if (myChar.GetUnitInfo(false, UnitData.Grade, UnitData.GradeNum) == 0)
            {
                UnitPanelExpImage.fillAmount = 0.0f;
                UnitPanelExpText.text = "0/" + ((7 - UnitData.Grade) * tempLv);
            }
            else
            {
                UnitPanelExpImage.fillAmount = (float)(myChar.GetUnitInfo(false, UnitData.Grade, UnitData.GradeNum) - 1) / (float)((7 - UnitData.Grade) * tempLv);
                UnitPanelExpText.text = (myChar.GetUnitInfo(false, UnitData.Grade, UnitData.GradeNum) - 1) + "/" + ((7 - UnitData.Grade) * tempLv);
            }

            UnitPanelLvUpCostText.text = (UnitData.Grade * tempLv * 200).ToString();
        }
        else
        {
            UnitPanelExpText.text = "MAX";
            UnitPanelExpImage.fillAmount = 1.0f;
            UnitPanelLvUpCostText.text = "Max";
        }


        // Skill id 0 means the slot is empty, so a placeholder text replaces the slot. The last
        // argument to Set is the slot number 1 or 2, the same values SetSkillPanel accepts as
        // _slotNum.
        if (UnitData.Skill[0] == 0)
        {
            UnitPanelSkill1Slot.SetActive(false);
            None1Text.SetActive(true);
        }
        else
        {
            None1Text.SetActive(false);
            UnitPanelSkill1Slot.gameObject.SetActive(true);

            SkillPanelSlot[0].Set(UnitData.Skill[0], UnitData.SkillLv[0], UnitData.SkillValue[0], 1);
        }

        if (UnitData.Skill[1] == 0)
        {
            UnitPanelSkill2Slot.gameObject.SetActive(false);
            None2Text.SetActive(true);
        }
        else
        {
            None2Text.SetActive(false);
            UnitPanelSkill2Slot.gameObject.SetActive(true);

            SkillPanelSlot[1].Set(UnitData.Skill[1], UnitData.SkillLv[1], UnitData.SkillValue[1], 2);
        }

        UnitPanelLvText.text = "Lv : " + myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum);
        myChar.GetUnitIcon(UnitPanelIconImage, _num, UnitData.Path);

        // StuffNum 0 means the unit has no mix recipe. Otherwise the first StuffNum ingredient
        // slots show the ingredient icon, looked up by its own id, and the "x" count, and the
        // remaining slots are hidden.
        if (UnitData.StuffNum == 0)
        {
            UnitPanelMixList.SetActive(false);
            UnitPanelOnlyGacha.SetActive(true);
        }
        else
        {
            UnitPanelMixList.SetActive(true);
            UnitPanelOnlyGacha.SetActive(false);

            for (int i = 0; i < UnitPanelStuff.Length; i++)
            {
                if (UnitData.StuffNum > i)
                {
                    UnitPanelStuff[i].SetActive(true);

                    myChar.GetUnitIcon(UnitPanelStuffImage[i], UnitData.Stuff[i], UnitDataMgr.GetTemplate((ushort)UnitData.Stuff[i]).Path);
                    UnitPanelStuffCount[i].text = "x" + UnitData.StuffCount[i];
                }
                else
                {
                    UnitPanelStuff[i].SetActive(false);
                }
            }
        }

        // Grade 7 units never show the button. The displayed price starts at 1, jumps to 5 and
        // then triples with each grade. Only the text is set here.
        if(_sell && tempGrade < 7)
        {
            UnitPanelSellButton.SetActive(true);

            switch (tempGrade)
            {
                case 1:
                    UnitPanelSellCostText.text = "1";
                    break;
                case 2:
                    UnitPanelSellCostText.text = "5";
                    break;
                case 3:
                    UnitPanelSellCostText.text = "15";
                    break;
                case 4:
                    UnitPanelSellCostText.text = "45";
                    break;
                case 5:
                    UnitPanelSellCostText.text = "135";
                    break;
                case 6:
                    UnitPanelSellCostText.text = "405";
                    break;
            }
        }
        else
        {
            UnitPanelSellButton.SetActive(false);
        }
    }

    #endregion Unit

    #region 스킬정보
    /// <summary>
    /// The button name is the skill id and its first child's name is an index into
    /// BossData.SkillValue. Both must parse as integers. Skill ids start at 1001 for the icon
    /// array, so skill 1003 uses SkillIcon[2].
    /// </summary>
    public void OnSkillButton(GameObject _pGameObject)
    {
        SkillPanel.SetActive(true);

        int skillNum = int.Parse(_pGameObject.name);
        int skillValue = int.Parse(_pGameObject.transform.GetChild(0).name);

        SkillData = SkillDataMgr.GetTemplate((ushort)skillNum);

        SkillPanelIconImage.sprite = SkillIcon[skillNum - 1001];
        SkillPanelNameText.text = SkillData.Name;
        SkillPanelInfoText.text = SkillData.Info;
        SkillPanelValueText.gameObject.SetActive(true);
        SkillPanelValueText.text = BossData.SkillValue[skillValue] + "%";
    }

    /// <summary>
    /// Shows a unit's skill for slot 1 or 2. For any other _slotNum the name and icon update, but
    /// the value and info texts keep their previous contents.
    /// </summary>
    public void SetSkillPanel(int _num, int _value, int _slotNum)
    {
        SkillPanel.SetActive(true);

        SkillData = SkillDataMgr.GetTemplate((ushort)_num);

        SkillPanelIconImage.sprite = SkillIcon[_num - 1001];
        SkillPanelNameText.text = SkillData.Name;
        SkillPanelValueText.gameObject.SetActive(true);

        // Scaling for types 1, 2, 3, 5 and 6 follows tempLv from OnUnitInfoButton. Level 0 shows
        // the base value. Levels 1 to 5 add (level - 1) increments, and any level above 5 is
        // capped at 5 increments and marked "(Max)".
        if (_slotNum == 1 || _slotNum == 2)
        {
            switch (SkillData.Type)
            {
                case 1: //공격 속도 감소
                    if (tempLv == 0)
                    {
                        // Types 1, 3 and 6 store values in tenths and multiply by 0.1 for display.
                        // Example: type 3 with _value 15, increase 5 and level 3 shows 1.5 + 0.5 ×
                        // 2 = 2.5.
                        SkillPanelValueText.text = _value * 0.1f + " 감소";

                        SkillPanelInfoText.text = SkillData.Info;
                    }
                    else if (tempLv > 5)
                    {
                        SkillPanelValueText.text = _value * 0.1f + UnitData.SkillIncreaseValue[_slotNum - 1] * 0.1f * 5 + " 감소(Max)";

                        SkillPanelInfoText.text = SkillData.Info;
                    }
                    else
                    {
                        SkillPanelValueText.text = _value * 0.1f + UnitData.SkillIncreaseValue[_slotNum - 1] * 0.1f * (tempLv - 1) + " 감소";

                        SkillPanelInfoText.text = SkillData.Info;
                    }
                    break;
                case 2: //다중 공격
                    if (tempLv == 0)
                    {
                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";

                        SkillPanelValueText.text = _value + "발";
                    }
                    else if (tempLv > 5)
                    {
                        // For type 2 only the trigger chance grows, by IncreaseChance per level,
                        // and the shot count _value stays fixed.
                        SkillPanelInfoText.text = SkillData.Info + "(" + (SkillData.Chance + SkillData.IncreaseChance * 5) + "%)(Max)";

                        SkillPanelValueText.text = _value + "발";
                    }
                    else
                    {
                        SkillPanelInfoText.text = SkillData.Info + "(" + (SkillData.Chance + SkillData.IncreaseChance * (tempLv - 1)) + "%)";

                        SkillPanelValueText.text = _value + "발";
                    }
                    break;
                case 3: //공격 시 기절
                    if (tempLv == 0)
                    {
                        SkillPanelValueText.text = _value * 0.1f + "초";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    else if (tempLv > 5)
                    {
                        SkillPanelValueText.text = _value * 0.1f + UnitData.SkillIncreaseValue[_slotNum - 1] * 0.1f * 5 + "초(Max)";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    else
                    {
                        SkillPanelValueText.text = _value * 0.1f + UnitData.SkillIncreaseValue[_slotNum - 1] * 0.1f * (tempLv - 1) + "초";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    break;
                case 4: //이동속도 감소
                    // Type 4 has no level scaling, so every level shows the same value and chance.
                    SkillPanelValueText.text = _value * 0.1f + " 감소";

                    SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    break;
                case 5: //추가 공격력
                    if (tempLv == 0)
                    {
                        SkillPanelValueText.text = "공격력의 " + _value + "%";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    else if (tempLv > 5)
                    {
                        // Type 5 adds whole percentage points. Example: _value 20, increase 4,
                        // level 8 gives 20 + 4 × 5 = 40%.
                        SkillPanelValueText.text = "공격력의 " + (_value + UnitData.SkillIncreaseValue[_slotNum - 1] * 5) + "%(Max)";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    else
                    {
                        SkillPanelValueText.text = "공격력의 " + (_value + UnitData.SkillIncreaseValue[_slotNum - 1] * (tempLv - 1)) + "%";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    break;
                case 6: //관통
                    if (tempLv == 0)
                    {
                        SkillPanelValueText.text = _value + " 관통";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    else if (tempLv > 5)
                    {
                        // The int and the scaled increment are added as numbers before the text is
                        // appended. Example: _value 2, increase 10, level 3 gives 2 + 10 × 0.1 × 2
                        // = 4.
                        SkillPanelValueText.text = _value + (UnitData.SkillIncreaseValue[_slotNum - 1] * 0.1 * 5) + " 관통(Max)";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    else
                    {
                        SkillPanelValueText.text = _value + (UnitData.SkillIncreaseValue[_slotNum - 1] * 0.1 * (tempLv - 1)) + " 관통";

                        SkillPanelInfoText.text = SkillData.Info + "(" + SkillData.Chance + "%)";
                    }
                    break;
            }
        }
    }
    #endregion 스킬정보

    #region Book
    public void OnBookButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        // The button name is the grade page to show and must parse as an integer. The scroll box
        // then resets to the origin before the slots refill.
        bookPage = int.Parse(_pGameObject.name);

        BookBox.transform.localPosition = Vector3.zero;

        SetBook(false);

        PlayEffectSound(0);
    }

    /// <summary>
    /// Slot count is fixed to myChar.Grade1Count.Length for both building and filling. With _first
    /// true it instantiates the slots. Otherwise it shows the first units of bookPage's grade and
    /// hides any spare slots, and units beyond the slot count are not shown.
    /// </summary>
    private void SetBook(bool _first = false)
    {
        if (_first)
        { 
            for (int i = 0; i < myChar.Grade1Count.Length; i++)
            {
                bookSlot[i] = Instantiate(BookPrefab, BookBox.transform);
                bookSlotScript[i] = bookSlot[i].GetComponent<BookSlot>();
            }
        }
        else
        {
            List<UnitTemplate> UnitList = UnitDataMgr.GetGrade(bookPage);

            for (int i = 0; i < myChar.Grade1Count.Length; i++)
            {
                if (i < UnitList.Count)
                {
                    bookSlot[i].SetActive(true);
                    bookSlotScript[i].Set(UnitList[i].Index);
                }
                else
                {
                    bookSlot[i].SetActive(false);
                }
            }
        }
    }
    #endregion
}
