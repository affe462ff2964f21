using UnityEngine;

public class PrefabManager : MonoBehaviour {

    public GameObject[] BuildCache;
    public GameObject[] UnitCache;

    //DataTemplate
    UnitTemplateMgr UnitDataMgr;     //유닛 템플릿 관리 매니저
    BuildTemplateMgr BuildDataMgr;   //건물 템플릿 관리 매니저
    static PrefabManager m_prefabManager = null;

    //싱글톤
    public static PrefabManager prefabManager
    {
        get
        {
            if (m_prefabManager == null)
            {
                // Reuses an instance already in the scene. Otherwise a new GameObject is made, and
                // AddComponent runs Awake at once, so the templates are loaded before it is
                // returned.
                m_prefabManager = FindObjectOfType(typeof(PrefabManager)) as PrefabManager;

                if (m_prefabManager == null)
                {
                    GameObject singletonObject = new GameObject("PrefabManager");
                    m_prefabManager = singletonObject.AddComponent(typeof(PrefabManager)) as PrefabManager;
                }
            }

            return m_prefabManager;
        }
    }

    void Awake()
    {
        // Keeps this manager and its caches across scene loads.
        DontDestroyOnLoad(this);
        UnitDataMgr = new UnitTemplateMgr();
        BuildDataMgr = new BuildTemplateMgr();

        OnLoadUnitTemplateMgr();
        OnLoadBuildTemplateMgr();

        // The cache sizes come from the template counts, so both templates must be loaded before
        // these lines.
        BuildCache = new GameObject[BuildDataMgr.GetCount()];
        UnitCache = new GameObject[UnitDataMgr.GetCount()];
    }

    /// <summary>
    /// 유닛 Template 로드
    /// </summary>
    void OnLoadUnitTemplateMgr()
    {
        //유닛 Template 경로
        string strFilePath = "01_TextData/UnitTemplate";

        //유닛 Template 로드
        UnitDataMgr.OnDataLoad(strFilePath);
    }

    /// <summary>
    /// 건물 Template 로드
    /// </summary>
    void OnLoadBuildTemplateMgr()
    {
        //건물 Template 경로
        string strFilePath = "01_TextData/BuildingTemplate";

        //건물 Template 로드
        BuildDataMgr.OnDataLoad(strFilePath);
    }
}
