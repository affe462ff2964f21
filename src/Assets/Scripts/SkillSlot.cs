using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 유닛 정보창의 스킬 슬롯, 누르면 스킬 정보
/// </summary>
public class SkillSlot : MonoBehaviour
{
    Button SkillButton;
    Image SkillIconImage;
    Text SkillLvText;

    int skillNum, skillValue, slotNum;

    void Awake()
    {
        SkillButton    = GetComponent<Button>();
        SkillIconImage = transform.GetChild(0).GetComponent<Image>();  // 스킬 아이콘
        SkillLvText    = transform.GetChild(1).GetComponent<Text>();   // 스킬이 열리는 레벨

        SkillButton.onClick.AddListener(() => { Info(); });
    }

    public void Set(int _num, int _lv, int _value, int _slotNum)
    {
        skillNum = _num;
        skillValue = _value;
        slotNum = _slotNum;

        SkillIconImage.sprite = LobbyManager.Instance.SkillIcon[skillNum - 1001];
        SkillLvText.text = "Lv." + _lv;
    }

    void Info()
    {
        LobbyManager.Instance.SetSkillPanel(skillNum, skillValue, slotNum);
        LobbyManager.Instance.PlayEffectSound(0, 0.7f);
    }
}
