/*
 * A building entry in the build menu. The first Set call, with _first true, binds it to a building
 * template and its type. Later calls show or hide it for a target slot and refresh its name,
 * level, image and button highlight. A click passes the building number back to the lobby
 * manager's build menu. The binding call must come first, because later calls read buildData.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildSelectSlot : MonoBehaviour
{
    BuildTemplate buildData;
    public int slotNum;
    public int slotType;

    Text SlotName;
    Image SlotImage;
    Image SlotButtonImage;
    Text SlotLv;
    Button SlotButton;

    private void Awake()
    {
        SlotButtonImage = GetComponent<Image>();
        SlotButton      = GetComponent<Button>();

        SlotName        = transform.GetChild(1).GetComponent<Text>();
        SlotImage       = transform.GetChild(0).GetComponent<Image>();
        SlotLv          = transform.GetChild(2).GetComponentInChildren<Text>();

        SlotButton.onClick.AddListener(() => { Select(); });
    }
    public void Set(bool _first, int _num = 0, int _slotNum = 0)
    {
        if(_first)
        {
            slotNum     = _num;
            buildData   = LobbyManager.Instance.BuildDataMgr.GetTemplate((ushort)slotNum);
            slotType    = buildData.Type;             
        }
        else
        {
            // Target slot 1 shows only type 3 buildings, slot 2 only type 2, and any other slot
            // shows every building; a type 2 building is hidden for slot 1.
            switch (_slotNum)
            {
                case 1:
                if(slotType == 3)
                        this.gameObject.SetActive(true);
                    else
                        this.gameObject.SetActive(false);
                    break;
                
                case 2:
                    if(slotType == 2)
                        this.gameObject.SetActive(true);
                    else
                        this.gameObject.SetActive(false);
                    break;
                
                default:
                    this.gameObject.SetActive(true);
                    break;
            }

            SlotName.text   = buildData.Name;
            // Building numbers are one-based, so building 1 reads buildLv[0] and BuildImage[0].
            SlotLv.text     = MyObject.myChar.buildLv[slotNum - 1].ToString();
            SlotImage.sprite = LobbyManager.Instance.BuildImage[slotNum - 1];

            if(MyObject.myChar.nowBuildNum[_num] == slotNum)
            {
                SlotButtonImage.sprite  = LobbyManager.Instance.PurpleButton[2];
                SlotButtonImage.color   = Color.gray;
            }
            else
            {
                SlotButtonImage.sprite  = LobbyManager.Instance.PurpleButton[0];
                SlotButtonImage.color   = Color.white;
            }
        }
    }

    public void Select()
    {
        LobbyManager.Instance.SetBuildMenu(false, slotNum, true, false, false);
    }
}     
