using UnityEngine;
using PathologicalGames;

/// <summary>
/// 원거리 캐릭터의 투사체 풀
/// </summary>
public class RangePool : MonoBehaviour
{
    public SpawnPool rangePool;
    public Transform RangePrefab;

    public void Init()
    {
        // 캐릭터가 뒤집히거나 움직여도 투사체는 따로 날아가도록 별도 오브젝트에 풀 생성
        rangePool = new GameObject(gameObject.name + "_RangePool").AddComponent<SpawnPool>();
    }
}
