using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 원거리 투사체: 목표까지 날아가 맞히고 풀로 돌아감
/// </summary>
public class RangeWeapon : MonoBehaviour
{
    public float speed = 8f;        // 날아가는 속도(초당)

    GameObject Target;
    float damage;
    bool critical;

    // 이번 발사에 붙은 스킬 효과(종류, 값)
    Dictionary<BulletIndex, float> effect = new Dictionary<BulletIndex, float>();

    /// <summary>
    /// 스킬 효과 추가 (다중 발사 탄환에는 붙지 않음)
    /// </summary>
    public void Set(bool _multi, BulletIndex _type, float _value)
    {
        if (_multi)
            return;
        effect[_type] = _value;
    }

    /// <summary>
    /// 발사
    /// </summary>
    public void SetInit(GameObject _target, float _damage, bool _critical)
    {
        Target = _target;
        damage = _damage;
        critical = _critical;
    }

    void Update()
    {
        // 날아가는 중에 목표가 사라짐
        if (!Target.activeSelf)
        {
            Despawn();
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, Target.transform.position, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, Target.transform.position) < 0.05f)
        {
            Hit();
        }
    }

    void Hit()
    {
        Monster monster = Target.GetComponent<Monster>();

        if (effect.ContainsKey(BulletIndex.Stun))
        {
            Target.SendMessage("BeStun", effect[BulletIndex.Stun]);
            GameManager.Instance.SkillSpawner(Target, Target.transform, "green", "effect", false, true, damage);
        }
        if (effect.ContainsKey(BulletIndex.Splash))
        {
            Target.SendMessage("BeSplash", damage * effect[BulletIndex.Splash]);
            GameManager.Instance.SkillSpawner(Target, Target.transform, "spark", "effect", false, true, damage);
        }
        if (effect.ContainsKey(BulletIndex.SplashStun))
        {
            Target.SendMessage("BeSplashStun", effect[BulletIndex.SplashStun]);
            GameManager.Instance.SkillSpawner(Target, Target.transform.GetChild(1), "fireboom", "effect", false, true, damage);
        }

        if (effect.ContainsKey(BulletIndex.Weak))
        {
            monster.BeWeakHit(damage * effect[BulletIndex.Weak], critical);
        }
        else if (effect.ContainsKey(BulletIndex.PierceArmor))
        {
            monster.BeHit(damage, critical, false, true, effect[BulletIndex.PierceArmor]);
            GameManager.Instance.SkillSpawner(Target, Target.transform, "bleeding", "effect", false, true, damage);
        }
        else
        {
            monster.BeHit(damage, critical, false, false, 0);
        }

        Despawn();
    }

    // 캐릭터의 투사체 풀로 돌아감
    void Despawn()
    {
        effect.Clear();
        transform.parent.GetComponent<SpawnPool>().Despawn(transform);
    }
}
