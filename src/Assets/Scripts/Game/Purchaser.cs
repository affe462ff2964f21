/*
 * Applies in-app purchase rewards to the saved player data once a purchase completes. InApp
 * switches on the product ID. The four package IDs can be claimed once each, guarded by the
 * isBuyPackage flag with the matching index, while heart packs can be bought again and again. Each
 * grant changes MyObject.myChar, saves the changed values and then refreshes the lobby through
 * LobbyManager.Instance. The static Instance is set in Awake.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour
{
    private static Purchaser _instance = null;

    private Purchaser()
    {
        
    }
    /// <summary>
    /// Each Awake overwrites the static handle, so the most recently woken Purchaser is the one
    /// returned.
    /// </summary>
    void Awake() { _instance = this; }
    public static Purchaser Instance
    {
        get
        {
            // A read before any Awake logs an error but still returns null.
            if (_instance == null)
            {
                Debug.LogError("Singleton == null");
            }

            return _instance;
        }
    }

  /// <summary>
  /// 인앱결재 끝난 후 아이템 처리
  /// </summary>
  /// <param name="product">구매정보</param>
  public void InApp(Product product)
    {
        // A null product is ignored with no reward and no message.
        if (product == null)
            return;

        // Product IDs not listed below match no case and grant nothing.
        switch (product.definition.id)
        {
            case "package.start":
                // Buying an owned package again shows alarm 32 and grants nothing. The flag is
                // checked before any resource changes.
                if(MyObject.myChar.isBuyPackage[0])
                {
                    LobbyManager.Instance.OnAlarm(32);
                }

                else
                {
                    MyObject.myChar.heart += 300;
                    MyObject.myChar.cubic += 200;
                    // The starter package is the only case here that also grants cubic, saves the
                    // auto flag and removes the banner. The flag is set before saving, so the
                    // owned state is stored with the resources.
                    MyObject.myChar.isBuyPackage[0] = true;
                    MyObject.myChar.SaveIsBuyPackage(0);
                    MyObject.myChar.SaveCubic();
                    MyObject.myChar.SaveHeart();
                    MyObject.myChar.SaveCanAuto();
                    LobbyManager.Instance.SetResourceUI(true);
                    LobbyManager.Instance.OnPopup(7, 37, 0, 0, 0);
                    LobbyManager.Instance.SetShopPanel(false, 0);
                    LobbyManager.Instance.EraseBanner();
                }                
                break;

            case "package.1":
                if (MyObject.myChar.isBuyPackage[1])
                {
                    LobbyManager.Instance.OnAlarm(32);
                }

                else
                {
                    // Packages 1 to 3 grant hearts only: 2400, 4800 and 8000. The popup is passed
                    // the same amount.
                    MyObject.myChar.heart += 2400;
                    MyObject.myChar.isBuyPackage[1] = true;
                    MyObject.myChar.SaveHeart();
                    MyObject.myChar.SaveIsBuyPackage(1);
                    LobbyManager.Instance.SetResourceUI(true);
                    LobbyManager.Instance.OnPopup(5, 37, 0, 2400, 2);
                    LobbyManager.Instance.SetShopPanel(false, 1);
                }                
                break;

            case "package.2":
                if (MyObject.myChar.isBuyPackage[2])
                {
                    LobbyManager.Instance.OnAlarm(32);
                }

                else
                {
                    MyObject.myChar.heart += 4800;
                    MyObject.myChar.isBuyPackage[2] = true;
                    MyObject.myChar.SaveHeart();
                    MyObject.myChar.SaveIsBuyPackage(2);
                    LobbyManager.Instance.SetResourceUI(true);
                    LobbyManager.Instance.OnPopup(5, 37, 0, 4800, 2);
                    LobbyManager.Instance.SetShopPanel(false, 2);
                }                
                break;

            case "package.3":
                if (MyObject.myChar.isBuyPackage[3])
                {
                    LobbyManager.Instance.OnAlarm(32);
                }

                else
                {
                    MyObject.myChar.heart += 8000;
                    MyObject.myChar.isBuyPackage[3] = true;
                    MyObject.myChar.SaveHeart();
                    MyObject.myChar.SaveIsBuyPackage(3);
                    LobbyManager.Instance.SetResourceUI(true);
                    LobbyManager.Instance.OnPopup(5, 37, 0, 8000, 2);
                    LobbyManager.Instance.SetShopPanel(false, 3);
                }
                break;

            case "heart.500":
                // Heart packs have no owned flag, so each purchase adds the amount again and saves
                // it.
                MyObject.myChar.heart += 500;               
                MyObject.myChar.SaveHeart();
                LobbyManager.Instance.SetResourceUI(true);
                LobbyManager.Instance.OnPopup(5, 37, 0, 500, 2);
                break;

            case "heart.1100":
                MyObject.myChar.heart += 1100;               
                MyObject.myChar.SaveHeart();
                LobbyManager.Instance.SetResourceUI(true);
                LobbyManager.Instance.OnPopup(5, 37, 0, 1100, 2);
                break;

            case "heart.2400":
                MyObject.myChar.heart += 2400;               
                MyObject.myChar.SaveHeart();
                LobbyManager.Instance.SetResourceUI(true);
                LobbyManager.Instance.OnPopup(5, 37, 0, 2400, 2);
                break;

            case "heart.4000":
                MyObject.myChar.heart += 4000;               
                MyObject.myChar.SaveHeart();
                LobbyManager.Instance.SetResourceUI(true);
                LobbyManager.Instance.OnPopup(5, 37, 0, 4000, 2);
                break;
        }
    }
}
