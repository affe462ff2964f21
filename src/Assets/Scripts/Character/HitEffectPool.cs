using UnityEngine;
using PathologicalGames;

/// <summary>
/// 타격 이펙트 풀
/// </summary>
public class HitEffectPool : PoolBase<HitEffectPool>
{
    public SpawnPool hitPool;
    public Transform HitPrefab;
    public int HitAmount;

    protected override void Awake()
    {
        base.Awake();
        hitPool = MakePool(HitPrefab, HitAmount);
    }
}
