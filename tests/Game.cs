// 테스트용: play가 만드는 씬으로 게임을 새 저장 폴더에서 시작하고, 명령의 출력을 돌려준다.
using System;
using System.IO;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    readonly Player player = new Player();
    readonly StringWriter output = new StringWriter();

    /// <summary> 빈 저장으로 (또는 _prepare로 저장을 만든 뒤) 시작해 로비까지 </summary>
    public Game(Action _prepare = null, bool _toLobby = true)
    {
        Environment.SetEnvironmentVariable("MIXDEFENCE_SAVE", Path.Combine(Path.GetTempPath(), "mixdefence-test-" + Guid.NewGuid().ToString("N")));
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
        player.Out = output;
        _prepare?.Invoke();
        player.Start();
        if (_toLobby) Run("tap", "frames 3");
    }

    public static MyObject My { get { return MyObject.myChar; } }
    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary> 명령들을 돌리고 그동안의 출력 </summary>
    public string Run(params string[] _lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in _lines) player.Run(line);
        return output.ToString();
    }

    public static string Text(string _name) { return GameObject.Find(_name).GetComponent<Text>().text; }
    public static bool Active(string _name) { return GameObject.Find(_name).activeInHierarchy; }
}
