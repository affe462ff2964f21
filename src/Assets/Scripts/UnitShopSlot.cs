/*
 * Drives one shop entry for a grade 4, 5 or 6 unit. Set loads the unit template and shows grade,
 * name, icon and price. BuyButton opens a confirmation popup through LobbyManager only when the
 * unit is not yet owned. Buy, which is public, checks and spends the currency, marks the unit
 * owned in the matching grade level array at GradeNum - 1, increments the matching count and saves
 * each change. It then refreshes the resource UI and re-runs Set. Grade 4 is paid in money at 500
 * per grade point, and grades 5 and 6 in heart at 30 per point.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitShopSlot : MonoBehaviour
{
    private Text UnitShopStarText;
    private Image UnitShopIcon;
    private Image UnitShopCostIcon;
    private Text UnitShopNameText;
    private Text UnitShopCostText;

    private Button UnitShopInfoBtn;
    private Button UnitShopBuyBtn;

    public int SlotNum;
    public int grade;
    private int cost;
    public bool isBuy;

    private bool costRuby;
    private UnitTemplate UnitData;

    void Awake()
    {
        // Fixed child layout: child 0 holds icon and star text, child 1 is the buy button with
        // cost icon and text, child 2 the info button, child 3 the name.
        UnitShopIcon = this.transform.GetChild(0).GetChild(0).GetComponent<Image>();

        UnitShopStarText = this.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>();

        UnitShopNameText = this.transform.GetChild(3).GetComponent<Text>();

        UnitShopCostIcon = this.transform.GetChild(1).GetChild(0).GetComponent<Image>();

        UnitShopCostText = this.transform.GetChild(1).GetComponentInChildren<Text>();

        UnitShopInfoBtn = this.transform.GetChild(2).GetComponent<Button>();

        UnitShopBuyBtn = this.transform.GetChild(1).GetComponent<Button>();

        UnitShopInfoBtn.onClick.AddListener(() => { InfoButton(); });
        UnitShopBuyBtn.onClick.AddListener(() => { BuyButton(); });
    }

    /// <summary>
    /// Opens the unit info view for this slot's unit number and plays effect sound 0.
    /// </summary>
    void InfoButton()
    {
        LobbyManager.Instance.OnUnitInfoButton(SlotNum, true);

        LobbyManager.Instance.PlayEffectSound(0, 0.7f);
    }

    /// <summary>
    /// Prices: grade 4 costs 4 × 500 = 2000 money, grade 5 costs 150 heart and grade 6 costs 180.
    /// If the balance is short, only the alarm shows (26 for money, 27 for heart). Ownership is
    /// recorded by setting the level entry to 1.
    /// </summary>
    public void Buy()
    {
        switch (grade)
        {
            case 4:
                if (MyObject.myChar.money >= grade * 500)
                {
                    MyObject.myChar.Grade4Lv[(UnitData.GradeNum) - 1] = 1;
                    MyObject.myChar.Grade4Count[(UnitData.GradeNum) - 1]++;
                    MyObject.myChar.money -= grade * 500;
                    MyObject.myChar.SaveGrade4Lv(UnitData.GradeNum - 1);
                    MyObject.myChar.SaveGrade4Count(UnitData.GradeNum - 1);
                    MyObject.myChar.SaveMoney();
                    isBuy = true;
                    LobbyManager.Instance.PlayEffectSound(3, 0.7f);
                    LobbyManager.Instance.OnAlarm(37);
                }
                else
                {
                    LobbyManager.Instance.OnAlarm(26);
                }
                break;
            case 5:
                if (MyObject.myChar.heart >= grade * 30)
                {
                    MyObject.myChar.Grade5Lv[(UnitData.GradeNum) - 1] = 1;
                    MyObject.myChar.Grade5Count[(UnitData.GradeNum) - 1]++;
                    MyObject.myChar.heart -= grade * 30;
                    MyObject.myChar.SaveGrade5Lv(UnitData.GradeNum - 1);
                    MyObject.myChar.SaveGrade5Count(UnitData.GradeNum - 1);
                    MyObject.myChar.SaveHeart();
                    isBuy = true;
                    LobbyManager.Instance.PlayEffectSound(3, 0.7f);
                    LobbyManager.Instance.OnAlarm(37);
                }
                else
                {
                    LobbyManager.Instance.OnAlarm(27);
                }
                break;
            case 6:
                if (MyObject.myChar.heart >= grade * 30)
                {
                    MyObject.myChar.Grade6Lv[(UnitData.GradeNum) - 1] = 1;
                    MyObject.myChar.Grade6Count[(UnitData.GradeNum) - 1]++;
                    MyObject.myChar.heart -= grade * 30;
                    MyObject.myChar.SaveGrade6Lv(UnitData.GradeNum - 1);
                    MyObject.myChar.SaveGrade6Count(UnitData.GradeNum - 1);
                    MyObject.myChar.SaveHeart();
                    isBuy = true;
                    LobbyManager.Instance.PlayEffectSound(3, 0.7f);
                    LobbyManager.Instance.OnAlarm(37);
                }
                else
                {
                    LobbyManager.Instance.OnAlarm(27);
                }
                break;                
        }

        // Runs whether or not the purchase succeeded and for any grade, so the balance display and
        // this slot refresh after every call.
        LobbyManager.Instance.SetResourceUI(true);

        this.Set(SlotNum);
    }

    /// <summary>
    /// A level entry of 0 means not owned; only then does the popup open with the price, a code of
    /// 1 for grade 4 or 2 for grades 5 and 6, this object and the unit index. An owned unit shows
    /// alarm 32 instead.
    /// </summary>
    void BuyButton()
    {
        switch (grade)
        {
            case 4:
                if (MyObject.myChar.Grade4Lv[UnitData.GradeNum-1] == 0)
                {
                    LobbyManager.Instance.OnPopup(1, 19, 3, grade * 500, 1, this.gameObject, UnitData.Index);
                }
                else
                {
                    LobbyManager.Instance.OnAlarm(32);
                }
                break;
            case 5:
                if (MyObject.myChar.Grade5Lv[UnitData.GradeNum - 1] == 0)
                {
                    LobbyManager.Instance.OnPopup(1, 19, 3, grade * 30, 2, this.gameObject, UnitData.Index);
                }
                else
                {
                    LobbyManager.Instance.OnAlarm(32);
                }
                break;
            case 6:
                if (MyObject.myChar.Grade6Lv[UnitData.GradeNum - 1] == 0)
                {
                    LobbyManager.Instance.OnPopup(1, 19, 3, grade * 30, 2, this.gameObject, UnitData.Index);
                }
                else
                {
                    LobbyManager.Instance.OnAlarm(32);
                }
                break;
        }
    }

    /// <summary>
    /// Must run after Awake. The cost icon is ButtonIcon[0] for grade 4 and ButtonIcon[1] for
    /// grades 5 and 6. An owned unit shows a dash as its price and leaves isBuy and costRuby as
    /// they were; other grades leave the cost widgets untouched.
    /// </summary>
    public void Set(int _num)
    {
        SlotNum = _num;

        UnitData = MyObject.myChar.UnitDataMgr.GetTemplate((ushort)_num);
        
        grade = UnitData.Grade;

        UnitShopStarText.text = grade +"";

        UnitShopNameText.text = UnitData.Name;

        MyObject.myChar.GetUnitIcon(UnitShopIcon, UnitData.Index, UnitData.Path);

        switch (grade)
        {
            case 4:
                UnitShopCostIcon.sprite = LobbyManager.Instance.ButtonIcon[0];

                if (MyObject.myChar.Grade4Lv[(UnitData.GradeNum) - 1] == 0)
                {
                    UnitShopCostText.text = (grade * 500) + "";
                    // costRuby records whether the price is paid in heart rather than money.
                    costRuby = false;
                    isBuy = false;
                }
                else
                {
                    UnitShopCostText.text = "-";
                }

                break;

            case 5:
                UnitShopCostIcon.sprite = LobbyManager.Instance.ButtonIcon[1];

                if (MyObject.myChar.Grade5Lv[(UnitData.GradeNum) - 1] == 0)
                {
                    UnitShopCostText.text = (grade * 30) + "";
                    costRuby = true;
                    isBuy = false;
                }
                else
                {
                    UnitShopCostText.text = "-";
                }
                break;

            case 6:
                UnitShopCostIcon.sprite = LobbyManager.Instance.ButtonIcon[1];

                if (MyObject.myChar.Grade6Lv[(UnitData.GradeNum) - 1] == 0)
                {
                    UnitShopCostText.text = (grade * 30) + "";
                    costRuby = true;
                    isBuy = false;
                }
                else
                {
                    UnitShopCostText.text = "-";
                }
                break;
        }
    }
}
