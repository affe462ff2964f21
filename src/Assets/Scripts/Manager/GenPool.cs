using UnityEngine;
using PathologicalGames;

/// <summary>
/// 처치 보상(골드/하트) 표시 풀
/// </summary>
public class GenPool : PoolBase<GenPool>
{
    public SpawnPool genPool;
    public Transform GenPrefab;
    public int GenAmount;

    protected override void Awake()
    {
        base.Awake();
        genPool = MakePool(GenPrefab, GenAmount);
    }
}
