// Stand-in for the Unity player loop (not Unity API): messages (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy, OnTrigger*2D, OnApplicationPause/Quit), coroutines, tweens, Instantiate, Destroy and scene loading.
// play/ and the tests drive it with Frame(), and build prefab assets with Prefab().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;      // 한 프레임의 게임 시간 (timeScale 1)

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Func<float, bool>> tickers = new List<Func<float, bool>>();   // true: 끝남
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        static bool building;
        internal static string pendingScene;

        /// <summary> 씬에 속하지 않는 프리팹 에셋 </summary>
        public static GameObject Prefab(string _name) { return new GameObject(_name, true); }

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Triggers();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Live(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (coroutines.Contains(co) && co.lastStep != Time.frameCount && co.waitUntil <= Time.time && (co.waitFor == null || co.waitFor.done)) Step(co);
            foreach (Func<float, bool> tick in tickers.ToArray())
                if (tick(Time.deltaTime)) tickers.Remove(tick);
            Animator.FireEvents();
            Input.Clear();
            EndOfFrame();
        }

        static bool Live(MonoBehaviour _mb) { return !_mb.destroyed && _mb.enabled && _mb.m_GameObject.activeInHierarchy && _mb.m_GameObject.inScene; }

        static void EndOfFrame()
        {
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            LoadNow(scene);
        }

        // ---- 씬 로드 ----
        internal static void LoadNow(string _scene)
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.keep) DestroyNow(go);
            SceneManager.active = _scene;
            Debug.Log("[scene] " + _scene);
            building = true;
            try { SceneManager.builders[_scene](); }
            finally { building = false; }
            MonoBehaviour[] list = toAwake.ToArray();
            toAwake.Clear();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.m_GameObject.activeInHierarchy && mb.m_GameObject.inScene) Wake(mb);
        }

        public static void Pause(bool _pause) { Broadcast("OnApplicationPause", _pause); }
        public static void Quit() { Broadcast("OnApplicationQuit", null); }
        static void Broadcast(string _method, object _arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.m_GameObject.inScene) Invoke(mb, _method, _arg, _arg != null);
        }

        /// <summary> 모든 오브젝트 제거 (테스트용) </summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            coroutines.Clear(); tickers.Clear(); toDestroy.Clear(); touching.Clear(); toAwake.Clear();
            pendingScene = null;
            Time.timeScale = 1;
            Input.Clear();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Walk(root)) yield return go;
        }
        static IEnumerable<GameObject> Walk(GameObject _go)
        {
            if (_go.destroyed) yield break;
            yield return _go;
            foreach (Transform t in _go.m_Transform.children.ToArray())
                foreach (GameObject c in Walk(t.m_GameObject)) yield return c;
        }

        // ---- 컴포넌트 ----
        internal static bool IsEngineType(Type _type)
        {
            return _type.Namespace != null && _type.Namespace.StartsWith("UnityEngine")
                && typeof(Component).IsAssignableFrom(_type) && !_type.IsAbstract;
        }

        internal static void Attach(Component _c, GameObject _go)
        {
            _c.m_GameObject = _go;
            _go.components.Add(_c);
            if (_c is MonoBehaviour mb) behaviours.Add(mb);
            if (_c is Collider2D col) colliders.Add(col);
        }

        internal static void Added(Component _c)
        {
            MonoBehaviour mb = _c as MonoBehaviour;
            if (mb == null || !_c.m_GameObject.inScene) return;
            if (building) toAwake.Add(mb);
            else if (_c.m_GameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour _mb)
        {
            if (_mb.awoken) return;
            _mb.awoken = true;
            Call(_mb, "Awake");
            if (_mb.enabled && !_mb.destroyed && _mb.m_GameObject.activeInHierarchy) Call(_mb, "OnEnable");
        }

        /// <summary> 직렬화되는 배열/List 필드가 null이면 빈 것으로 (Unity 직렬화와 같이) </summary>
        internal static void FillSerialized(Component _c)
        {
            foreach (FieldInfo f in SerializedFields(_c.GetType()))
            {
                if (f.GetValue(_c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(_c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(_c, Activator.CreateInstance(f.FieldType));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type _type)
        {
            for (Type t = _type; t != null && t.Namespace == null; t = t.BaseType)   // 게임 스크립트 (전역 네임스페이스)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
        }

        static IEnumerable<FieldInfo> EngineFields(Type _type)
        {
            for (Type t = _type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                if (t.Namespace != null)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        yield return f;
        }

        // ---- Instantiate ----
        internal static T Clone<T>(T _original, Transform _parent, Vector3? _position, Quaternion? _rotation) where T : Object
        {
            GameObject src = _original as GameObject ?? (_original as Component)?.m_GameObject;
            if (src == null) return _original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.m_Transform.SetParent(_parent, false);
            if (_position.HasValue) copy.m_Transform.position = _position.Value;
            if (_rotation.HasValue) copy.m_Transform.rotation = _rotation.Value;
            foreach (Component c in Walk(copy).SelectMany(g => g.components).ToArray()) Added(c);
            return (T)map[_original];
        }

        static GameObject CloneTree(GameObject _src, Dictionary<Object, Object> _map)
        {
            GameObject go = new GameObject(_src.name);
            go.m_Active = _src.m_Active; go.layer = _src.layer; go.tag = _src.tag;
            _map[_src] = go;
            _map[_src.m_Transform] = go.m_Transform;
            go.m_Transform.localPosition = _src.m_Transform.localPosition;
            go.m_Transform.localScale = _src.m_Transform.localScale;
            go.m_Transform.localRotation = _src.m_Transform.localRotation;
            foreach (Component c in _src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(n, go);
                _map[c] = n;
            }
            foreach (Transform child in _src.m_Transform.children.ToArray())
                CloneTree(child.m_GameObject, _map).m_Transform.SetParent(go.m_Transform, false);
            return go;
        }

        static void CopyFields(Component _from, Component _to, Dictionary<Object, Object> _map)
        {
            if (_from is Behaviour b) ((Behaviour)_to).enabled = b.enabled;
            foreach (FieldInfo f in EngineFields(_from.GetType()).Concat(SerializedFields(_from.GetType())))
            {
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;   // 런타임 리스너는 복제되지 않음
                f.SetValue(_to, MapValue(f.GetValue(_from), _map));
            }
        }

        static object MapValue(object _value, Dictionary<Object, Object> _map)
        {
            if (_value is Object o) return o != null && _map.TryGetValue(o, out Object m) ? m : _value;
            if (_value is Array arr && !arr.GetType().GetElementType().IsPrimitive)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), _map), i);
                return copy;
            }
            if (_value is Array prim) return prim.Clone();
            if (_value is IList list && _value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(_value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, _map));
                return copy;
            }
            return _value;
        }

        // ---- 활성/파괴 ----
        internal static void ActivationChanged(GameObject _go, bool _active)
        {
            foreach (GameObject go in Walk(_go).ToArray())
            {
                if (_active ? !go.activeInHierarchy : !ActiveBelow(go, _go)) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    if (_active)
                    {
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else
                    {
                        coroutines.RemoveAll(co => co.owner == mb);
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                    }
                }
            }
        }

        static bool ActiveBelow(GameObject _go, GameObject _top)
        {
            for (GameObject g = _go; g != _top; g = g.m_Transform.m_Parent.m_GameObject)
                if (!g.m_Active) return false;
            return true;
        }

        internal static void Destroy(Object _obj)
        {
            if (_obj != null && !toDestroy.Contains(_obj)) toDestroy.Add(_obj);
        }

        static void DestroyNow(Object _obj)
        {
            if (!_obj) return;
            GameObject go = _obj as GameObject;
            if (go == null)
            {
                Component c = (Component)_obj;
                Kill(c);
                c.m_GameObject.components.Remove(c);
                return;
            }
            GameObject[] all = Walk(go).ToArray();
            bool scene = go.inScene, active = go.activeInHierarchy;
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && scene && mb.awoken)
                    {
                        if (active && g.activeInHierarchy && mb.enabled) Call(mb, "OnDisable");
                        Call(mb, "OnDestroy");
                    }
            if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.children.Remove(go.m_Transform);
            roots.Remove(go);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) Kill(c);
                g.destroyed = true;
            }
        }

        static void Kill(Component _c)
        {
            _c.destroyed = true;
            if (_c is MonoBehaviour mb) { behaviours.Remove(mb); coroutines.RemoveAll(co => co.owner == mb); }
            if (_c is Collider2D col) colliders.Remove(col);
        }

        // ---- 메시지 ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type _type, string _name, int _args)
        {
            if (methods.TryGetValue((_type, _name, _args), out MethodInfo m)) return m;
            for (Type t = _type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == _name && x.GetParameters().Length == _args);
            return methods[(_type, _name, _args)] = m;
        }

        internal static void Call(MonoBehaviour _mb, string _method) { Invoke(_mb, _method, null, false); }

        internal static bool Invoke(MonoBehaviour _mb, string _method, object _arg, bool _hasArg)
        {
            MethodInfo m = FindMethod(_mb.GetType(), _method, _hasArg ? 1 : 0);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(_mb, _hasArg ? new[] { _arg } : null);
                if (result is IEnumerator routine) StartCoroutine(_mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Send(GameObject _go, string _method, object _arg, bool _hasArg)
        {
            bool found = false;
            foreach (Component c in _go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Invoke(mb, _method, _arg, _hasArg);
            if (!found) Debug.LogError("SendMessage " + _method + " has no receiver! (" + _go.name + ")");
        }

        // ---- 코루틴 ----
        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine, string _name)
        {
            Coroutine co = new Coroutine { owner = _owner, name = _name };
            co.stack.Push(_routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine _co)
        {
            _co.waitFor = null;
            _co.lastStep = Time.frameCount;
            while (_co.stack.Count > 0)
            {
                IEnumerator top = _co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!moved) { _co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { _co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) _co.waitUntil = Time.time + w.seconds - 1e-4f;
                else if (y is Coroutine other) _co.waitFor = other;
                return;
            }
            _co.done = true;
            coroutines.Remove(_co);
        }

        // ---- 2D 트리거 ----
        static void Triggers()
        {
            List<Collider2D> live = colliders.Where(c => c.enabled && c.m_GameObject.activeInHierarchy && c.m_GameObject.inScene).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].Overlaps(live[j])) now.Add((live[i], live[j]));
            foreach ((Collider2D a, Collider2D b) in touching.ToArray())
                if (!now.Contains((a, b)) && live.Contains(a) && live.Contains(b)) { Send2(a, b, "OnTriggerExit2D"); }
            foreach ((Collider2D a, Collider2D b) in now)
                if (!touching.Contains((a, b))) Send2(a, b, "OnTriggerEnter2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send2(Collider2D _a, Collider2D _b, string _method)
        {
            foreach (Component c in _a.m_GameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Invoke(mb, _method, _b, true);
            foreach (Component c in _b.m_GameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Invoke(mb, _method, _a, true);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string name;
        internal float waitUntil;
        internal Coroutine waitFor;
        internal bool done;
        internal int lastStep;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }
}
