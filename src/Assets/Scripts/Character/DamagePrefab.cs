/*
 * On every enable, the object makes one 0.3-second linear hop to a random offset of −100 to 100
 * units per axis, in steps of 20.
 */
using UnityEngine;
using DG.Tweening;

public class DamagePrefab : MonoBehaviour
{

    private void OnEnable()
    {
        transform.DOJump
            (new Vector3
            (transform.position.x + Random.Range(-5,6) *20, 
            transform.position.y + Random.Range(-5, 6) * 20, 0)
            , 50, 1, 0.3f)
            .SetEase(Ease.Linear);
    }

}
