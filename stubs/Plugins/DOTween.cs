// Stand-in for the DOTween plug-in (DG.Tweening): tweens that move over game time (Time.deltaTime) and call OnComplete,
// and the scene's DOTweenAnimation component.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InExpo, OutQuad }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action<float> apply;
        internal UnityEngine.Object target;

        internal Tween Start()
        {
            Engine.tickers.Add(Tick);
            return this;
        }

        bool Tick(float _dt)
        {
            if (!target) return true;
            elapsed += _dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(Evaluate(t));
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }

        float Evaluate(float _t)
        {
            switch (ease)
            {
                case Ease.Linear: return _t;
                case Ease.InExpo: return _t == 0 ? 0 : (float)Math.Pow(2, 10 * (_t - 1));
                default: return 1 - (1 - _t) * (1 - _t);
            }
        }
    }

    public class Tweener : Tween { }
    public class Sequence : Tween { }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T _tween, Ease _ease) where T : Tween { _tween.ease = _ease; return _tween; }
        public static T OnComplete<T>(this T _tween, TweenCallback _action) where T : Tween { _tween.onComplete = _action; return _tween; }

        internal static T Make<T>(UnityEngine.Object _target, float _duration, Action<float> _apply) where T : Tween, new()
        {
            T tween = new T { target = _target, duration = _duration, apply = _apply };
            tween.Start();
            return tween;
        }

        public static Tweener DOMove(this Transform _t, Vector3 _end, float _duration)
        {
            Vector3 from = _t.position;
            return Make<Tweener>(_t, _duration, k => _t.position = Vector3.Lerp(from, _end, k));
        }

        public static Tweener DOLocalMoveX(this Transform _t, float _end, float _duration)
        {
            float from = _t.localPosition.x;
            return Make<Tweener>(_t, _duration, k => _t.localPosition = new Vector3(from + (_end - from) * k, _t.localPosition.y, _t.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform _t, float _end, float _duration)
        {
            float from = _t.localPosition.y;
            return Make<Tweener>(_t, _duration, k => _t.localPosition = new Vector3(_t.localPosition.x, from + (_end - from) * k, _t.localPosition.z));
        }

        /// <summary> 끝점까지 직선 이동 + 점프 높이만큼의 포물선 </summary>
        public static Sequence DOJump(this Transform _t, Vector3 _end, float _jumpPower, int _numJumps, float _duration)
        {
            Vector3 from = _t.position;
            return Make<Sequence>(_t, _duration, k =>
            {
                float phase = (k * _numJumps) % 1f;
                _t.position = Vector3.Lerp(from, _end, k) + new Vector3(0, _jumpPower * 4 * phase * (1 - phase), 0);
            });
        }

        public static Tweener DOColor(this SpriteRenderer _r, Color _end, float _duration)
        {
            Color from = _r.color;
            return Make<Tweener>(_r, _duration, k => _r.color = Color.Lerp(from, _end, k));
        }
    }

    /// <summary> 씬의 애니메이션: 켜질 때마다 duration 초 돌고, 끝나면 onComplete (인스펙터의 이벤트) </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        public UnityEvent onComplete = new UnityEvent();
        Tween m_Tween;

        void OnEnable()
        {
            Tween tween = null;
            tween = m_Tween = TweenExtensions.Make<Tweener>(this, duration, k => { }).OnComplete(() => { if (m_Tween == tween) onComplete.Invoke(); });
        }

        void OnDisable() { m_Tween = null; }
    }
}
