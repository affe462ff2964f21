using UnityEngine;
using PathologicalGames;

/// <summary>
/// 효과음 풀
/// </summary>
public class SoundPool : PoolBase<SoundPool>
{
    public SpawnPool soundPool;
    public Transform SoundPrefab;

    protected override void Awake()
    {
        base.Awake();
        soundPool = MakePool(SoundPrefab);
    }
}
