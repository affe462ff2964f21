using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 로딩 씬: 다음 씬(MyObject.nextScene) 불러오기
/// </summary>
public class LoadingManager : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene(MyObject.myChar.nextScene);
    }
}
