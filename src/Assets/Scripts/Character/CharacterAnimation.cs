/*
 * Passes a Hit call on to the parent object with SendMessage, where Character defines Hit.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterAnimation : MonoBehaviour {
    public void Hit() {
        transform.parent.SendMessage("Hit");
    }
}
