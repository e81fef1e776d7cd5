using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: turns a typed command into a tap, a key, touches or waiting, runs a frame, then prints
/// the current screen and every active non-empty Text in the scene.
/// </summary>
public static class Host
{
    public const float FRAME = 1 / 60f;

    /// <summary>
    /// What grants what the store sells: no button is bound to these, only the game's own code calls them.
    /// </summary>
    static readonly string[] refused =
    {
        "IAPInterface.PurchaseConfirmed", "GameFlowService.PurchaseOK", "GameFlowService.AddDiamonds",
        "GameFlowService.Unlock", "GameFlowService.Load"
    };

    public static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;

        switch (words[0])
        {
            case "wait":
                Stopwatch clock = Stopwatch.StartNew();
                double last = 0;
                while (clock.Elapsed.TotalSeconds < double.Parse(words[1], CultureInfo.InvariantCulture))
                {
                    Thread.Sleep(10);
                    double now = clock.Elapsed.TotalSeconds;
                    PlayerLoop.RunFrame((float)(now - last));
                    last = now;
                }
                PrintScreen();
                return;
            case "key":
                Input.pressedButton = words[1];
                break;
            case "touch":
                Input.touches = new Touch[(words.Length - 2) / 2];
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    Input.touches[i].phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[1]);
                    Input.touches[i].position = new Vector2(Number(words[2 + 2 * i]), Number(words[3 + 2 * i]));
                }
                break;
            default:
                Call(words);
                break;
        }
        PlayerLoop.RunFrame(FRAME);
        PrintScreen();
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Type.Method args: a tap on a button bound to that public method of the scene's component of that
    /// type, or a call of the type's static method.
    /// </summary>
    static void Call(string[] words)
    {
        int dot = words[0].LastIndexOf('.');
        Type type = dot > 0 ? GameType(words[0].Substring(0, dot)) : null;
        string[] args = words.Skip(1).ToArray();
        MethodInfo method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == words[0].Substring(dot + 1) && !m.IsSpecialName && !m.IsGenericMethod
                && m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length)
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null)
        {
            Console.WriteLine("No such command: " + words[0]);
            return;
        }
        if (refused.Contains(words[0]))
        {
            Console.WriteLine("Refused: " + words[0] + " is called only by the game's own code");
            return;
        }

        try
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
            object result = method.Invoke(method.IsStatic ? null : SceneBuilder.Find(type), values);
            if (method.ReturnType != typeof(void))
                Console.WriteLine(result);
        }
        catch (TargetInvocationException e)
        {
            UnityEngine.Debug.LogError(e.InnerException);
        }
    }

    /// <summary>
    /// One of the game's own types (they have no namespace), not the engine's or the store's.
    /// </summary>
    static Type GameType(string name)
    {
        Type type = typeof(Game).Assembly.GetType(name);
        return type != null && type.Namespace == null ? type : null;
    }

    static object Convert(string arg, Type type)
    {
        if (arg.StartsWith("@"))
            return FindLevel(arg.Substring(1));
        if (type == typeof(object))
        {
            bool flag;
            float number;
            if (bool.TryParse(arg, out flag))
                return flag;
            if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return arg;
        }
        if (type.IsEnum)
            return Enum.Parse(type, arg);
        if (type == typeof(Type))
            return GameType(arg);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The level whose stage or _id is id in the device's level lists, else on the server.
    /// </summary>
    static PW_Level FindLevel(string id)
    {
        foreach (LIST_LEVEL_TYPE type in Enum.GetValues(typeof(LIST_LEVEL_TYPE)))
        {
            PW_Level level = Data.instance.FindListLevels(type).levels.Find(l => l._id == id || l.campaign == id);
            if (level != null)
                return level;
        }
        return GoogleCloudInterface.instance.FindLevel(id);
    }

    public static void PrintScreen()
    {
        Console.WriteLine("[" + (Process.stateProcess == null ? "-" : Process.stateProcess.GetType().Name) + "]");
        foreach (GameObject root in PlayerLoop.Roots())
            PrintTexts(root);
    }

    static void PrintTexts(GameObject go)
    {
        if (!go.activeInHierarchy)
            return;
        Text text = go.GetComponent<Text>();
        if (text != null && text.text != string.Empty)
            Console.WriteLine(go.name + ": " + text.text);
        for (int i = 0; i < go.transform.childCount; i++)
            PrintTexts(go.transform.GetChild(i).gameObject);
    }
}
