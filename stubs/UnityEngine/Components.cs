// Stand-in for Unity's built-in components: Camera, renderers, Animator (keeps its values and fires the
// animation events play sets), AudioSource (no sound), and 2D physics over circle colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera m_Main;
        /// <summary> 화면 좌표 = 월드 좌표 </summary>
        public static Camera main
        {
            get
            {
                if (!m_Main) m_Main = Engine.Prefab("Main Camera").AddComponent<Camera>();
                return m_Main;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 _position) { return _position; }
        public Vector3 ScreenToWorldPoint(Vector3 _position) { return _position; }
        public Ray ScreenPointToRay(Vector3 _position) { return new Ray(_position, Vector3.forward); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth, endWidth;
        public Color startColor, endColor;
        readonly Vector3[] m_Positions = new Vector3[2];
        public void SetColors(Color _start, Color _end) { startColor = _start; endColor = _end; }
        public void SetPosition(int _index, Vector3 _position) { m_Positions[_index] = _position; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary> 애니메이션 이벤트: 트리거 이름 → 보낼 메서드 (play가 프리팹에 설정) </summary>
        public Dictionary<string, string> events = new Dictionary<string, string>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly List<string> m_Triggers = new List<string>();
        static readonly List<Animator> fired = new List<Animator>();

        public void SetBool(string _name, bool _value) { m_Bools[_name] = _value; }
        public void SetTrigger(string _name)
        {
            m_Triggers.Add(_name);
            if (!fired.Contains(this)) fired.Add(this);
        }

        internal static void FireEvents()
        {
            Animator[] list = fired.ToArray();
            fired.Clear();
            foreach (Animator a in list)
            {
                string[] triggers = a.m_Triggers.ToArray();
                a.m_Triggers.Clear();
                foreach (string t in triggers)
                {
                    if (a && a.m_GameObject.activeInHierarchy && a.events.TryGetValue(t, out string method))
                        a.m_GameObject.SendMessage(method);
                }
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public static class LayerMask
    {
        /// <summary> 사용자 레이어: 8 Character, 9 Monster </summary>
        public static int NameToLayer(string _name) { return _name == "Character" ? 8 : _name == "Monster" ? 9 : 0; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract float WorldRadius { get; }
        internal Vector2 Center { get { return m_GameObject.transform.position; } }
        internal bool Overlaps(Collider2D _other) { return (Center - _other.Center).magnitude <= WorldRadius + _other.WorldRadius; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float WorldRadius { get { Vector3 s = m_GameObject.transform.lossyScale; return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y)); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Live(int _mask)
        {
            return Engine.colliders.Where(c => c.enabled && c.m_GameObject.activeInHierarchy && c.m_GameObject.inScene && (_mask & (1 << c.m_GameObject.layer)) != 0);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 _point, float _radius, int _layerMask = -1)
        {
            return Live(_layerMask).Where(c => (c.Center - _point).magnitude <= _radius + c.WorldRadius).ToArray();
        }

        /// <summary> 방향이 0이면 점 판정, 아니면 반직선과 원의 첫 교차 </summary>
        public static RaycastHit2D Raycast(Vector2 _origin, Vector2 _direction, float _distance = Mathf.Infinity, int _layerMask = -1)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float best = float.MaxValue, len = _direction.magnitude;
            foreach (Collider2D c in Live(_layerMask))
            {
                Vector2 d = c.Center - _origin;
                float along = len == 0 ? 0 : (d.x * _direction.x + d.y * _direction.y) / len;
                if (along < 0) along = 0;
                if (along > _distance) continue;
                Vector2 closest = len == 0 ? _origin : new Vector2(_origin.x + _direction.x / len * along, _origin.y + _direction.y / len * along);
                if ((c.Center - closest).magnitude <= c.WorldRadius && along < best) { best = along; hit.collider = c; }
            }
            return hit;
        }
    }
}
