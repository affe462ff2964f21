using UnityEngine;
using PathologicalGames;

/// <summary>
/// 데미지 숫자 풀
/// </summary>
public class DamagePool : PoolBase<DamagePool>
{
    public SpawnPool damagePool;
    public Transform DamagePrefab;
    public int DamageAmount;

    protected override void Awake()
    {
        base.Awake();
        damagePool = MakePool(DamagePrefab, DamageAmount);
    }
}
