/*
 * Keeps a health bar image at the screen position of its Target each frame. SetHp sets the fill to
 * current over maximum health and hides the bar once health reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour {
    public Transform Target;
    private Image Fill;
    private void Awake() {
        Fill = transform.GetChild(0).GetComponent<Image>();
    }
    private void Update() {
        if (gameObject.activeSelf) {
            transform.position = Camera.main.WorldToScreenPoint(Target.transform.position);
        }
    }

    public void SetHp(float _now, float _max) {
        Fill.fillAmount = _now / _max;
        if (_now <= 0) {
            gameObject.SetActive(false);
        }
    }
}
