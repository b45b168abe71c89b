// The host's part, as a scene file and the engine would play it: a DebugManager with its DevConsole,
// an FPS label and a localized label. It types the debug password, opens the console, then types each
// line of standard input into the console's command line, sends it with Return and prints the text the
// console's log gained. At the end of input it prints the FPS label and the localized label.
using System;
using System.Linq;
using CydaRex;
using CydaRex.Debugging;
using CydaRex.Debugging.Console;
using CydaRex.Localization;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        Loop.Reset();

        var consoleObject = new GameObject("Console");
        consoleObject.SetActive(false);
        var console = consoleObject.AddComponent<DevConsole>();
        SetField(console, "_skin", ScriptableObject.CreateInstance<GUISkin>());

        var managerObject = new GameObject("DebugManager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<DebugManager>();
        SetField(manager, "_devConsole", console);
        SetField(manager, "_debugModeOnStart", false);

        var fps = new GameObject("FPS");
        fps.SetActive(false);
        var fpsLabel = fps.AddComponent<Text>();
        fps.AddComponent<TPShowFPS>();

        var title = new GameObject("Title");
        title.SetActive(false);
        var titleLabel = title.AddComponent<TextMeshProUGUI>();
        titleLabel.text = "Hello";
        title.AddComponent<LocalizedLabel>();

        foreach (var go in new[] { consoleObject, managerObject, fps, title }) go.SetActive(true);
        Loop.Frame();

        Loop.Type(manager._DebugModePassword);
        Loop.Tap(manager._ConsoleKey);
        Loop.Frames(2);
        string shown = string.Empty;
        Console.Write(NewLogText(ref shown));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Loop.Type(line);
            Loop.Tap(KeyCode.Return, '\n');
            Loop.Frames(2);
            Console.Write(NewLogText(ref shown));
        }

        Loop.RunFor(1.1f);
        Console.WriteLine("FPS label: " + fpsLabel.text);
        Console.WriteLine("Localized label: " + titleLabel.text);
        return 0;
    }

    // The part of the console's log, as last drawn, that was not printed yet.
    static string NewLogText(ref string shown)
    {
        string log = Loop.DrawnTexts.LastOrDefault(d => d.Key == "TextArea").Value ?? string.Empty;
        string added = log.StartsWith(shown, StringComparison.Ordinal) ? log.Substring(shown.Length) : log;
        shown = log;
        return added;
    }

    // Sets a serialized field, as the scene file would.
    static void SetField(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null) { info.SetValue(target, value); return; }
        }
    }
}
