/*
 * Runs the game scripts headlessly from a console in place of the Unity player. Main takes the
 * billing number from the first argument, then reads commands line by line, runs each one and
 * prints a one-line summary of the screen. Start sends the billing number to a new Initialize
 * object before the first scene load. Load recreates the PayControl and GemsText objects after
 * every scene load and then runs one frame. The static Pay and Balances fields are replaced on
 * each Load and are read by Command and Screen, so Start must run before either of them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 宿主示例：代替 Unity 播放器建立场景对象、运行帧、传递按钮点击
/// </summary>
public static class Host
{
    /// <summary>
    /// 场景中的按钮
    /// </summary>
    static readonly string[] buttons = { "pay", "OnClickExitTactics2", "OnClickExitTactics3", "OnClickExitTactics4" };

    public static PayControl Pay;

    public static GemsText Balances;

    /// <summary>
    /// 启动：SDK 发送计费点，然后加载主场景
    /// </summary>
    public static void Start(string billingNum)
    {
        // AddComponent has already run Awake when the message arrives. The load that follows
        // removes this object unless it has been marked to be kept, and the tests expect it to
        // stay.
        new GameObject("Initialize").AddComponent<Initialize>().gameObject.SendMessage("SetBillingNum", billingNum);
        Load("MainScene");
    }

    /// <summary>
    /// 加载场景，建立场景中的对象，然后运行一帧
    /// </summary>
    public static void Load(string scene)
    {
        // The scene load clears every object that is not kept, so PayControl and GemsText must be
        // created after it or they would be removed at once.
        SceneManager.LoadScene(scene);
        Pay = new GameObject("PayControl").AddComponent<PayControl>();
        Pay._text = new Text();
        Pay.Tactics2 = Panels("Tactics2");
        Pay.Tactics3 = Panels("Tactics3");
        Pay.Tactics4 = Panels("Tactics4");
        Balances = new GameObject("GemsText").AddComponent<GemsText>();
        Balances._CoinText = new Text();
        Balances._GemsText = new Text();
        // One frame runs Start once and then Update on every active component, so the new objects
        // react before control returns.
        PlayerLoop.Frame();
    }

    /// <summary>
    /// 金币礼包、宝石礼包、幸运礼包三个面板，初始隐藏
    /// </summary>
    static GameObject[] Panels(string name)
    {
        // The panels are named like "Tactics3[1]", with indexes 0 to 2, and Screen reports these
        // names.
        GameObject[] panels = Enumerable.Range(0, 3).Select(i => new GameObject(name + "[" + i + "]")).ToArray();
        Array.ForEach(panels, panel => panel.SetActive(false));
        return panels;
    }

    public static void Wait(float seconds)
    {
        // Seconds are turned into whole frames, so "wait 0.5" at a frame time of 1/64 runs 32
        // frames.
        double frames = Math.Round(seconds / Time.deltaTime);
        for (int frame = 0; frame < frames; frame++)
        {
            PlayerLoop.Frame();
        }
    }

    /// <summary>
    /// 执行一行命令
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ');
        // Only MainScene and Store are accepted; any other scene name is reported as unknown.
        if (words.Length == 2 && words[0] == "load" && (words[1] == "MainScene" || words[1] == "Store"))
        {
            Load(words[1]);
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
        {
            Wait(seconds);
        }
        else if (words.Length == 2 && buttons.Contains(words[0]) && int.TryParse(words[1], out int number)
            && number >= 1 && number <= (words[0] == "pay" ? 7 : 3))
        {
            // The command word is also the method name, and one frame follows so that Update sees
            // the result.
            Pay.gameObject.SendMessage(words[0], number);
            PlayerLoop.Frame();
        }
        else
        {
            // Input is split on single spaces, so a double space adds an empty word and the line
            // is rejected.
            Console.WriteLine("unknown command: " + line);
        }
    }

    /// <summary>
    /// 屏幕上显示的内容
    /// </summary>
    public static string Screen()
    {
        // Lists the active panels in the order Tactics2, Tactics3, Tactics4; the list is empty
        // when no panel is shown.
        string[] gifts = Pay.Tactics2.Concat(Pay.Tactics3).Concat(Pay.Tactics4).Where(p => p.activeSelf).Select(p => p.name).ToArray();
        return SceneManager.GetActiveScene().name + " | coins " + Balances._CoinText.text + " | gems " + Balances._GemsText.text
            + " | message " + Pay._text.text + " | gifts " + string.Join(" ", gifts);
    }

    static void Main(string[] args)
    {
        // The billing number must be given as the first command-line argument.
        Start(args[0]);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
            Console.WriteLine(Screen());
        }
    }
}
