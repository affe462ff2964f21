using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 소환(조합) 메뉴의 유닛 슬롯: 유닛과 재료를 보여주고, 누르면 소환 팝업
/// </summary>
public class UnitSlot : MonoBehaviour
{
    Button MakeButton;
    Image UnitIconImage;
    Text UnitNameText;
    Transform StuffBox;

    UnitTemplate UnitData;
    public int SlotNum;

    void Awake()
    {
        MakeButton    = GetComponent<Button>();
        UnitIconImage = transform.GetChild(0).GetComponent<Image>();   // 유닛 아이콘
        UnitNameText  = transform.GetChild(1).GetComponent<Text>();    // 유닛 이름
        StuffBox      = transform.GetChild(2);                         // 재료 목록(재료마다 아이콘, 보유/필요 개수)

        MakeButton.onClick.AddListener(() => { OnMake(); });
    }

    public void Set(int _num)
    {
        SlotNum = _num;

        UnitData = LobbyManager.Instance.UnitDataMgr.GetTemplate((ushort)SlotNum);

        MyObject.myChar.GetUnitIcon(UnitIconImage, UnitData.Index, UnitData.Path);
        UnitNameText.text = UnitData.Name;

        for (int i = 0; i < StuffBox.childCount; i++)
        {
            StuffBox.GetChild(i).gameObject.SetActive(i < UnitData.StuffNum);
        }

        for (int i = 0; i < UnitData.StuffNum; i++)
        {
            Transform stuff = StuffBox.GetChild(i);
            UnitTemplate StuffData = LobbyManager.Instance.UnitDataMgr.GetTemplate((ushort)UnitData.Stuff[i]);

            MyObject.myChar.GetUnitIcon(stuff.GetChild(0).GetComponent<Image>(), StuffData.Index, StuffData.Path);
            stuff.GetChild(1).GetComponent<Text>().text = MyObject.myChar.GetUnitInfo(false, StuffData.Grade, StuffData.GradeNum) + "/" + UnitData.StuffCount[i];
        }
    }

    // 재료가 모두 있는지
    bool HaveStuff()
    {
        if (UnitData.StuffNum == 0)
            return false;

        for (int i = 0; i < UnitData.StuffNum; i++)
        {
            UnitTemplate StuffData = LobbyManager.Instance.UnitDataMgr.GetTemplate((ushort)UnitData.Stuff[i]);

            if (MyObject.myChar.GetUnitInfo(false, StuffData.Grade, StuffData.GradeNum) < UnitData.StuffCount[i])
                return false;
        }
        return true;
    }

    // 재료 대신 큐빅(젬)으로 소환할 때의 비용
    int GetCost()
    {
        return UnitData.Grade * 5;
    }

    void OnMake()
    {
        if (HaveStuff())
            LobbyManager.Instance.OnPopup(0, 19, 2, 0, 4, this.gameObject, UnitData.Index);            // 재료로 소환
        else
            LobbyManager.Instance.OnPopup(0, 19, 12, GetCost(), 4, this.gameObject, UnitData.Index);    // 큐빅으로 소환

        LobbyManager.Instance.PlayEffectSound(0, 0.7f);
    }

    /// <summary>
    /// 소환 시도 (팝업의 확인 버튼)
    /// </summary>
    /// <param name="_cubic">false : 재료로, true : 재료 대신 큐빅으로</param>
    public void Make(bool _cubic)
    {
        // 뽑기로만 얻는 유닛
        if (UnitData.StuffNum == 0)
        {
            LobbyManager.Instance.MakeUnit(1);
            return;
        }

        if (_cubic)
        {
            if (MyObject.myChar.cubic < GetCost())
            {
                LobbyManager.Instance.MakeUnit(0);
                return;
            }

            MyObject.myChar.cubic -= GetCost();
            MyObject.myChar.SaveCubic();
        }
        else
        {
            if (!HaveStuff())
            {
                LobbyManager.Instance.MakeUnit(1);
                return;
            }

            for (int i = 0; i < UnitData.StuffNum; i++)
            {
                UseStuff(LobbyManager.Instance.UnitDataMgr.GetTemplate((ushort)UnitData.Stuff[i]), UnitData.StuffCount[i]);
            }
        }

        LobbyManager.Instance.SetResourceUI(true);
        LobbyManager.Instance.MakeUnit(2, UnitData.Index);
    }

    // 재료 유닛 카드 차감
    void UseStuff(UnitTemplate _stuff, int _count)
    {
        int num = _stuff.GradeNum - 1;

        switch (_stuff.Grade)
        {
            case 1:
                MyObject.myChar.Grade1Count[num] -= _count;
                MyObject.myChar.SaveGrade1Count(num);
                break;
            case 2:
                MyObject.myChar.Grade2Count[num] -= _count;
                MyObject.myChar.SaveGrade2Count(num);
                break;
            case 3:
                MyObject.myChar.Grade3Count[num] -= _count;
                MyObject.myChar.SaveGrade3Count(num);
                break;
            case 4:
                MyObject.myChar.Grade4Count[num] -= _count;
                MyObject.myChar.SaveGrade4Count(num);
                break;
            case 5:
                MyObject.myChar.Grade5Count[num] -= _count;
                MyObject.myChar.SaveGrade5Count(num);
                break;
            case 6:
                MyObject.myChar.Grade6Count[num] -= _count;
                MyObject.myChar.SaveGrade6Count(num);
                break;
            case 7:
                MyObject.myChar.Grade7Count[num] -= _count;
                MyObject.myChar.SaveGrade7Count(num);
                break;
        }
    }
}
