// Stand-in for PoolManager's SpawnPool (PathologicalGames): Spawn reuses a despawned instance of the same
// prefab (else instantiates one under the pool), Despawn deactivates it, Despawn(t, seconds) waits first.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> m_Despawned = new List<Transform>();

        public Transform Spawn(Transform _prefab) { return Spawn(_prefab, Vector3.zero, Quaternion.identity); }

        public Transform Spawn(Transform _prefab, Vector3 _pos, Quaternion _rot)
        {
            Transform inst = m_Despawned.Find(t => t && m_PrefabOf[t] == _prefab);
            if (inst != null)
            {
                m_Despawned.Remove(inst);
                inst.position = _pos;
                inst.rotation = _rot;
                inst.gameObject.SetActive(true);
                return inst;
            }
            inst = Instantiate(_prefab, _pos, _rot);
            inst.SetParent(transform);
            m_PrefabOf[inst] = _prefab;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform _instance)
        {
            if (m_Despawned.Contains(_instance)) return;
            _instance.gameObject.SetActive(false);
            m_Despawned.Add(_instance);
        }

        public void Despawn(Transform _instance, float _seconds) { StartCoroutine(DespawnLater(_instance, _seconds)); }

        IEnumerator DespawnLater(Transform _instance, float _seconds)
        {
            yield return new WaitForSeconds(_seconds);
            Despawn(_instance);
        }

        public void DespawnAll()
        {
            foreach (Transform t in m_PrefabOf.Keys)
                if (t) Despawn(t);
        }
    }
}
