using UnityEngine;

/// <summary>
/// 스킬 이펙트 (건물 스킬 / 유닛 스킬)
/// </summary>
public class Skill : MonoBehaviour
{
    public float lifeTime = 1f;     // 애니메이션 길이, 끝나면 풀로 돌아감

    bool attached;                  // 대상에 붙어 따라다님(유닛 스킬)
    float damage;
    GameObject Target;
    Transform Pos;

    public void SetInfo(bool _attached, float _damage, GameObject _target, Transform _pos)
    {
        attached = _attached;
        damage = _damage;
        Target = _target;
        Pos = _pos;

        SkillPool.Instance.skillPool.Despawn(transform, lifeTime);
    }

    void Update()
    {
        if (attached && Target.activeSelf)
            transform.position = Pos.position;
    }

    /// <summary>
    /// 애니메이션 이벤트: 스킬이 대상을 맞히는 순간 (마법 데미지)
    /// </summary>
    public void Hit()
    {
        if (attached && Target.activeSelf)
            Target.GetComponent<Monster>().BeHit(damage, false, true);
    }
}
