using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 보물 슬롯: 오브젝트 이름이 보물 번호
/// </summary>
public class TreasureSlot : MonoBehaviour
{
    Image TreasureIconImage;
    Text TreasureNameText;
    Text TreasureLvText;

    public int Num;

    void Awake()
    {
        TreasureIconImage = transform.GetChild(0).GetComponent<Image>();  // 보물 아이콘
        TreasureNameText  = transform.GetChild(1).GetComponent<Text>();   // 보물 이름
        TreasureLvText    = transform.GetChild(2).GetComponent<Text>();   // 보물 레벨
    }

    void Start()
    {
        // 생성 직후 이름(번호)이 정해진 뒤 표시
        Set();
    }

    public void Set()
    {
        Num = int.Parse(gameObject.name);

        TreasureIconImage.sprite = LobbyManager.Instance.TreasureIcon[Num - 1];
        TreasureNameText.text = LobbyManager.Instance.ItemDataMgr.GetTemplate((ushort)(1000 + Num)).Name;
        TreasureLvText.text = "Lv." + MyObject.myChar.treasureLv[Num - 1];
    }
}
