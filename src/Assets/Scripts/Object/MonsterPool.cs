using UnityEngine;
using PathologicalGames;

/// <summary>
/// 몬스터 풀
/// </summary>
public class MonsterPool : PoolBase<MonsterPool>
{
    public SpawnPool monsterPool;
    public Transform MonsterPrefab;
    public int MonsterAmount;

    protected override void Awake()
    {
        base.Awake();
        monsterPool = MakePool(MonsterPrefab, MonsterAmount);
    }
}
