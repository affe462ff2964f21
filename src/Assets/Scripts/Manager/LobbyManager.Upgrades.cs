/*
 * Part of the lobby manager: it handles spending gold and unit copies on unit level-ups, shows the
 * result of a unit purchase, buys race-wide stat upgrades and toggles a few lobby panels. Each
 * purchase path checks the player's stored values on myChar, deducts the cost, calls the matching
 * myChar Save method for every changed value, and then refreshes the UI through SetResourceUI or
 * the relevant panel setter. Level-ups and purchases share the gacha panel: they pick LevelUpBox
 * or GachaBuyBox inside it and fill the shared Gacha text and image fields from the UnitData
 * template. Once-only event rewards and the buff panel slide animation are also kept here.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class LobbyManager : ManagerBase
{
    /// <summary>
    /// 유닛 업그레이드
    /// </summary>
    /// <param name="_num">유닛 넘버</param>
    private void OnUnitLevelUp(int _num)
    {
        // UnitData is a shared field, so the template loaded here stays current for later calls
        // that read it, such as LvUp and the panel setters.
        UnitData = UnitDataMgr.GetTemplate((ushort)_num);

        // The value read with true is treated as the unit's level; it drives the level cap, the
        // gold cost, the copy cost and every stat shown below.
        var unitLv = myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum);
        // Level 20 is the cap; at 20 or above, alarm 44 shows and nothing is spent.
        if (unitLv >= 20)
        {
            OnAlarm(44);
            return;
        }
        // Gold cost is Grade × level × 200, so a grade 2 unit at level 3 needs 1,200 gold. At
        // level 0 the cost is 0, so this check always passes.
        if (myChar.money < UnitData.Grade * (unitLv) * 200)
        {
            OnAlarm(26);
            return;
        }
        // Copy cost is (7 − Grade) × level. The value read with false, minus one, must reach that
        // cost, so one copy is always kept. Example: grade 2 at level 3 costs 15 copies and needs
        // at least 16. Grade 7 costs 0 copies.
        if (myChar.GetUnitInfo(false, UnitData.Grade, UnitData.GradeNum) - 1 >= (7 - UnitData.Grade) * (unitLv))
        {
            // The gacha panel is reused here with only the level-up box shown; the x1/x10 toggles
            // are reset to x1.
            GachaPanel.SetActive(true);
            GachaPopupBox.SetActive(false);
            GachaBuyBox.SetActive(false);
            LevelUpBox.SetActive(true);
            x1.SetActive(true);
            x10.SetActive(false);

            // Gold is deducted and saved before the copy count changes, and SetResourceUI
            // refreshes the gold text right away.
            myChar.money -= UnitData.Grade * (unitLv) * 200;
            myChar.SaveMoney();
            SetResourceUI();

            // Each grade keeps its own count array indexed by GradeNum − 1. Grades outside 1–7
            // fall to default, so copies are not removed while gold is already spent.
            switch (UnitData.Grade)
            {
                case 1:
                    myChar.Grade1Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade1Count(UnitData.GradeNum - 1);
                    break;
                case 2:
                    myChar.Grade2Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade2Count(UnitData.GradeNum - 1);
                    break;
                case 3:
                    myChar.Grade3Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade3Count(UnitData.GradeNum - 1);
                    break;
                case 4:
                    myChar.Grade4Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade4Count(UnitData.GradeNum - 1);
                    break;
                case 5:
                    myChar.Grade5Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade5Count(UnitData.GradeNum - 1);
                    break;
                case 6:
                    myChar.Grade6Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade6Count(UnitData.GradeNum - 1);
                    break;
                case 7:
                    myChar.Grade7Count[UnitData.GradeNum - 1] -= (7 - UnitData.Grade) * (unitLv);
                    myChar.SaveGrade7Count(UnitData.GradeNum - 1);
                    break;
                default:
                    break;
            }

            // LvUp gets false here and true from MakeUnit, so it is told whether the call comes
            // from a level-up or a purchase.
            LvUp(false, UnitData.Grade, UnitData.GradeNum - 1);
            // Damage is base Damage plus UpDamage × the level read before the level-up. Example:
            // Damage 10, UpDamage 2, level 3 shows 16.
            GachaDamageText.text = (UnitData.Damage + (UnitData.UpDamage * unitLv)).ToString();
            GachaText.text = UnitData.Name;
            GachaUpDamageText.text = UnitData.UpDamage.ToString();
            // Only the new level (unitLv + 1) is tested. Attack speed is checked first, so if a
            // level is in both lists, only the attack speed bonus is shown.
            if (myChar.lvUpAttackSpeed.Contains(unitLv + 1))
            {
                tempUp = 0;
                // tempUp counts how many listed levels are at or below the new level. Example:
                // list [5, 10, 15] and new level 10 gives 2.
                for (int i = 0; i < myChar.lvUpAttackSpeed.Count; i++)
                {
                    if (unitLv + 1 >= myChar.lvUpAttackSpeed[i])
                    {
                        tempUp += 1;
                    }
                }
                GachaSecondImage.gameObject.SetActive(true);
                GachaSecondImage.sprite = ButtonIcon[3];
                // The attack speed line shows only the count, while the move speed branch below
                // adds the count to the base MoveSpeed.
                GachaSecondText.text = tempUp.ToString();
                GachaUpSecondText.text = "+1";
            }
            else if (myChar.lvUpMoveSpeed.Contains(unitLv + 1))
            {
                tempUp = 0;
                for (int i = 0; i < myChar.lvUpMoveSpeed.Count; i++)
                {
                    if (unitLv + 1 >= myChar.lvUpMoveSpeed[i])
                    {
                        tempUp += 1;
                    }
                }
                GachaSecondImage.gameObject.SetActive(true);
                GachaSecondImage.sprite = ButtonIcon[4];
                GachaSecondText.text = (UnitData.MoveSpeed + tempUp).ToString();
                GachaUpSecondText.text = "+1";
            }
            else
            {
                GachaSecondImage.gameObject.SetActive(false);
            }
            // The skill preview box appears only while the level read before the level-up is 5 or
            // lower; above that it is hidden.
            if (unitLv <= 5)
            {
                GachaSecondSkillBox.SetActive(true);
                // Only the first skill is previewed. Skill ids map to icons by subtracting 1001,
                // so skill 1007 uses SkillIcon[6].
                SkillData = SkillDataMgr.GetTemplate((ushort)UnitData.Skill[0]);
                // Skill 1007 is matched by id before any type check and shows its chance, Chance +
                // IncreaseChance × level, as a percent.
                if (UnitData.Skill[0] == 1007)
                {
                    GachaSecondSkillImage.sprite = SkillIcon[UnitData.Skill[0] - 1001];
                    GachaSkillText.text = (SkillData.Chance + SkillData.IncreaseChance * unitLv) + "%";
                }
                else if (SkillData.Type == 1)
                {
                    GachaSecondSkillImage.sprite = SkillIcon[UnitData.Skill[0] - 1001];
                    // Type 1 and type 3 values are stored ×10 and scaled by 0.1. Example:
                    // SkillValue 15, increase 5 at level 2 shows 2.5 with the 감소 suffix.
                    GachaSkillText.text = (UnitData.SkillValue[0] * 0.1f + UnitData.SkillIncreaseValue[0] * 0.1f * unitLv) + "감소";
                }
                else if (SkillData.Type == 3)
                {
                    GachaSecondSkillImage.sprite = SkillIcon[UnitData.Skill[0] - 1001];
                    GachaSkillText.text = (UnitData.SkillValue[0] * 0.1f + UnitData.SkillIncreaseValue[0] * 0.1f * unitLv) + "초";
                }
                else if (SkillData.Type == 6)
                {
                    GachaSecondSkillImage.sprite = SkillIcon[UnitData.Skill[0] - 1001];
                    // For type 6, only the per-level increase is scaled by 0.1; the base
                    // SkillValue is shown as stored.
                    GachaSkillText.text = (UnitData.SkillValue[0] + UnitData.SkillIncreaseValue[0] * 0.1f * unitLv) + " 관통";
                }
                else
                {
                    SkillData = SkillDataMgr.GetTemplate((ushort)UnitData.Skill[0]);
                    GachaSecondSkillImage.sprite = SkillIcon[UnitData.Skill[0] - 1001];
                    // Any other type shows SkillValue + SkillIncreaseValue × level unscaled, as a
                    // percent.
                    GachaSkillText.text = (UnitData.SkillValue[0] + UnitData.SkillIncreaseValue[0] * unitLv) + "%";
                }
            }
            else
            {
                GachaSecondSkillBox.SetActive(false);
            }
            myChar.GetUnitIcon(GachaImage, UnitData.Index, UnitData.Path);
            // The unit list is refreshed only while it is open, so it shows the new level and
            // counts.
            if (UnitMenu.activeSelf)
            {
                SetUnitMenu(false, UnitData.Grade);
                SetUnitSlot(true);
            }
            // tempUnitNum is passed here, not _num, to refresh the unit info view.
            OnUnitInfoButton(tempUnitNum, true);
            PlayEffectSound(6, 0.7f, false);
        }
        else
        {
            // Alarm 22 is shown when there are not enough copies; no gold has been spent at this
            // point.
            OnAlarm(22);
        }
    }

    /// <summary>
    /// 유닛 구입 시도
    /// </summary>
    /// 0 : 젬 부족
    /// 1 : 슬롯 부족
    /// 2 : 정상
    public void MakeUnit(int _type, int _num = 0)
    {
        // _type is the outcome of a purchase attempt. Only type 2 changes player data; types 0 and
        // 1 just show an alarm.
        switch (_type)
        {
            case 0:
                OnAlarm(17);
                break;
            case 1:
                OnAlarm(31);
                break;
            case 2:
                PopupPanel.SetActive(false);
                GachaPanel.SetActive(true);
                GachaPopupBox.SetActive(false);
                LevelUpBox.SetActive(false);
                GachaBuyBox.SetActive(true);
                x1.SetActive(true);
                x10.SetActive(false);

                // The bought unit's template is loaded from _num, so _num must be a valid unit id
                // whenever _type is 2.
                UnitData = UnitDataMgr.GetTemplate((ushort)_num);
                myChar.GetUnitIcon(GachaImage, UnitData.Index, UnitData.Path);
                GachaText.text = UnitData.Name;

                // Each purchase adds one copy to the grade's count array at GradeNum − 1 and saves
                // that entry. Grades 2–6 also call UpQuest with grade + 3 (5 to 9); grades 1 and 7
                // advance no quest.
                switch (UnitData.Grade)
                {
                    case 1:
                        myChar.Grade1Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade1Count(UnitData.GradeNum - 1);
                        break;
                    case 2:
                        myChar.Grade2Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade2Count(UnitData.GradeNum - 1);
                        UpQuest(false, 5);
                        break;
                    case 3:
                        myChar.Grade3Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade3Count(UnitData.GradeNum - 1);
                        UpQuest(false, 6);
                        break;
                    case 4:
                        myChar.Grade4Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade4Count(UnitData.GradeNum - 1);
                        UpQuest(false, 7);
                        break;
                    case 5:
                        myChar.Grade5Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade5Count(UnitData.GradeNum - 1);
                        UpQuest(false, 8);
                        break;
                    case 6:
                        myChar.Grade6Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade6Count(UnitData.GradeNum - 1);
                        UpQuest(false, 9);
                        break;
                    case 7:
                        myChar.Grade7Count[UnitData.GradeNum - 1]++;
                        myChar.SaveGrade7Count(UnitData.GradeNum - 1);
                        break;
                    default:
                        break;
                }

                LvUp(true, UnitData.Grade, UnitData.GradeNum - 1);
                // The mix menu is refreshed for the bought unit's grade so its counts match the
                // new total.
                SetMixMenu(false, UnitData.Grade, true);
                break;
        }
    }

    /// <summary>
    /// With _normal true, the gold, heart and cubic texts are refreshed; with false, only the
    /// coupon count is.
    /// </summary>
    public void SetResourceUI(bool _normal = true)
    {
        if (_normal)
        {
            GoldText.text = GetThousandCommaText(myChar.money);
            // Hearts and cubics above 999,999 show a fixed "999,999+" label, while gold is always
            // shown in full.
            if (myChar.heart <= 999999)
                DiaText.text = GetThousandCommaText(myChar.heart);
            else
                DiaText.text = "999,999+";
            if (myChar.cubic <= 999999)
                CubicText.text = GetThousandCommaText(myChar.cubic);
            else
                CubicText.text = "999,999+";
        }
        else
        {
            CouponNumText.text = myChar.coupon.ToString();
        }
    }

    /// <summary>
    /// 업그레이드 시도
    /// </summary>
    /// <param name="_type">0 : 인간, 1 : 요정, 2 : 오크</param>
    private void Upgrade(int _type, int _num, int _firstcost)
    {
        // _num picks the stat slot. Humans, elves and orcs have separate level arrays but share
        // maxUpgrade, so all races have the same cap for each slot.
        switch (_type)
        {
            case 0:
                if (myChar.HumanUpgrade[_num] < myChar.maxUpgrade[_num])
                {
                    // The price grows linearly with the current level: _firstcost × (level + 1). A
                    // base cost of 100 at level 2 costs 300.
                    if (myChar.money >= _firstcost * (myChar.HumanUpgrade[_num] + 1))
                    {
                        myChar.money -= _firstcost * (myChar.HumanUpgrade[_num] + 1);
                        myChar.HumanUpgrade[_num]++;
                        myChar.SaveHumanUpgrade(_num);
                        // Alarm 37 and sound 3 mark a successful upgrade; alarm 26 means not
                        // enough gold, alarm 44 means the cap is reached.
                        OnAlarm(37);
                        PlayEffectSound(3, 0.7f, false);
                    }
                    else
                    {
                        OnAlarm(26);
                    }
                }
                else
                {
                    OnAlarm(44);
                }
                break;
            case 1:

                if (myChar.ElfUpgrade[_num] < myChar.maxUpgrade[_num])
                {
                    if (myChar.money >= _firstcost * (myChar.ElfUpgrade[_num] + 1))
                    {
                        myChar.money -= _firstcost * (myChar.ElfUpgrade[_num] + 1);
                        myChar.ElfUpgrade[_num]++;
                        myChar.SaveElfUpgrade(_num);
                        OnAlarm(37);
                        PlayEffectSound(3, 0.7f, false);
                    }
                    else
                    {
                        OnAlarm(26);
                    }
                }
                else
                {
                    OnAlarm(44);
                }
                break;
            case 2:
                if (myChar.OrcUpgrade[_num] < myChar.maxUpgrade[_num])
                {
                    if (myChar.money >= _firstcost * (myChar.OrcUpgrade[_num] + 1))
                    {
                        myChar.money -= _firstcost * (myChar.OrcUpgrade[_num] + 1);
                        myChar.OrcUpgrade[_num]++;
                        myChar.SaveOrcUpgrade(_num);
                        OnAlarm(37);
                        PlayEffectSound(3, 0.7f, false);
                    }
                    else
                    {
                        OnAlarm(26);
                    }
                }
                else
                {
                    OnAlarm(44);
                }
                break;
            default:
                break;
        }
        // Money is saved and the panel and resources are refreshed on every path, including failed
        // attempts and an unknown _type.
        myChar.SaveMoney();
        SetUpgradePanel(false, _type, _num);
        SetResourceUI();
    }

    /// <summary>
    /// 종족 업그레이드 판넬의 업그레이드 버튼 클릭
    /// </summary>
    /// <param name="_pGameObject">클릭된 버튼</param>
    public void OnUpgradeButton(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;
        // Buttons are matched by their GameObject name, so renaming one in the scene disconnects
        // it. Each name gives a race and a slot (0 atk, 1 cri, 2 speed) and passes that slot's
        // upgradeCost. Unknown names do nothing.
        switch (_pGameObject.name)
        {
            case "humanatk_btn":
                Upgrade(0, 0, myChar.upgradeCost[0]);
                break;
            case "humancri_btn":
                Upgrade(0, 1, myChar.upgradeCost[1]);
                break;
            case "humanspeed_btn":
                Upgrade(0, 2, myChar.upgradeCost[2]);
                break;
            case "elfatk_btn":
                Upgrade(1, 0, myChar.upgradeCost[0]);
                break;
            case "elfcri_btn":
                Upgrade(1, 1, myChar.upgradeCost[1]);
                break;
            case "elfspeed_btn":
                Upgrade(1, 2, myChar.upgradeCost[2]);
                break;
            case "orcatk_btn":
                Upgrade(2, 0, myChar.upgradeCost[0]);
                break;
            case "orccri_btn":
                Upgrade(2, 1, myChar.upgradeCost[1]);
                break;
            case "orcspeed_btn":
                Upgrade(2, 2, myChar.upgradeCost[2]);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 배경 입력 정지 처리
    /// </summary>
    private void SetFieldTouch()
    {
        // The stop icon is shown exactly while field clicks are disabled.
        if (myChar.canFieldClick)
        {
            CanFieldStopIcon.SetActive(false);
        }
        else
        {
            CanFieldStopIcon.SetActive(true);
        }
    }

    private void SetBuffDisplay(bool _on)
    {
        if (_on)
        {
            // Opening slides the buff panel to x 0 and raises the top buttons to y 375 over 0.3 s.
            // Closing moves them to x −800 and y 580.
            BuffDisplay.transform.DOLocalMoveX(0, 0.3f);
            TopButtonList.transform.DOLocalMoveY(375, 0.3f);
            // A Y scale of −1 flips the arrow so it points the other way while the panel is open.
            BuffDisplayArrowImage.transform.localScale = new Vector3(1, -1, 1);
            // buffDisplayOn is set at once, before the tweens finish, so it records the intended
            // state rather than the animation.
            buffDisplayOn = true;
        }
        else
        {
            BuffDisplay.transform.DOLocalMoveX(-800f, 0.3f);
            TopButtonList.transform.DOLocalMoveY(580, 0.3f);
            BuffDisplayArrowImage.transform.localScale = new Vector3(1, 1, 1);
            buffDisplayOn = false;
        }
    }

    public void OnBuildButtonDown(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        // The build slot number comes from the button's name, so each build button must be named
        // with an integer; otherwise int.Parse throws a FormatException.
        var _myNum = int.Parse(_pGameObject.name);
        selectSlotNum = _myNum;
        SetBuildMenu(false, _myNum);
        PlayEffectSound(0, 0.7f, false);
    }
    
    private void SetEventPanel(bool _on, int _num = 0)
    {
        if (_on)
        {
            // Each event index pays out once: 5,000 gold, 300 hearts and 100 coupons. The
            // eventConnect flag is set and saved, so later calls with the same index neither grant
            // anything nor open the panel.
            if (!myChar.eventConnect[_num])
            {
                EventPanel.SetActive(true);
                myChar.money += 5000;
                myChar.heart += 300;
                myChar.coupon += 100;
                myChar.SaveMoney();
                myChar.SaveHeart();
                myChar.SaveCoupon();
                myChar.eventConnect[_num] = true;
                myChar.SaveEventConnect(_num);
                SetResourceUI();
            }
        }
        else
        {
            EventPanel.SetActive(false);
        }
    }
}
