/*
 * Fills one unit slot button from a unit template: Set loads the template, draws the unit icon,
 * and shows each of two skill badges only when the unit's level reaches that skill's level. A
 * click reports the slot number, parsed from the GameObject's name, to GameManager.MenuSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameSlot : MonoBehaviour
{
    Image IconImage;
    Image Skill1Slot;
    Image Skill2Slot;
    GameObject Slot1OutLine;
    GameObject Slot2OUtLine;
    Button SlotButton;
    UnitTemplate UnitData;
    public int num;
    int grade, slotNum, lv;

    /// <summary>
    /// Expects child 0 to hold the icon and children 1 and 2 to be the skill outlines, each with
    /// its skill image as child 0.
    /// </summary>
    void Awake()
    {
        SlotButton = GetComponent<Button>();
        IconImage = transform.GetChild(0).GetComponent<Image>();
        Slot1OutLine = transform.GetChild(1).gameObject;
        Slot2OUtLine = transform.GetChild(2).gameObject;
        Skill1Slot = Slot1OutLine.transform.GetChild(0).GetComponent<Image>();
        Skill2Slot = Slot2OUtLine.transform.GetChild(0).GetComponent<Image>();

        SlotButton.onClick.AddListener(() => { Select(); });
    }

    public void Set(int _num)
    {

        num = _num;
        
        // The object's name must parse as an integer or this throws.
        slotNum = int.Parse(gameObject.name);
        UnitData = GameManager.Instance.UnitDataMgr.GetTemplate((ushort)num);
        grade = UnitData.Grade;
        MyObject.myChar.GetUnitIcon(IconImage, this.UnitData.Index, UnitData.Path);
        lv = MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum);

        if (lv < UnitData.SkillLv[0] || UnitData.Skill[0] == 0)
        {
            Slot1OutLine.SetActive(false);
        }
        else
        {
            Slot1OutLine.SetActive(true);
            // Skill ids are offset by 1001 into SkillIcon, so skill 1003 shows SkillIcon[2].
            Skill1Slot.sprite = GameManager.Instance.SkillIcon[UnitData.Skill[0]-1001];
        }

        if (lv < UnitData.SkillLv[1] || UnitData.Skill[1] == 0)
        {
            Slot2OUtLine.SetActive(false);
        }
        else
        {
            Slot2OUtLine.SetActive(true);
            Skill2Slot.sprite = GameManager.Instance.SkillIcon[UnitData.Skill[1]-1001];
        }
    }

    void Select()
    {
        GameManager.Instance.MenuSelect(slotNum);
    }
}
