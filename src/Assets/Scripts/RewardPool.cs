using UnityEngine;
using PathologicalGames;

/// <summary>
/// 로비 보상 아이콘 풀
/// </summary>
public class RewardPool : PoolBase<RewardPool>
{
    public SpawnPool rewardPool;
    public Transform RewardPrefab;
    public int spawnAmount;

    protected override void Awake()
    {
        base.Awake();
        rewardPool = MakePool(RewardPrefab, spawnAmount);
    }
}
