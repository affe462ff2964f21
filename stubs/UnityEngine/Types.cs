// Stand-in for Unity's value types (Vector2, Vector3, Quaternion, Color, Ray) and static helpers (Mathf, Random).
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float _x, float _y) { x = _x; y = _y; }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 down { get { return new Vector2(0, -1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }
        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
        public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
        public Vector3(float _x, float _y) { x = _x; y = _y; z = 0; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }
        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) { return _a + (_b - _a) * _t; }
        public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDelta)
        {
            Vector3 d = _target - _current;
            float m = d.magnitude;
            return m <= _maxDelta || m == 0 ? _target : _current + d * (_maxDelta / m);
        }
        public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            double r = Math.PI / 360;
            double cx = Math.Cos(_x * r), sx = Math.Sin(_x * r), cy = Math.Cos(_y * r), sy = Math.Sin(_y * r), cz = Math.Cos(_z * r), sz = Math.Sin(_z * r);
            // Unity: Z, X, Y 순서
            return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
                                  (float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
        }
        public static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }
        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                                  _a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
                                  _a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
                                  _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }
        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Quaternion r = _q * new Quaternion(_v.x, _v.y, _v.z, 0) * Inverse(_q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float _r, float _g, float _b, float _a = 1) { r = _r; g = _g; b = _b; a = _a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color Lerp(Color _a, Color _b, float _t)
        {
            return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 _origin, Vector3 _direction) { origin = _origin; direction = _direction; }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Floor(float _f) { return (float)Math.Floor(_f); }
    }

    public static class Random
    {
        static System.Random m_Random = new System.Random();
        public static void InitState(int _seed) { m_Random = new System.Random(_seed); }
        /// <summary> [min, max) </summary>
        public static int Range(int _min, int _max) { return _max <= _min ? _min : m_Random.Next(_min, _max); }
    }
}
