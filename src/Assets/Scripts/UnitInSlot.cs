using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 부대 슬롯: 현재 부대의 한 자리에 들어간 유닛, 누르면 부대에서 뺌
/// </summary>
public class UnitInSlot : MonoBehaviour
{
    Button SlotButton;
    Image UnitIconImage;
    Text UnitLvText;

    UnitTemplate UnitData;
    public int slotNum;

    void Awake()
    {
        SlotButton    = GetComponent<Button>();
        UnitIconImage = transform.GetChild(0).GetComponent<Image>();   // 유닛 아이콘
        UnitLvText    = transform.GetChild(1).GetComponent<Text>();    // 유닛 레벨

        SlotButton.onClick.AddListener(() => { Out(); });
    }

    // 현재 부대의 _num번 자리
    public void Set(int _num)
    {
        slotNum = _num;

        UnitData = LobbyManager.Instance.UnitDataMgr.GetTemplate((ushort)GetGroup()[slotNum]);

        MyObject.myChar.GetUnitIcon(UnitIconImage, UnitData.Index, UnitData.Path);
        UnitLvText.text = "Lv." + MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum);
    }

    int[] GetGroup()
    {
        switch (MyObject.myChar.nowGroup)
        {
            case 2:
                return MyObject.myChar.groupB;
            case 3:
                return MyObject.myChar.groupC;
            default:
                return MyObject.myChar.nowAttackerNum;
        }
    }

    // 부대에서 빼기
    void Out()
    {
        LobbyManager.Instance.PlayEffectSound(0, 0.7f);

        switch (MyObject.myChar.nowGroup)
        {
            case 1:
                MyObject.myChar.nowAttackerNum[slotNum] = 0;
                MyObject.myChar.SaveNowAttackerNum(slotNum);
                LobbyManager.Instance.SetUnitTest(false, true, slotNum);
                break;
            case 2:
                MyObject.myChar.groupB[slotNum] = 0;
                MyObject.myChar.SaveGroupB(slotNum);
                break;
            case 3:
                MyObject.myChar.groupC[slotNum] = 0;
                MyObject.myChar.SaveGroupC(slotNum);
                break;
        }

        LobbyManager.Instance.SetUnitSlot(true);
        LobbyManager.Instance.SetUnitMenu(false, UnitData.Grade);
    }
}
