using UnityEngine;
using PathologicalGames;

/// <summary>
/// 몬스터 체력바 풀
/// </summary>
public class HpBarPool : PoolBase<HpBarPool>
{
    public SpawnPool hpPool;
    public Transform HpBarPrefab;
    public int HpAmount;

    protected override void Awake()
    {
        base.Awake();
        hpPool = MakePool(HpBarPrefab, HpAmount);
    }
}
