/*
 * A catalog slot that shows one unit's icon, tribe image and name from its unit template and, when
 * clicked, opens that unit's info panel through the lobby manager. Awake caches the child
 * components, so it must run before Set writes into them.
 */
using UnityEngine;
using UnityEngine.UI;


public class BookSlot : MonoBehaviour
{    
    public int Num;

    Button BookButton;
    Image BookIconImage;
    Image BookTribeImage;
    Text BookNameText;

    UnitTemplate UnitData;

    #region MonoBehaviour Callbacks

    private void Awake()
    {
        BookButton   = GetComponent<Button>();
         
        BookIconImage  = transform.GetChild(0).GetChild(0).GetComponent<Image>(); // 북 캐릭터 아이콘            
        BookTribeImage = transform.GetChild(0).GetChild(1).GetComponent<Image>(); // 북 캐릭터 부족 아이콘
        BookNameText   = transform.GetChild(1).GetComponent<Text>(); // 북 캐릭터 이름                                       
        BookButton.onClick.AddListener  (() => { Info(); });
    }

    #endregion

    // 슬롯 초기화
    public void Set(int _num)
    {                
        Num = _num;

        // The slot number doubles as the template key, cast to ushort.
        UnitData = LobbyManager.Instance.UnitDataMgr.GetTemplate((ushort)Num);

        MyObject.myChar.GetUnitIcon(BookIconImage, Num, UnitData.Path);

        // Species is one-based: species 1 uses TribeImage[0].
        BookTribeImage.sprite = LobbyManager.Instance.TribeImage[UnitData.Species - 1];
        BookNameText.text = UnitData.Name;
    }

    private void Info()
    {
        LobbyManager.Instance.OnUnitInfoButton(Num, false);
        LobbyManager.Instance.PlayEffectSound(0, 0.7f, false);    
    }
}
