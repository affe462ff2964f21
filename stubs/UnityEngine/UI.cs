// Stand-in for UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.SceneManagement:
// UI components keep their values (nothing is drawn); events call their listeners; scenes are built by play.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    public abstract class UnityEventBase
    {
        /// <summary> 런타임 리스너 수 (play가 버튼을 누를 때 봄) </summary>
        public abstract int listenerCount { get; }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public override int listenerCount { get { return m_Calls.Count; } }
        public void AddListener(UnityAction _call) { m_Calls.Add(_call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public override int listenerCount { get { return m_Calls.Count; } }
        public void AddListener(UnityAction<T0> _call) { m_Calls.Add(_call); }
        public void Invoke(T0 _arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(_arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_Current;
        public static EventSystem current { get { return m_Current ?? (m_Current = new EventSystem()); } }
        /// <summary> 터치는 UI 위가 아니라 필드에 (UI 버튼은 play의 press로 누름) </summary>
        public bool IsPointerOverGameObject(int _pointerId) { return false; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour { public Color color = Color.white; }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
    public class Text : MaskableGraphic { public string text = ""; }

    public class Selectable : UIBehaviour { }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class InputField : Selectable { public string text = ""; }

    public class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect { }
    public class Outline : Shadow { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string active = "";

        /// <summary> 씬을 만드는 코드 등록 (play) </summary>
        public static void Register(string _scene, Action _build) { builders[_scene] = _build; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        /// <summary> 프레임 끝에 로드 </summary>
        public static void LoadScene(string _scene) { Engine.pendingScene = _scene; }
    }
}
