using UnityEngine;

/// <summary>
/// 캐릭터 사거리("range" 자식의 트리거): 몬스터가 들어오고 나가는 것을 캐릭터에 알림
/// </summary>
public class CharacterRange : MonoBehaviour
{
    Character character;

    void Awake()
    {
        character = transform.parent.GetComponent<Character>();
    }

    void OnTriggerEnter2D(Collider2D _col)
    {
        if (_col.GetComponent<Monster>() != null)
            character.InOutMonster(true, _col.gameObject);
    }

    void OnTriggerExit2D(Collider2D _col)
    {
        if (_col.GetComponent<Monster>() != null)
            character.InOutMonster(false, _col.gameObject);
    }
}
