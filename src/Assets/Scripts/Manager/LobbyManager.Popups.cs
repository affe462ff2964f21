/*
 * Drives the lobby's panels and popups: the unit shop list and its refresh, the treasure draw,
 * countdown labels, the shared confirmation popup, ad and coupon rewards, the skill summary,
 * Escape-key navigation, the opening tutorial and cloud save/load messages. Every method reads and
 * changes the persistent player object myChar and calls its matching Save method right after each
 * change, so progress is stored as soon as it happens. Text and item data come from the template
 * managers by index. Results pass through shared scratch fields such as UnitData, UIData and
 * ItemData, so each one is valid only until the next lookup. OnSimplePopup, OnLoading, Escape and
 * SaveLoad coordinate through the flagPopup and preventEscape fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;

public partial class LobbyManager : ManagerBase
{

    /// <summary>
    /// Works in three modes: _time only redraws the countdown label while the unit shop tab is
    /// open; _time false with _refresh false redraws the slots from the saved shop list; _refresh
    /// true draws a new list of units and saves it.
    /// </summary>
    public void SetUnitShopPanel(bool _time, bool _refresh = false)
    {
        if(_time)
        {
            if (ShopUnitMenu.activeSelf)
            {
                if (myChar.unitShopTime > 0)
                {
                    // Seconds are shown as minutes:seconds with the seconds padded to two digits,
                    // so 125 is shown as "2:05"; once the timer reaches zero a fixed label is
                    // shown instead.
                    ShopUnitRefreshTimeText.text = (myChar.unitShopTime / 60).ToString() + ":" + (myChar.unitShopTime % 60).ToString("00");
                }
                else
                {
                    ShopUnitRefreshTimeText.text = "지금";
                }
            }
        }
        else
        {
            if (!_refresh)
            {
                // A saved count of zero means everything has been bought, so the sold-out box
                // replaces the slot box.
                if (myChar.shopUnitCount == 0)
                {
                    ShopUnitSoldOut.SetActive(true);
                    ShopUnitBox.SetActive(false);
                }
                else
                {
                    ShopUnitSoldOut.SetActive(false);
                    ShopUnitBox.SetActive(true);
                    // Slots at or above shopUnitCount are hidden, so only the first shopUnitCount
                    // saved unit numbers are shown.
                    for (int i = 0; i < UnitShopSlot.Length; i++)
                    {
                        if (i < myChar.shopUnitCount)
                        {
                            UnitShopSlot[i].SetActive(true);
                            UnitShopSlotScript[i].Set(myChar.ShopUnitNum[i]);
                        }
                        else
                        {
                            UnitShopSlot[i].SetActive(false);
                        }
                    }
                }
                if (myChar.unitShopTime > 0)
                {
                    ShopUnitRefreshTimeText.text = (myChar.unitShopTime / 60).ToString() + ":" + (myChar.unitShopTime % 60).ToString("00");
                }
                else
                {
                    ShopUnitRefreshTimeText.text = "지금";
                }
            }
            else
            {
                // Collects every grade 4 to 6 unit whose level array entry is still 0, which is
                // the pool the new shop list is drawn from.
                tempUnitList.Clear();

                // i runs 3..5 because the level arrays are chosen by the loop index while the
                // templates are fetched for grade i + 1, so i = 3 reads Grade4Lv for grade 4
                // units.
                for (int i = 3; i < 6; i++)
                {
                    List<UnitTemplate> template = UnitDataMgr.GetGrade(i + 1);

                    for (int j = 0; j < template.Count; j++)
                    {
                        switch (i)
                        {
                            case 3:
                                // GradeNum is 1-based within its grade, so unit GradeNum 1 maps to
                                // Grade4Lv[0].
                                if (myChar.Grade4Lv[template[j].GradeNum - 1] == 0)
                                {
                                    tempUnitList.Add(template[j].Index);
                                }
                                break;
                            case 4:
                                if (myChar.Grade5Lv[template[j].GradeNum - 1] == 0)
                                {
                                    tempUnitList.Add(template[j].Index);
                                }
                                break;
                            case 5:
                                if (myChar.Grade6Lv[template[j].GradeNum - 1] == 0)
                                {
                                    tempUnitList.Add(template[j].Index);
                                }
                                break;
                        }
                    }
                }

                // The count is the smaller of the pool size and the slot count, so a pool of 2
                // with 4 slots gives 2. The draw loop below then never asks for more units than
                // the pool holds.
                myChar.shopUnitCount = (tempUnitList.Count < UnitShopSlot.Length) ? tempUnitList.Count : UnitShopSlot.Length;
                myChar.SaveShopUnitCount();

                if (myChar.shopUnitCount == 0)
                {
                    ShopUnitSoldOut.SetActive(true);
                    ShopUnitBox.SetActive(false);
                }
                else
                {
                    ShopUnitSoldOut.SetActive(false);
                    ShopUnitBox.SetActive(true);
                    for (int i = 0; i < UnitShopSlot.Length; i++)
                    {
                        if (i < myChar.shopUnitCount)
                        {
                            // Random.Range with int arguments excludes the upper bound, so rnd is
                            // always a valid index into tempUnitList.
                            int rnd = UnityEngine.Random.Range(0, tempUnitList.Count);
                            UnitData = UnitDataMgr.GetTemplate((ushort)tempUnitList[rnd]);
                            myChar.ShopUnitNum[i] = UnitData.Index;
                            myChar.SaveShopUnitNum(i);
                            // Removing the chosen index from the pool keeps the same unit from
                            // appearing in two slots of one refresh.
                            tempUnitList.Remove(UnitData.Index);

                            // The new list is always saved, but slots are only drawn when both the
                            // shop and its unit tab are visible; otherwise the next non-refresh
                            // call draws them from the saved numbers.
                            if (ShopUnitMenu.activeSelf && ShopMenu.activeSelf)
                            {
                                UnitShopSlot[i].SetActive(true);
                                UnitShopSlotScript[i].Set(UnitData.Index);
                            }
                        }
                        else
                        {
                            UnitShopSlot[i].SetActive(false);
                        }
                    }
                }

                // Unlike the other branches this writes the timer without the zero check, so a
                // refresh with unitShopTime at 0 shows "0:00".
                ShopUnitRefreshTimeText.text = (myChar.unitShopTime / 60).ToString() + ":" + (myChar.unitShopTime % 60).ToString("00");
            }
        }
    }

    /// <summary>
    /// Treasure draw: picks a random treasure below level 25, charges 200 hearts, shows the result
    /// in the gacha panel and raises that treasure's level by one.
    /// </summary>
    void GetTreasure()
    {
        tempTreasureLv.Clear();

        // Treasure numbers are 1-based (i + 1), and treasureLv is indexed by treasure number minus
        // one; 25 acts as the level cap.
        for (int i = 0; i < TreasureIcon.Length; i++)
        {
            if (myChar.treasureLv[i] < 25)
            {
                tempTreasureLv.Add(i + 1);
            }
        }

        // When every treasure is at the cap, the alarm is shown and nothing is charged, because
        // the heart deduction comes after this check.
        if (tempTreasureLv.Count == 0)
        {
            OnAlarm(45);
            return;
        }

        myChar.heart -= 200;
        myChar.SaveHeart();
        SetResourceUI(true);

        int num = tempTreasureLv[UnityEngine.Random.Range(0, tempTreasureLv.Count)];

        GachaPanel.SetActive(true);
        GachaPopupBox.SetActive(true);
        GachaBuyBox.SetActive(false);
        LevelUpBox.SetActive(false);
        x1.SetActive(true);
        x10.SetActive(false);
        OneMoreGachaIconImage.sprite = ButtonIcon[1];
        // Treasure item templates sit at 1000 plus the treasure number, so treasure 3 reads item
        // template 1003.
        ItemData = ItemDataMgr.GetTemplate((ushort)(1000 + num));
        // Marks the gacha popup's "one more" button as a treasure draw; the icon set just above
        // shows the heart cost.
        oneMoreTreasure = true;
        GachaImage.sprite = TreasureIcon[num - 1];
        GachaText.text = ItemData.Name;
        PlayEffectSound(2, 0.7f);
        // treasureNum lists owned treasures in the order they were first drawn, and 0 marks the
        // first free entry. A treasure already held levels up and refreshes its slot. A new one
        // takes the first free entry and gets a slot object created under UpgradeTreasureBox.
        for (int i = 0; i < TreasureIcon.Length; i++)
        {
            if(myChar.treasureNum[i] == num)
            {
                myChar.treasureLv[num - 1]++;
                myChar.SaveTreasureLv(num - 1);
                TreasureSlotScript[i].Set();
                break;
            }
            else if(myChar.treasureNum[i] == 0)
            {
                myChar.treasureNum[i] = num;
                myChar.treasureLv[num - 1]++;
                TreasureSlot[i] = Instantiate(TreasureSlotPrefab, UpgradeTreasureBox.transform);
                TreasureSlotScript[i] = TreasureSlot[i].GetComponent<TreasureSlot>();
                // The slot object is named after the treasure number, the same naming
                // SetTreasureUI uses when it builds slots.
                TreasureSlot[i].name = num.ToString();
                myChar.SaveTreasureLv(num - 1);
                myChar.SaveTreasureNum(i);
                break;
            }
        }
    }

    /// <summary>
    /// With _first true, creates a slot object for every owned treasure entry; with _first false,
    /// refreshes the existing slot scripts. The true path must run once before any false call,
    /// because the false path uses the stored scripts.
    /// </summary>
    void SetTreasureUI(bool _first = true)
    {
        for (int i = 0; i < TreasureIcon.Length; i++)
        {
            if (myChar.treasureNum[i] != 0)
            {
                if(_first)
                {
                    TreasureSlot[i] = Instantiate(TreasureSlotPrefab, UpgradeTreasureBox.transform);
                    TreasureSlotScript[i] = TreasureSlot[i].GetComponent<TreasureSlot>();
                    TreasureSlot[i].name = myChar.treasureNum[i].ToString();
                }
                else
                {
                    TreasureSlotScript[i].Set();
                }
            }
        }
    }

    /// <summary>
    /// Updates the stage countdown label only while the stage menu is open, in the same
    /// minutes:seconds format as the shop timer.
    /// </summary>
    public void SetStageTime()
    {
        if (StageMenu.activeSelf)
        {
            if (myChar.stageTime > 0)
            {
                StageTimeText.text = (myChar.stageTime / 60).ToString() + ":" + (myChar.stageTime % 60).ToString("00");
            }
            else
            {
                StageTimeText.text = "입장가능";
            }
        }
    }

    /// <summary>
    /// _type picks the ad timer: 0 gold, 1 heart, 3 cubic, all in the gold shop tab, and 2 coupon,
    /// in the mix menu's gacha box. Each label only changes while its screen is visible; other
    /// _type values do nothing.
    /// </summary>
    public void SetADPanel(int _type)
    {
        switch (_type)
        {
            case 0:
                if (ShopMenu.activeSelf && ShopGoldMenu.activeSelf)
                {
                    if (myChar.goldAdTime > 0)
                    {
                        GoldAdTimeText.text = (myChar.goldAdTime / 60).ToString() + ":" + (myChar.goldAdTime % 60).ToString("00");
                    }
                    else
                    {
                        GoldAdTimeText.text = "시청가능";
                    }
                }
                break;
            case 1:
                if (ShopMenu.activeSelf && ShopGoldMenu.activeSelf)
                {
                    if (myChar.heartAdTime > 0)
                    {
                        HeartADTimeText.text = (myChar.heartAdTime / 60).ToString() + ":" + (myChar.heartAdTime % 60).ToString("00");
                    }
                    else
                    {
                        HeartADTimeText.text = "시청가능";
                    }
                }
                break;
            case 2:
                if (MixMenu.activeSelf && GachaBox.activeSelf)
                {
                    if (myChar.couponAdTime > 0)
                    {
                        CouponAdTimeText.text = (myChar.couponAdTime / 60).ToString() + ":" + (myChar.couponAdTime % 60).ToString("00");
                    }
                    else
                    {
                        CouponAdTimeText.text = "시청가능";
                    }
                }
                break;
            case 3:
                if (ShopMenu.activeSelf && ShopGoldMenu.activeSelf)
                {
                    if (myChar.cubicAdTime > 0)
                    {
                        CubicAdTimeText.text = (myChar.cubicAdTime / 60).ToString() + ":" + (myChar.cubicAdTime % 60).ToString("00");
                    }
                    else
                    {
                        CubicAdTimeText.text = "시청가능";
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Refreshes the BGM or effect sound button; SoundIcon[0] is the muted sprite and SoundIcon[1]
    /// the unmuted one.
    /// </summary>
    void SetSoundIcon(bool _bgm)
    {
        if (_bgm)
        {
            if (myChar.bgmMute)
            {
                BgmButtonImage.sprite = SoundIcon[0];
            }
            else
            {
                BgmButtonImage.sprite = SoundIcon[1];
            }
        }
        else
        {
            if (myChar.effectSoundMute)
            {
                EffectSoundButtonImage.sprite = SoundIcon[0];
            }
            else
            {
                EffectSoundButtonImage.sprite = SoundIcon[1];
            }
        }
    }

    /// <summary>
    /// Shows the shared two-button popup with UI text _content. _popupType selects the layout.
    /// _type is kept in yesType for whatever handles the yes button. _cost and _costType fill the
    /// cost line, _num names the unit whose icon is shown, and _Slot is kept for later use.
    /// </summary>
    public void OnPopup(int _popupType, ushort _content, int _type = 0, int _cost = 0, int _costType = 0, GameObject _Slot = null, int _num = 0)
    {
        yesType = _type;

        // Every call first resets visibility, positions and button labels to the default
        // two-button layout. Layouts below hide or move parts, and without this reset those
        // changes would carry over into the next popup.
        PopupPanel.SetActive(true);
        PopupCostImage.gameObject.SetActive(true);
        UIData = UIDataMgr.GetTemplate(_content);
        PopupText.text = UIData.kor;
        PopupText.transform.localPosition = new Vector3(0, 80, 0);
        PopupYesButton.gameObject.SetActive(true);
        PopupNoButton.gameObject.SetActive(true);
        PopupYesButton.gameObject.transform.localPosition = new Vector3(-100, -85, 0);
        PopupNoButton.gameObject.transform.localPosition = new Vector3(100, -85, 0);
        PopupYesText.text = UIDataMgr.GetTemplate(3).kor;
        PopupNoText.text = UIDataMgr.GetTemplate(4).kor;

        // Types 0 and 1 show a unit icon with its cost. Type 2 shows only a cost. Type 4 shows
        // text only. Type 5 shows a cost with a single centred button. Type 6 shows a fixed label
        // in place of the cost. Type 7 shows text with a single button. Any other type keeps the
        // default layout.
        switch (_popupType)
        {            
            case 0:
                UnitData = UnitDataMgr.GetTemplate((ushort)_num);
                PopupIconImage.gameObject.SetActive(true);
                PopupCostImage.transform.localPosition = new Vector3(5, 6, 0);

                // _costType 1 to 4 map to ButtonIcon 0, 1, 5 and 9. Any other value leaves the
                // sprite from the previous popup.
                switch (_costType)
                {
                    case 1:
                        PopupCostImage.sprite = ButtonIcon[0];
                        break;
                    case 2:
                        PopupCostImage.sprite = ButtonIcon[1];
                        break;
                    case 3:
                        PopupCostImage.sprite = ButtonIcon[5];
                        break;
                    case 4:
                        PopupCostImage.sprite = ButtonIcon[9];
                        break;
                }
                PopupCostText.text = _cost.ToString();
                myChar.GetUnitIcon(PopupIconImage, UnitData.Index, UnitData.Path);
                // Type 0 keeps the slot in TempMixSlot and type 1 keeps it in TempBuySlot; the
                // layouts are otherwise the same.
                TempMixSlot = _Slot;
                break;
            case 1:
                UnitData = UnitDataMgr.GetTemplate((ushort)_num);
                PopupIconImage.gameObject.SetActive(true);
                PopupCostImage.transform.localPosition = new Vector3(5, 6, 0);

                switch (_costType)
                {
                    case 1:
                        PopupCostImage.sprite = ButtonIcon[0];
                        break;
                    case 2:
                        PopupCostImage.sprite = ButtonIcon[1];
                        break;
                    case 3:
                        PopupCostImage.sprite = ButtonIcon[5];
                        break;
                    case 4:
                        PopupCostImage.sprite = ButtonIcon[9];
                        break;
                }
                PopupCostText.text = _cost.ToString();
                myChar.GetUnitIcon(PopupIconImage, UnitData.Index, UnitData.Path);
                TempBuySlot = _Slot;
                break;
            case 2:
                PopupIconImage.gameObject.SetActive(false);

                switch (_costType)
                {
                    case 1:
                        PopupCostImage.sprite = ButtonIcon[0];
                        break;
                    case 2:
                        PopupCostImage.sprite = ButtonIcon[1];
                        break;
                    case 3:
                        PopupCostImage.sprite = ButtonIcon[5];
                        break;
                    case 4:
                        PopupCostImage.sprite = ButtonIcon[9];
                        break;
                }
                PopupCostImage.transform.localPosition = new Vector3(-80, 6, 0);
                PopupCostText.text = _cost.ToString();
                break;
            case 4:
                PopupIconImage.gameObject.SetActive(false);
                PopupCostImage.gameObject.SetActive(false);
                PopupText.transform.localPosition = new Vector3(0, 35, 0);
                break;
            case 5:
                PopupIconImage.gameObject.SetActive(false);

                switch (_costType)
                {
                    case 1:
                        PopupCostImage.sprite = ButtonIcon[0];
                        break;
                    case 2:
                        PopupCostImage.sprite = ButtonIcon[1];
                        break;
                    case 3:
                        PopupCostImage.sprite = ButtonIcon[5];
                        break;
                    case 4:
                        PopupCostImage.sprite = ButtonIcon[9];
                        break;
                }
                PopupCostText.text = _cost.ToString();
                PopupCostImage.transform.localPosition = new Vector3(-80, 6, 0);
                // The yes button is hidden and the no button is moved to the centre and relabelled
                // with UI text 2, so the popup works as a notice with one button.
                PopupYesButton.gameObject.SetActive(false);
                PopupNoButton.gameObject.transform.localPosition = new Vector3(0, -85, 0);
                PopupNoText.text = UIDataMgr.GetTemplate(2).kor;
                break;
            case 6:
                PopupIconImage.gameObject.SetActive(false);

                switch (_costType)
                {
                    case 1:
                        PopupCostImage.sprite = ButtonIcon[0];
                        break;
                    case 2:
                        PopupCostImage.sprite = ButtonIcon[1];
                        break;
                    case 3:
                        PopupCostImage.sprite = ButtonIcon[5];
                        break;
                }
                PopupCostImage.transform.localPosition = new Vector3(-80, 6, 0);
                // This layout has no case for _costType 4, and the cost number is replaced by a
                // fixed label, so _cost is ignored.
                PopupCostText.text = "무료";
                break;
            case 7:
                PopupIconImage.gameObject.SetActive(false);
                PopupCostImage.gameObject.SetActive(false);
                PopupText.transform.localPosition = new Vector3(0, 35, 0);
                PopupYesButton.gameObject.SetActive(false);
                PopupNoButton.gameObject.transform.localPosition = new Vector3(0, -85, 0);
                PopupNoText.text = UIDataMgr.GetTemplate(2).kor;
                break;
        }
    }

    /// <summary>
    /// Spawns one pooled reward sprite at a random local offset, from -150 to 150 on each axis in
    /// steps of 5 (Range excludes 31), and tweens it to HeartPos over 0.5 s with an InExpo ease.
    /// </summary>
    public void RewardSpawner(int _type)
    {
        int x = UnityEngine.Random.Range(-30, 31);
        int y = UnityEngine.Random.Range(-30, 31);

        int amount = RewardPool.Instance.spawnAmount;
        Transform t = RewardPool.Instance.rewardPool.Spawn(RewardPool.Instance.RewardPrefab);
        t.DOMove(HeartPos.transform.position, 0.5f).SetEase(Ease.InExpo);
        t.transform.localPosition = new Vector2(x * 5, y * 5);
        amount--;

        // The despawn delay of 0.52 s is just longer than the 0.5 s tween, so the sprite reaches
        // the target before it returns to the pool.
        RewardPool.Instance.rewardPool.Despawn(t.transform, 0.52f);
    }

    /// <summary>
    /// Grants the reward for the ad given by myChar.adRewardNum. Each case follows the same order:
    /// set the cooldown in seconds, add the resource, save both, refresh the timer label and
    /// resource bar, then show a type 5 notice.
    /// </summary>
    public void GetAdReward(bool _on = true)
    {
        switch (myChar.adRewardNum)
        {
            case 0:
                // The coupon ad has a 450 s cooldown (7:30 on the label); the other ads use 900 s
                // (15:00).
                myChar.couponAdTime = 450;
                myChar.coupon += 10;
                myChar.SaveCoupon();
                myChar.SaveCouponAdTime();
                SetADPanel(2);
                SetResourceUI(false);
                // The last two OnPopup arguments are the amount shown and the cost type whose icon
                // is used, so 10 with type 3 shows ten coupons with ButtonIcon[5].
                OnPopup(5, 39, 0, 10, 3);
                break;
            case 1:
                myChar.goldAdTime = 900;
                myChar.money += 1000;
                myChar.SaveMoney();
                myChar.SaveGoldAdTime();
                SetADPanel(0);
                SetResourceUI(true);
                OnPopup(5, 39, 0, 1000, 1);
                break;
            case 2:
                myChar.heartAdTime = 900;
                myChar.heart += 20;
                myChar.SaveHeart();
                myChar.SaveHeartAdTime();
                SetADPanel(1);
                SetResourceUI(true);
                OnPopup(5, 39, 0, 20, 2);
                break;
            case 3:
                myChar.cubicAdTime = 900;
                myChar.cubic += 3;
                myChar.SaveCubic();
                myChar.SaveCubicAdtime();
                SetADPanel(3);
                SetResourceUI(true);
                OnPopup(5, 39, 0, 3, 4);
                break;
        }
    }

    /// <summary>
    /// Rebuilds the skill summary from scratch: clears the three slow and three armour-reduction
    /// values, folds in the first skill of each unit placed in nowAttackerNum, then writes all
    /// seven labels.
    /// </summary>
    public void SetSkillDisplay()
    {
        decreaseArmorValue[0] = 0;
        decreaseArmorValue[1] = 0;
        decreaseArmorValue[2] = 0;
        slowValue[0] = 0;
        slowValue[1] = 0;
        slowValue[2] = 0;

        for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
        {
            // Entries of 0 in nowAttackerNum are empty positions and are skipped.
            if(myChar.nowAttackerNum[i] != 0)
            {
                UnitData = UnitDataMgr.GetTemplate((ushort)myChar.nowAttackerNum[i]);

                // Only the first skill (index 0) of each unit counts, and the unit's level comes
                // from GetUnitInfo, which SetSkillValue compares with the skill's unlock level.
                SetSkillValue(UnitData.Skill[0], UnitData.SkillValue[0], UnitData.SkillIncreaseValue[0], UnitData.SkillLv[0], myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum));
            }
        }

        SkillDisplayValue[0].text = slowValue[0].ToString();
        SkillDisplayValue[1].text = slowValue[1].ToString();
        SkillDisplayValue[2].text = slowValue[2].ToString();
        SkillDisplayValue[3].text = decreaseArmorValue[0].ToString();
        SkillDisplayValue[4].text = decreaseArmorValue[1].ToString();
        SkillDisplayValue[5].text = decreaseArmorValue[2].ToString();
        // The seventh label is treasure 12's level times 0.2, so level 10 shows 2.
        SkillDisplayValue[6].text = (myChar.treasureLv[11] * 0.2).ToString();
    }

    /// <summary>
    /// Works out one skill's effect and raises the matching slot if the result is larger. Units of
    /// the same skill do not add up; the strongest one sets the value.
    /// </summary>
    void SetSkillValue(int _skill, int _value, int _increaseValue, int _skillLv, int _unitLv)
    {
        SkillData = SkillDataMgr.GetTemplate((ushort)_skill);
        // The unit level used in the formula is capped at 6, while the unlock check below uses the
        // uncapped level.
        int curlv = (_unitLv > 6) ? 6 : _unitLv;

        switch(_skill)
        {
            // Skills 1001 to 1003 feed slowValue[0..2] and 1004 to 1006 feed
            // decreaseArmorValue[0..2]; any other skill id leaves the summary unchanged.
            case 1001:
                // The effect is value/10 + increase/10 × (level − 1). For example, value 50,
                // increase 10, unit level 8 (capped at 6) gives 5 + 1 × 5 = 10. A unit whose level
                // is below _skillLv adds nothing.
                if (_unitLv >= _skillLv)
                {
                    if(slowValue[0] < _value * 0.1f + _increaseValue * 0.1f * (curlv - 1))
                    {
                        slowValue[0] = _value * 0.1f + _increaseValue * 0.1f * (curlv - 1);
                    }
                }
                break;
            case 1002:
                if (_unitLv >= _skillLv)
                {
                    if (slowValue[1] < _value * 0.1f + _increaseValue * 0.1f * (curlv - 1))
                    {
                        slowValue[1] = _value * 0.1f + _increaseValue * 0.1f * (curlv - 1);
                    }
                }
                break;
            case 1003:
                if (_unitLv >= _skillLv)
                {
                    if (slowValue[2] < _value * 0.1f + _increaseValue * 0.1f * (curlv - 1))
                    {
                        slowValue[2] = _value * 0.1f + _increaseValue * 0.1f * (curlv - 1);
                    }
                }
                break;
            case 1004:
                if (_unitLv >= _skillLv)
                {
                    if (decreaseArmorValue[0] < _value * 0.1f + _increaseValue * 0.1f * (curlv - 1))
                    {
                        decreaseArmorValue[0] = _value * 0.1f + _increaseValue * 0.1f * (curlv - 1);
                    }
                }
                break;
            case 1005:
                if (_unitLv >= _skillLv)
                {
                    if (decreaseArmorValue[1] < _value * 0.1f + _increaseValue * 0.1f * (curlv - 1))
                    {
                        decreaseArmorValue[1] = _value * 0.1f + _increaseValue * 0.1f * (curlv - 1);
                    }
                }
                break;
            case 1006:
                if (_unitLv >= _skillLv)
                {
                    if (decreaseArmorValue[2] < _value * 0.1f + _increaseValue * 0.1f * (curlv - 1))
                    {
                        decreaseArmorValue[2] = _value * 0.1f + _increaseValue * 0.1f * (curlv - 1);
                    }
                }
                break;
        }
    }
    
    void Loading()
    {

    }

    /// <summary>
    /// Handles the Escape key by closing one thing per press, in priority order: overlay panels
    /// first, then the main menus, then the buff display. When nothing is open it asks to quit with
    /// popup type 4.
    /// </summary>
    void Escape()
    {
        // preventEscape is set by OnLoading while the loading panel is shown, so Escape cannot
        // close screens during a cloud operation.
        if (preventEscape)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GachaPanel.activeSelf)
            {
                GachaPanel.SetActive(false);
            }
            else if(SkillPanel.activeSelf)
            {
                SkillPanel.SetActive(false);
            }
            else if (PopupPanel.activeSelf)
            {
                PopupPanel.SetActive(false);
            }
            else if (UnitPanel.activeSelf)
            {
                UnitPanel.SetActive(false);
            }
            else if (DungeonPanel.activeSelf)
            {
                DungeonPanel.SetActive(false);
            }
            else if (StagePanel.activeSelf)
            {
                StagePanel.SetActive(false);
            }
            else if (BookPanel.activeSelf)
            {
                BookPanel.SetActive(false);
            }
            else if (CouponPanel.activeSelf)
            {
                CouponPanel.SetActive(false);
            }
            else if (BuildMenu.activeSelf)
            {
                // Closing a main menu also hides MiddleMenu and resets the bottom bar, which
                // returns the lobby to its base screen.
                BuildMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (StageMenu.activeSelf)
            {
                StageMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (MixMenu.activeSelf)
            {
                MixMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (UpgradeMenu.activeSelf)
            {
                UpgradeMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (UnitMenu.activeSelf)
            {
                UnitMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (DungeonMenu.activeSelf)
            {
                DungeonMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (QuestMenu.activeSelf)
            {
                QuestMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (ShopMenu.activeSelf)
            {
                ShopMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (SettingMenu.activeSelf)
            {
                SettingMenu.SetActive(false);
                MiddleMenu.SetActive(false);
                SetBottomMenu(false, 0);
            }
            else if (buffDisplayOn)
            {
                SetBuffDisplay(false);
            }
            else
            {
                // Type 4 is the text-only confirmation layout; yesType 4 tells the yes handler
                // which action to take.
                OnPopup(4, 20, 4);
            }
        }
    }

    /// <summary>
    /// Shows or hides the one-line message panel and keeps flagPopup in step with it; SaveLoad
    /// relies on flagPopup to know whether a message is waiting to be dismissed.
    /// </summary>
    void OnSimplePopup(bool _on, ushort _text = 0)
    {
        if(_on)
        {
            UIData = UIDataMgr.GetTemplate(_text);
            SimplePanel.SetActive(true);
            SimpleText.text = UIData.kor;
            flagPopup = true;
        }
        else
        {
            SimplePanel.SetActive(false);
            flagPopup = false;
        }
    }

    /// <summary>
    /// While loading, Escape is blocked and the Android spinner is shown, with the iOS one hidden.
    /// </summary>
    void OnLoading(bool _flag)
    {
        if(_flag)
        {
            LoadingPanel.SetActive(true);
            preventEscape = true;
            AndroidLoadingImage.SetActive(true);
            IOSLoadingImage.SetActive(false);
        }
        else
        {
            LoadingPanel.SetActive(false);
            preventEscape = false;
        }
    }

    /// <summary>
    /// Sets up tutorial step tutoNum. Each step closes the menu opened by the previous step and
    /// opens and fills the next one, so steps must be shown in order. Turning it off ends the
    /// tutorial, saves it as done and opens the event panel.
    /// </summary>
    public void SetStartTutorial(bool _on)
    {
        if(_on)
        {
            StartTutorialPanel.SetActive(true);

            switch (tutoNum)
            {
                case 1:
                    MiddleMenu.SetActive(true);
                    StageMenu.SetActive(true);
                    SetStageUI(true, false, 0);
                    break;
                case 2:
                    StageMenu.SetActive(false);
                    UnitMenu.SetActive(true);
                    SetUnitSlot(true);
                    SetUnitMenu(false, 1);
                    break;
                case 3:
                    UnitMenu.SetActive(false);
                    break;
                case 4:
                    UpgradeMenu.SetActive(true);
                    SetUpgradePanel(true, 0, 0);
                    UpgradeTribeMenu.SetActive(true);
                    UpgradeTreasureMenu.SetActive(false);
                    break;
                case 5:
                    UpgradeMenu.SetActive(false);
                    DungeonMenu.SetActive(true);
                    SetDungeonUI();
                    break;
                case 6:
                    DungeonMenu.SetActive(false);
                    BuildMenu.SetActive(true);
                    SetBuildMenu(false, 0, false, false, false);
                    break;
                case 7:
                    BuildMenu.SetActive(false);
                    ShopMenu.SetActive(true);
                    ShopUnitMenu.SetActive(true);
                    ShopGoldMenu.SetActive(false);
                    ShopDiaMenu.SetActive(false);
                    SetUnitShopPanel(false, false);
                    break;
            }
            
            // StartTutorial is indexed by tutoNum directly, so only the page for the current step
            // is visible.
            for(int i = 0; i < StartTutorial.Length; i++)
            {
                if(tutoNum == i)
                {
                    StartTutorial[i].SetActive(true);
                }
                else
                {
                    StartTutorial[i].SetActive(false);
                }
            }
        }
        else
        {
            StartTutorialPanel.SetActive(false);
            ShopMenu.SetActive(false);
            myChar.lobbyTutorial = true;
            myChar.SaveLobbyTutorial();
            SetEventPanel(true);
        }
    }

    /// <summary>
    /// Checks the typed code, lowercased, against every coupon template. Template i + 1 pairs with
    /// useConpon[i]. An unused match grants its reward and is marked used, and a used match shows
    /// alarm 80.
    /// </summary>
    public void CouponCheck()
    {
        int total = CouponDataMgr.GetCount();
        int fail = 0;

        // Empty input is rejected before the loop, so it never counts as a failed code.
        if (string.IsNullOrEmpty(CouponInput.text))
        {
            OnAlarm(82);
            return;
        }

        for (int i = 0; i < total; i++)
        {
            CouponData = CouponDataMgr.GetTemplate((ushort)(i + 1));

            if (CouponInput.text.ToLower() == CouponData.Coupon)
            {
                // The coupon is marked used whatever its RewardType, but a resource and popup are
                // only given for types 1 to 4.
                if (!myChar.useConpon[i])
                {
                    if (CouponData.RewardType == 1)
                    {
                        OnPopup(5, 39, 0, CouponData.RewardCount, CouponData.RewardType);
                        myChar.money += CouponData.RewardCount;
                        myChar.SaveMoney();
                    }
                    else if (CouponData.RewardType == 2)
                    {
                        OnPopup(5, 39, 0, CouponData.RewardCount, CouponData.RewardType);
                        myChar.heart += CouponData.RewardCount;
                        myChar.SaveHeart();
                    }
                    else if (CouponData.RewardType == 3)
                    {
                        OnPopup(5, 39, 0, CouponData.RewardCount, CouponData.RewardType);
                        myChar.coupon += CouponData.RewardCount;
                        myChar.SaveCoupon();
                    }
                    else if (CouponData.RewardType == 4)
                    {
                        OnPopup(5, 39, 0, CouponData.RewardCount, CouponData.RewardType);
                        myChar.cubic += CouponData.RewardCount;
                        myChar.SaveCubic();
                    }
                    myChar.useConpon[i] = true;
                    myChar.SaveUseCoupon(i);
                    SetResourceUI(true);
                    CouponInput.text = string.Empty;
                    break;
                }
                else if (myChar.useConpon[i])
                {
                    OnAlarm(80);
                    CouponInput.text = string.Empty;
                    break;
                }
            }
            // fail counts the templates that did not match. Any match breaks out before this line,
            // so fail equals total only when no template matched. With zero templates and
            // non-empty input, 0 == 0 and alarm 81 is shown.
            fail++;
        }

        if (fail == total)
        {
            OnAlarm(81);
            CouponInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Turns the GoogleManager cloud flags into on-screen messages while myChar.flagCloud is set.
    /// When a message is already showing, a tap dismisses it and clears the flags. Otherwise the
    /// first matching result (failure, save done, load done) shows its message.
    /// </summary>
    private void SaveLoad()
    {
        if(myChar.flagCloud)
        {
            Debug.Log("flagPopup : " + flagPopup);

            // Once a message is up, flagPopup is true and the result branches below are skipped,
            // so the same message is not opened again on later calls.
            if(flagPopup)
            {
                if (Input.GetMouseButtonDown(0) && SimplePanel != null)
                {
                    myChar.flagCloud = false;
                    OnSimplePopup(false);

                    // After a successful load, the tap sends the game through LoadingScene back to
                    // the lobby so the loaded data is used. nextScene must be set before
                    // LoadScene, because the loading scene reads it.
                    if (Singleton<GoogleManager>.Instance.CloudLoad && !Singleton<GoogleManager>.Instance.CloudFail)
                    {
                        Singleton<GoogleManager>.Instance.CloudSave = false;
                        Singleton<GoogleManager>.Instance.CloudLoad = false;
                        Singleton<GoogleManager>.Instance.CloudFail = false;
                        myChar.nextScene = "LobbyScene";
                        SceneManager.LoadScene("LoadingScene");
                    }

                    // The flags are cleared again after LoadScene; Unity finishes the scene change
                    // after the current frame, so these lines still run.
                    Singleton<GoogleManager>.Instance.CloudSave = false;
                    Singleton<GoogleManager>.Instance.CloudLoad = false;
                    Singleton<GoogleManager>.Instance.CloudFail = false;
                }
            }
            else if (Singleton<GoogleManager>.Instance.CloudFail)
            {
                OnLoading(false);

                // cloudsave tells whether a save was being attempted; if not, CloudLoad separates
                // a failed load (53) from any other failure (54).
                if (cloudsave)
                {
                    OnSimplePopup(true, 51);
                }
                else if (Singleton<GoogleManager>.Instance.CloudLoad)
                {
                    OnSimplePopup(true, 53);
                }
                else
                {
                    OnSimplePopup(true, 54);
                }
            }
            else if (Singleton<GoogleManager>.Instance.CloudSave)
            {
                Debug.Log("Save Complete!!!!!!!!!!");
                OnLoading(false);
                OnSimplePopup(true, 52);
                // Only CloudSave is cleared here. A successful load keeps CloudLoad set so that
                // dismissing its message triggers the scene reload above.
                Singleton<GoogleManager>.Instance.CloudSave = false;
            }
            else if (Singleton<GoogleManager>.Instance.CloudLoad)
            {
                OnLoading(false);
                OnSimplePopup(true, 55);
            }
        }
    }
}
