/*
 * Runs the start-up screen. Awake sets a fixed full-screen resolution, initialises the
 * GoogleManager singleton and hides the update popup. Start begins a store-version check and a
 * login. The coroutine parses the store version and sets IsShowUpdate, and Update keeps the popup
 * shown while that flag is set. Once login succeeds and no update is pending, the text asks for a
 * touch and flagStart is set, after which the next press loads LoadingScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 로고 매니저
/// </summary>
public class LogoManager : MonoBehaviour
{
    private GameObject PopupPanel;
    private Text LoadingText;

    bool IsShowUpdate = false;    //업데이트 체크
    /// <summary>
    /// Once set, flagStart is never cleared in this class, so any later press starts the game.
    /// </summary>
    bool flagStart;

    [SerializeField]
    int fingerId = -1;

    void Awake()
    {
        // Replaces any inspector value with 0, so the UI check in Update always tests touch 0.
        fingerId = 0;

        Screen.SetResolution(720, 1280, true);

        Singleton<GoogleManager>.Instance.Init();
	
        // Both objects are looked up by name, so they must be active when Awake runs, because
        // GameObject.Find skips inactive objects. The popup is hidden right after.
        PopupPanel = GameObject.Find("popuppanel");
        LoadingText = GameObject.Find("loading_txt").GetComponent<Text>();

        PopupPanel.SetActive(false);
    }
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(GetMarketVersion("com.spacebar.mixdefence"));
        Singleton<GoogleManager>.Instance.Login();
    }

    /// <summary>
    /// 버튼 눌림
    /// </summary>
    /// <param name="_pGameObject"></param>
    public void OnButtonDown(GameObject _pGameObject)
    {
        if (_pGameObject == null)
            return;

        switch (_pGameObject.name)
        {
            case "yes_btn":
                Application.OpenURL("market://details?id=com.spacebar.mixdefence");    //마켓으로 이동
                 break;
            case "no_btn":
                PopupPanel.SetActive(false);
                IsShowUpdate = false;
                LoadingText.text = "화면을 터치해주세요";
                break;
        }
	}

    void Update()
    {
        if(IsShowUpdate)
        {
            // A press over UI returns early and skips the login and tap checks below, so tapping a
            // popup button cannot also start the game.
            if (EventSystem.current.IsPointerOverGameObject(fingerId))
            {
                return;
            }
	

            PopupPanel.SetActive(true);
        }

        if (Singleton<GoogleManager>.Instance.isNowLogin  )
        {
	        if(!IsShowUpdate)
            {
                LoadingText.text = "화면을 터치해주세요";
                flagStart = true;
            }
        }

        if (flagStart)
        {
            if (Input.GetMouseButtonDown(0))
            {
                SceneManager.LoadScene("LoadingScene");
            }
        }
	}

    /// <summary>
    /// 업데이트 체크
    /// </summary>
    /// <param name="_PackageName"></param>
    /// <returns></returns>
    public IEnumerator GetMarketVersion(string _PackageName)
    {
        // The check only runs on a local-area connection. On carrier data or with no network,
        // IsShowUpdate stays false and startup carries on.
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            yield break;
        }

        else
	    {
            WWW www = new WWW("https://play.google.com/store/apps/details?id=" + _PackageName);
            yield return www;

            string mVer = string.Empty;
            string startToken = "softwareVersion\">";
            string endToken = "<";

            int index = www.text.IndexOf(startToken);
            if (-1 == index)
            {
                mVer = string.Empty;
            }

            else
            {
                // Takes up to 100 characters after the token and cuts them at the first '<', so
                // "1.2.3" followed by a tag gives "1.2.3".
                mVer = www.text.Substring(index + startToken.Length, 100);
                mVer = mVer.Substring(0, mVer.IndexOf(endToken)).Trim();

                string[] val = mVer.Split('.');
                int[] nowVersion = new int[3];

                nowVersion[0] = System.Convert.ToInt32(val[0]);
                nowVersion[1] = System.Convert.ToInt32(val[1]);
                nowVersion[2] = System.Convert.ToInt32(val[2]);

                //업데이트 판정
                IsShowUpdate = MyObject.myChar.VersionCheck(nowVersion, MyObject.myChar.Ver);
            }
        }

    }

}
