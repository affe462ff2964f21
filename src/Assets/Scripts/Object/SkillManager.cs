/*
 * Keeps a static handle to the scene's SkillManager and wraps the skill pool. It can spawn one
 * pooled skill object at a position and fire an animator trigger on it, or despawn every skill.
 */
using UnityEngine;

/// <summary>
/// 스킬 매니저
/// </summary>
public class SkillManager : MonoBehaviour {

    private static SkillManager _instance = null;

    private SkillManager()
    {

    }

    public static SkillManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("Singleton == null");
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// 스킬 생성
    /// </summary>
    /// <param name="_Object"></param>
    /// <param name="_name"></param>
    public static void SkillSpawner(Vector3 _Object, string _name)
    {
        // The trigger name picks the animation on the first Animator in the spawned object's
        // children. The rotation is always identity.
        Transform t = SkillPool.Instance.skillPool.Spawn(SkillPool.Instance.SkillPrefab, _Object, Quaternion.identity);
        t.GetComponentInChildren<Animator>().SetTrigger(_name);
    }

    /// <summary>
    /// 스킬 모두 디스폰
    /// </summary>
    public static void DespawnAll()
    {
        SkillPool.Instance.DespawnAll();
    }
}
