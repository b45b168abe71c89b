/*
 * Holds the shared scene base for console tests and tests of debug-mode features: the timed
 * password, the FPS display, forwarding logs to the console, and debug-only language keys.
 * DebugScene creates the manager and console inactive, sets their private fields, then activates
 * them. Its helpers type through Loop and read the console's last drawn TextArea and TextField.
 * Two static console registries are copied when a test instance is built and written back on
 * Dispose, so converters and command classes added by one test do not reach the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CydaRex.Debugging;
using CydaRex.Debugging.Console;
using CydaRex.Localization;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CydaRex.Tests
{
    /// <summary>A scene with a DebugManager and its DevConsole; restores the console's static registries after each test.</summary>
    public abstract class DebugScene : SceneTest, IDisposable
    {
        /// <summary>
        /// Both registries are private statics reached by reflection. The converter list may be
        /// null, hence the ?. when copying it.
        /// </summary>
        static readonly FieldInfo converterTypes = typeof(DefaultStringConverters).GetField("_converterTypes", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly FieldInfo classes = typeof(DevConsoleCommandClass).GetField("_classes", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// xUnit builds a new instance per test, so these copies capture the registries as they
        /// were before each test ran.
        /// </summary>
        readonly List<Type> savedConverterTypes = ((List<Type>)converterTypes.GetValue(null))?.ToList();
        readonly List<DevConsoleCommandClass> savedClasses = ((List<DevConsoleCommandClass>)classes.GetValue(null)).ToList();

        protected DebugManager manager;
        protected DevConsole console;

        /// <summary>
        /// new hides SceneTest.Dispose. Because DebugScene lists IDisposable again, disposal
        /// through the interface reaches this method. Base cleanup runs first, then the saved lists
        /// replace the live ones.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            converterTypes.SetValue(null, savedConverterTypes);
            classes.SetValue(null, savedClasses);
        }

        /// <summary>Activates a DevConsole named "Console" and a DebugManager using it, debug mode off on start; no frame is run.</summary>
        protected void BuildScene()
        {
            // Each object stays inactive until its private fields are set, so the components start
            // with these values once activated.
            var consoleObject = Inactive("Console", typeof(DevConsole));
            console = Set(consoleObject.GetComponent<DevConsole>(), "_skin", ScriptableObject.CreateInstance<GUISkin>());
            var managerObject = Inactive("DebugManager", typeof(DebugManager));
            manager = Set(managerObject.GetComponent<DebugManager>(), "_devConsole", console);
            Set(manager, "_debugModeOnStart", false);
            consoleObject.SetActive(true);
            managerObject.SetActive(true);
        }

        protected void OpenConsole()
        {
            // The password turns debug mode on, the manager's key opens the console, and one frame
            // runs with it open.
            Loop.Type("debug");
            Loop.Tap(manager._ConsoleKey);
            Loop.Frame();
        }

        /// <summary>Types the line, sends it with Return and runs the frame where the command's output comes.</summary>
        protected static void Send(string line)
        {
            Loop.Type(line);
            Loop.Tap(KeyCode.Return, '\n');
            Loop.Frame();
        }

        /// <summary>
        /// Both read the last text drawn under that control name, so they reflect only frames
        /// already run, and give null if none was drawn.
        /// </summary>
        protected static string Log => Drawn("TextArea");
        protected static string CommandLine => Drawn("TextField");
        static string Drawn(string control) => Loop.DrawnTexts.LastOrDefault(d => d.Key == control).Value;
    }

    public class DebugTests : DebugScene
    {
        [Fact]
        public void PasswordTypedWithinTimerTurnsDebugModeOnAndEndTurnsItOff()
        {
            BuildScene();
            var overlay = new GameObject("Overlay");
            overlay.AddComponent<ActivateOnDebugMode>();
            var changes = new List<bool>();
            Action<bool> onChange = changes.Add;
            // The first frame raises the event with false, since debug mode is off on start, hence
            // the leading false in changes.
            DebugManager.DebugModeChanged += onChange;
            Loop.Frame();
            Assert.False(overlay.activeSelf);

            Loop.Type("deb");
            // A 5 second pause inside the password and the stray "ddebug" both leave debug mode
            // off. "xdeb", a 4 second pause and "ug" turn it on, and the overlay follows.
            Loop.RunFor(5f);
            Loop.Type("ug");
            Loop.Type("ddebug");
            Assert.False(DebugManager.DebugMode);
            Assert.False(overlay.activeSelf);

            Loop.Type("xdeb");
            Loop.RunFor(4f);
            Loop.Type("ug");
            Assert.True(DebugManager.DebugMode);
            Assert.True(overlay.activeSelf);

            // The End key turns debug mode off again, raising the third change.
            Loop.Tap(KeyCode.End);
            Assert.False(DebugManager.DebugMode);
            Assert.False(overlay.activeSelf);
            Assert.Equal(new[] { false, true, false }, changes);
            DebugManager.DebugModeChanged -= onChange;
        }

        [Fact]
        public void ShowFpsWritesRateEverySecondAndFollowsFpsEnabled()
        {
            BuildScene();
            var text = new GameObject("Fps").AddComponent<Text>();
            var showFps = text.gameObject.AddComponent<TPShowFPS>();
            var tmp = new GameObject("FpsTmp").AddComponent<TextMeshProUGUI>();
            tmp.gameObject.AddComponent<TPShowFPS>();

            // At 0.025 s frames nothing is written in the first second. Two more frames pass the
            // mark and write the rate in both Text and TextMeshPro.
            Loop.RunFor(1f, 0.025f);
            Assert.Equal(string.Empty, text.text);
            Loop.Frames(2, 0.025f);
            Assert.Matches(@"^\d\d\.\d\dFPS \(\d+\.\dms\)$", text.text);
            Assert.Equal(text.text, tmp.text);
            string first = text.text;
            // The text holds for 0.9 s. After four more 0.03 s frames it reads 1 / 0.03 = 33.33
            // FPS and 30.0 ms.
            Loop.RunFor(0.9f, 0.03f);
            Assert.Equal(first, text.text);
            Loop.Frames(4, 0.03f);
            Assert.Equal("33.33FPS (30.0ms)", text.text);
            Assert.Equal(text.text, tmp.text);

            // FpsEnabled switches off the TPShowFPS component and both text components, and
            // turning it back on re-enables the texts.
            DebugManager.FpsEnabled = false;
            Assert.False(showFps.enabled);
            Assert.False(text.enabled);
            Assert.False(tmp.enabled);
            DebugManager.FpsEnabled = true;
            Assert.True(text.enabled);
            Assert.True(tmp.enabled);
        }

        [Fact]
        public void TPDebugErrorsAlwaysReachConsoleOtherLogsOnlyWhenForwardingAll()
        {
            BuildScene();
            OpenConsole();
            // An error reaches the console without forwarding, while this warning and plain log do
            // not.
            TPDebug.LogError("boom");
            TPDebug.LogWarning("careful");
            TPDebug.Log("note");
            Loop.Frame();
            Assert.EndsWith("<color=red><b>Error:</b></color> boom\n", Log);

            Send("ForwardAllLogsToDevConsole true");
            TPDebug.LogWarning("careful");
            TPDebug.Log("note");
            Loop.Frame();
            // After forwarding is on, a warning gets the yellow prefix and a plain log none. A
            // frame runs first so the new output is drawn.
            Assert.EndsWith("> ForwardAllLogsToDevConsole true\n<color=yellow>Warning:</color> careful\nnote\n", Log);
        }

        [Fact]
        public void DebugInputsChangeLanguageOnlyInDebugMode()
        {
            // The localizer settings are registered as a resource before the scene is built.
            Loop.AddResource("Loc/Loc_Settings", ScriptableObject.CreateInstance<LocalizerSettings>());
            BuildScene();
            new GameObject("Inputs").AddComponent<CydaRexDebugInputs>();
            var logged = new List<string>();
            Application.LogCallback onLog = (condition, stackTrace, type) => logged.Add(condition);
            Application.logMessageReceivedThreaded += onLog;
            try
            {
                // Outside debug mode KeypadPlus leaves English. With the console open it moves to
                // French and KeypadMinus back, each change echoed in the console and logged once.
                Loop.Tap(KeyCode.KeypadPlus);
                Assert.Equal("English", Localizer.language);

                OpenConsole();
                Loop.Tap(KeyCode.KeypadPlus);
                Assert.Equal("French", Localizer.language);
                Loop.Tap(KeyCode.KeypadMinus);
                Assert.Equal("English", Localizer.language);
                Assert.EndsWith("French\nEnglish\n", Log);
                Assert.Equal(new[] { "Language has changed => French", "Language has changed => English" }, logged.Where(l => l.StartsWith("Language")));
            }
            finally { Application.logMessageReceivedThreaded -= onLog; }
        }
    }
}
