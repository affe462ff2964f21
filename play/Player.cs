// 시작 프로그램: 씬을 등록하고 LogoScene을 연 뒤, 표준 입력의 명령(한 줄에 하나)으로 프레임을 돌리고
// 터치/버튼/입력을 넣는다. 씬 로드와 Debug.Log는 스탠드인이 출력하고, 알림/팝업 글은 나타날 때 여기서 출력한다.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Program
    {
        public static void Main()
        {
            Player player = new Player();
            player.Start();
            string line;
            while (!player.Quitted && (line = Console.ReadLine()) != null)
                player.Run(line);
            if (!player.Quitted) player.Run("quit");   // 입력이 끝나면 앱을 닫은 것처럼
        }
    }

    /// <summary>
    /// 명령 해석기 (play와 테스트가 같이 씀).
    /// frames N | wait SECONDS | tap [x y] | escape | press NAME [Handler] | type NAME TEXT | show NAME |
    /// res | buy PRODUCTID | pause | resume | quit.
    /// NAME은 씬 오브젝트 이름, '/'로 자식을 이어 쓴다 (숫자 = 자식 번호, 아니면 자식 이름): unitmenu_content/3/0/2
    /// </summary>
    public class Player
    {
        public TextWriter Out = Console.Out;
        public bool Quitted { get; private set; }

        // 나타날 때 출력하는 것: (패널, 글) — 패널이 켜지거나, 켜진 채 글이 바뀌면
        static readonly Dictionary<string, string[][]> watches = new Dictionary<string, string[][]>
        {
            { "LogoScene", new[] { new[] { null, "loading_txt" }, new[] { "popuppanel", null } } },
            { "LobbyScene", new[] { new[] { "alarmpopup", "alarm_txt" }, new[] { "popuppanel", "popup_txt" }, new[] { "simplepanel", "simple_txt" } } },
            { "GameScene", new[] { new[] { "alarmpopup", "alarm_txt" }, new[] { "popuppanel", "popup_txt" }, new[] { "pausepanel", null },
                                   new[] { "resultpanel", null } } },
        };
        readonly Dictionary<string, string> shown = new Dictionary<string, string>();
        string watchedScene;

        /// <summary> 씬 등록, LogoScene 열기, 첫 프레임 </summary>
        public void Start()
        {
            Scenes.Register();
            SceneManager.LoadScene("LogoScene");
            Engine.Frame();     // 프레임 끝에 LogoScene이 만들어진다 (Awake)
            Step();             // Start, 첫 Update
        }

        public void Run(string _line)
        {
            string[] a = _line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            try
            {
                switch (a[0])
                {
                    case "frames":
                        for (int i = 0, n = a.Length > 1 ? int.Parse(a[1]) : 1; i < n; i++) Step();
                        break;
                    case "wait":
                        Wait(Float(a, 1, 1));
                        break;
                    case "tap":
                        Vector3 pos = new Vector3(Float(a, 1, 0), Float(a, 2, 0), 0);
                        Input.Feed(true, false, pos);
                        Step();
                        Input.Feed(false, true, pos);
                        Step();
                        break;
                    case "escape":
                        Input.FeedEscape();
                        Step();
                        break;
                    case "press":
                        Need(a, 2);
                        Press(a[1], a.Length > 2 ? a[2] : "OnButtonDown");
                        break;
                    case "type":
                        Need(a, 2);
                        Resolve(a[1]).GetComponent<InputField>().text = Rest(_line, 2);
                        break;
                    case "show":
                        Need(a, 2);
                        Show(a[1]);
                        break;
                    case "res":
                        MyObject c = MyObject.myChar;
                        Out.WriteLine("gold " + (float)c.money + " hearts " + (float)c.heart + " cubics " + (float)c.cubic + " tickets " + (float)c.coupon);
                        break;
                    case "buy":
                        Need(a, 2);
                        StoreController.InitiatePurchase(a[1]);
                        Step();
                        break;
                    case "pause":
                        Engine.Pause(true);
                        Watch();
                        break;
                    case "resume":
                        Engine.Pause(false);
                        Step();
                        break;
                    case "quit":
                        Engine.Quit();
                        Quitted = true;
                        break;
                    default:
                        Out.WriteLine("? unknown command: " + a[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Out.WriteLine("! " + _line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
            }
        }

        // ---------------------------------------------------------------- 명령

        /// <summary> 한 프레임 + 알림 확인 </summary>
        void Step()
        {
            Engine.Frame();
            Watch();
        }

        /// <summary> 게임 시간으로 _seconds 초 (x2면 프레임이 적게 든다) </summary>
        void Wait(float _seconds)
        {
            float start = Time.time;
            int limit = (int)(_seconds / Engine.FrameTime) * 20 + 10;
            for (int i = 0; Time.time - start < _seconds - 1e-4f; i++)
            {
                if (i >= limit) { Out.WriteLine("(game time is stopped: timeScale " + Time.timeScale + ")"); return; }
                Step();
            }
        }

        /// <summary> 버튼의 onClick (리스너가 있으면), 아니면 EventTrigger, 아니면 씬 매니저의 핸들러(오브젝트) </summary>
        void Press(string _name, string _handler)
        {
            GameObject go = Resolve(_name);
            Button button = Peek<Button>(go);
            EventTrigger trigger = Peek<EventTrigger>(go);
            if (button != null && button.onClick.listenerCount > 0)
                button.onClick.Invoke();
            else if (trigger != null && trigger.triggers.Count > 0)
            {
                foreach (EventTrigger.Entry e in trigger.triggers.ToArray())
                    e.callback.Invoke(new BaseEventData());
            }
            else
            {
                MonoBehaviour m = Scenes.Manager;
                if (!m) throw new InvalidOperationException("no scene manager in " + SceneManager.GetActiveScene().name);
                MethodInfo h = m.GetType().GetMethod(_handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                                     null, new[] { typeof(GameObject) }, null);
                if (h == null) throw new MissingMethodException(m.GetType().Name + "." + _handler + "(GameObject)");
                h.Invoke(m, new object[] { go });
            }
            Step();
        }

        void Show(string _name)
        {
            GameObject go = Resolve(_name);
            Text text = Peek<Text>(go);
            InputField field = Peek<InputField>(go);
            string s = _name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "active (parent off)" : "inactive");
            if (text != null) s += " \"" + text.text + "\"";
            else if (field != null) s += " input \"" + field.text + "\"";
            Image image = Peek<Image>(go);
            if (image != null && image.sprite != null) s += " sprite " + image.sprite.name;
            Out.WriteLine(s);
        }

        /// <summary> 알림/팝업이 나타나거나 글이 바뀌면 출력 </summary>
        void Watch()
        {
            string scene = SceneManager.GetActiveScene().name;
            if (scene != watchedScene) { shown.Clear(); watchedScene = scene; }
            if (!watches.TryGetValue(scene, out string[][] list)) return;
            foreach (string[] w in list)
            {
                GameObject panel = w[0] == null ? null : GameObject.Find(w[0]);
                string key = w[0] ?? w[1];
                string now = null;
                if (panel == null || panel.activeInHierarchy)
                    now = w[1] == null ? "shown" : GameObject.Find(w[1]).GetComponent<Text>().text;
                shown.TryGetValue(key, out string before);
                if (now != null && now != before)
                    Out.WriteLine("[" + key + "] " + now);
                shown[key] = now;
            }
        }

        // ---------------------------------------------------------------- 도움

        /// <summary> 이름 (씬 오브젝트) 뒤에 /자식번호 또는 /자식이름 </summary>
        static GameObject Resolve(string _path)
        {
            string[] parts = _path.Split('/');
            GameObject go = GameObject.Find(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                Transform t = go.transform;
                Transform next = int.TryParse(parts[i], out int n)
                    ? (n >= 0 && n < t.childCount ? t.GetChild(n) : null)
                    : t.Find(parts[i]);
                if (next == null) throw new ArgumentException("no child " + parts[i] + " under " + go.name);
                go = next.gameObject;
            }
            return go;
        }

        /// <summary> 붙어 있는 컴포넌트만 (GetComponent는 UI 컴포넌트를 만들어 버린다) </summary>
        static T Peek<T>(GameObject _go) where T : Component
        {
            return _go.TryGetComponent(out T c) ? c : null;
        }

        static float Float(string[] _a, int _i, float _default)
        {
            return _a.Length > _i ? float.Parse(_a[_i], CultureInfo.InvariantCulture) : _default;
        }

        static void Need(string[] _a, int _n)
        {
            if (_a.Length < _n) throw new ArgumentException("needs " + (_n - 1) + " argument(s)");
        }

        /// <summary> _n번째 낱말부터 줄 끝까지 (띄어쓰기 그대로) </summary>
        static string Rest(string _line, int _n)
        {
            string s = _line.TrimStart();
            for (int i = 0; i < _n; i++)
            {
                int sp = s.IndexOfAny(new[] { ' ', '\t' });
                s = sp < 0 ? "" : s.Substring(sp).TrimStart();
            }
            return s;
        }
    }
}
