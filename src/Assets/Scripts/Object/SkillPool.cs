using UnityEngine;
using PathologicalGames;

/// <summary>
/// 스킬 이펙트 풀
/// </summary>
public class SkillPool : PoolBase<SkillPool>
{
    public SpawnPool skillPool;
    public Transform SkillPrefab;
    public int spawnAmount;

    protected override void Awake()
    {
        base.Awake();
        skillPool = MakePool(SkillPrefab, spawnAmount);
    }

    /// <summary>
    /// 스킬 모두 디스폰
    /// </summary>
    public void DespawnAll()
    {
        skillPool.DespawnAll();
    }
}
