/*
 * Returns this effect object to the shared hit pool after a 0.1-second delay.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour
{
    public void Despawn()
    {
        HitEffectPool.Instance.hitPool.Despawn(gameObject.transform, 0.1f);
    }
}
