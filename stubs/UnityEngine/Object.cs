// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
// Works as Unity does for what the game's scripts rely on; the player loop is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static implicit operator bool(Object _obj) { return !ReferenceEquals(_obj, null) && !_obj.destroyed; }
        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = !_a, bNull = !_b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(_a, _b);
        }
        public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
        public override bool Equals(object _other) { return _other is Object o ? this == o : _other == null && !this; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T _original) where T : Object { return Engine.Clone(_original, null, null, null); }
        public static T Instantiate<T>(T _original, Transform _parent) where T : Object { return Engine.Clone(_original, _parent, null, null); }
        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object { return Engine.Clone(_original, null, _position, _rotation); }
        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation) { return Engine.Clone(_original, null, _position, _rotation); }

        public static void Destroy(Object _obj) { Engine.Destroy(_obj); }
        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject go = _target as GameObject ?? (_target as Component)?.m_GameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type _type)
        {
            foreach (GameObject go in Engine.SceneObjects())
                foreach (Component c in go.components)
                    if (_type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform m_Transform;
        internal bool m_Active = true;
        internal bool isAsset;      // prefab: not in the scene
        internal bool keep;         // DontDestroyOnLoad
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string _name) : this(_name, false) { }
        internal GameObject(string _name, bool _asset)
        {
            name = _name;
            isAsset = _asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!_asset) Engine.roots.Add(this);
        }

        public Transform transform { get { if (destroyed) throw new MissingReferenceException(name); return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }
        internal bool inScene
        {
            get
            {
                if (destroyed) return false;
                GameObject root = m_Transform.root.m_GameObject;
                return !root.isAsset && !root.destroyed;
            }
        }

        public void SetActive(bool _value)
        {
            if (m_Active == _value || destroyed) return;
            bool was = activeInHierarchy;
            m_Active = _value;
            if (was != activeInHierarchy && inScene) Engine.ActivationChanged(this, !was);
        }

        public bool CompareTag(string _tag) { return tag == _tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type _type)
        {
            Component c = (Component)Activator.CreateInstance(_type, true);
            Engine.Attach(c, this);
            Engine.FillSerialized(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T), true); }
        internal Component GetComponent(Type _type, bool _create)
        {
            foreach (Component c in components)
                if (_type.IsInstanceOfType(c) && !c.destroyed) return c;
            return _create && Engine.IsEngineType(_type) ? AddComponent(_type) : null;
        }

        public bool TryGetComponent<T>(out T _component)
        {
            _component = (T)(object)GetComponent(typeof(T), false);
            return _component != null;
        }

        public T GetComponentInChildren<T>()
        {
            Component c = FindInChildren(typeof(T));
            return (T)(object)(c ?? GetComponent(typeof(T), true));
        }
        Component FindInChildren(Type _type)
        {
            Component c = GetComponent(_type, false);
            if (c != null) return c;
            foreach (Transform child in m_Transform.children)
            {
                c = child.m_GameObject.FindInChildren(_type);
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string _method) { Engine.Send(this, _method, null, false); }
        public void SendMessage(string _method, object _value) { Engine.Send(this, _method, _value, true); }

        public static GameObject Find(string _name)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.name == _name) return go;
            return new GameObject(_name);   // 씬에 있었을 빈 오브젝트
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { if (destroyed) throw new MissingReferenceException(GetType().Name); return m_GameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public bool CompareTag(string _tag) { return m_GameObject.tag == _tag; }
        public void SendMessage(string _method) { gameObject.SendMessage(_method); }
        public void SendMessage(string _method, object _value) { gameObject.SendMessage(_method, _value); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && m_GameObject.activeInHierarchy && m_GameObject.inScene)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator _routine) { return Engine.StartCoroutine(this, _routine, null); }
        public Coroutine StartCoroutine(string _methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), _methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), _methodName);
        }
        public void StopCoroutine(string _methodName) { Engine.coroutines.RemoveAll(c => c.owner == this && c.name == _methodName); }
        public void StopCoroutine(Coroutine _routine) { Engine.coroutines.Remove(_routine); }
        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 position
        {
            get
            {
                if (m_Parent == null) return localPosition;
                Vector3 p = m_Parent.position, s = m_Parent.lossyScale;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
            set
            {
                if (m_Parent == null) { localPosition = value; return; }
                Vector3 p = m_Parent.position, s = m_Parent.lossyScale;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }
        static float Div(float _a, float _b) { return _b == 0 ? 0 : _a / _b; }
        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public void SetParent(Transform _parent, bool _worldPositionStays = true)
        {
            Vector3 world = position;
            GameObject go = m_GameObject;
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Engine.roots.Remove(go);
            m_Parent = _parent;
            if (_parent != null) _parent.children.Add(this);
            else if (!go.isAsset) Engine.roots.Add(go);
            if (_worldPositionStays) position = world;
        }

        public Transform GetChild(int _index)
        {
            while (children.Count <= _index)   // 씬에 있었을 빈 자식
                new GameObject("child" + children.Count).transform.SetParent(this, false);
            return children[_index];
        }

        public Transform Find(string _name)
        {
            foreach (Transform t in children)
                if (t.m_GameObject.name == _name && !t.destroyed) return t;
            return null;
        }

        public void Translate(Vector3 _translation) { position = position + rotation * _translation; }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string _message) : base(_message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
