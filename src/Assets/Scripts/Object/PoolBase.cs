using UnityEngine;
using PathologicalGames;

/// <summary>
/// 풀 싱글톤 공통: Instance 지정, 프리팹 풀 생성과 미리 만들어 두기
/// </summary>
public class PoolBase<T> : MonoBehaviour where T : PoolBase<T>
{
    public static T Instance { get; private set; }

    SpawnPool pool;
    Transform prefab;
    int amount;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    /// <summary>
    /// 풀 생성 (_amount개는 Start에서 미리 만들어 둠)
    /// </summary>
    protected SpawnPool MakePool(Transform _prefab, int _amount = 0)
    {
        pool = gameObject.AddComponent<SpawnPool>();
        prefab = _prefab;
        amount = _amount;
        return pool;
    }

    // 씬의 매니저들이 모두 깨어난 뒤에 미리 만들어 둠 (몬스터는 켜질 때 GameManager를 읽음)
    void Start()
    {
        Transform[] preload = new Transform[amount];
        for (int i = 0; i < amount; i++)
            preload[i] = pool.Spawn(prefab);
        for (int i = 0; i < amount; i++)
            pool.Despawn(preload[i]);
    }
}
