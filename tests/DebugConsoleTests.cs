/*
 * Tests the developer console: opening and closing it by key, and running built-in, property and
 * attribute-registered commands. They also cover history and autocomplete browsing, argument
 * parsing, command naming, string converters and the circular list. Scene tests drive the
 * simulated input loop and read back the text the console last drew. Parsing, autocomplete,
 * converter lookup and CircularList are called directly. Turret supplies the attributed commands.
 * Crane, Hoist, Yard.Crane and the Part types with their two converters exercise naming and
 * converter rules.
 */
using System.Collections.Generic;
using System.Linq;
using CydaRex.Debugging.Console;
using StandIn;
using UnityEngine;
using Xunit;

namespace CydaRex.Tests
{
    /// <summary>
    /// Enum parameter of Fire. The tests expect "angry" to convert to Angry and the name to be
    /// offered by autocomplete.
    /// </summary>
    public enum Mood { Calm, Angry }

    /// <summary>Console commands the tests register through DebugManager.RegisterAssemblyCommands.</summary>
    public class Turret : MonoBehaviour
    {
        /// <summary>
        /// The first console argument names the Turret object, then count, loud and mood follow.
        /// Defaults fill the omitted trailing ones, so 1 to 3 parameters are accepted.
        /// </summary>
        [DevConsoleCommand]
        string Fire(int count, bool loud = false, Mood mood = Mood.Calm) => name + " fired " + count + (loud ? " loudly " : " ") + mood;

        // The explicit "--1" is registered first, so the third overload, first numbered "--1" too, gets "--2".
        [DevConsoleCommand(Specifier = "1")]
        static string Ping() => "first";
        /// <summary>
        /// Without a specifier, overloads are told apart by their arguments, so "Ping 3" runs this
        /// int overload.
        /// </summary>
        [DevConsoleCommand]
        static string Ping(int n) => "second";
        [DevConsoleCommand]
        static string Ping(string s) => "third";
    }

    // Plain types for the rule tests (no console attributes, so registering the assembly ignores them).
    public class Crane { public void Lift() { } }
    /// <summary>
    /// A second class with a Lift method, so two commands share the short name Lift.
    /// </summary>
    public class Hoist { public void Lift() { } }
    public class Part : MonoBehaviour { }
    /// <summary>
    /// SubPart and Gauge both derive from Part, so lookup must choose between a subclass-wide
    /// converter and an exact one.
    /// </summary>
    public class SubPart : Part { }
    public class Gauge : Part { }

    /// <summary>
    /// Covers Part and, through CanConvertSubClass, every subclass. Both converters fail on
    /// purpose, because only which one is chosen is tested.
    /// </summary>
    [CanConvertTo(typeof(Part), CanConvertSubClass = true)]
    public class PartConverter : StringConverter
    {
        public override bool TryConvert(string value, out object result) { result = null; return false; }
    }

    /// <summary>
    /// Registered for Gauge only. The lookup test expects it to win over PartConverter for Gauge.
    /// </summary>
    [CanConvertTo(typeof(Gauge))]
    public class GaugeConverter : StringConverter
    {
        public override bool TryConvert(string value, out object result) { result = null; return false; }
    }

    public class DebugConsoleTests : DebugScene
    {
        [Fact]
        public void ConsoleKeyOpensCommandLineRunningBuiltInAndPropertyCommands()
        {
            BuildScene();
            // The password enables debug mode. Under the default language only back-quote then
            // toggles the console, and the quote key does nothing.
            Loop.Type("debug");
            Loop.Tap(KeyCode.Quote);
            Assert.False(console.Visible);
            Loop.Tap(KeyCode.BackQuote);
            Assert.True(console.Visible);
            Loop.Frame();
            Loop.Type("Hel");
            Assert.Equal("Hel", CommandLine);
            // Typing p completes the line to Help, and Send runs it. The log starts with the
            // greeting and the echoed command. Plain Help lists hotkeys but not commands, while
            // Help --all adds commands with colored signatures.
            Send("p");
            Assert.StartsWith("Use the command \"Help\" for basic hotkeys\n> Help\n", Log);
            Assert.Contains("--- Hotkeys ---", Log);
            Assert.DoesNotContain("--- Commands ---", Log);

            Send("Clear");
            Assert.Equal(string.Empty, Log);
            Send("Help --all");
            Assert.Contains("--- Commands ---", Log);
            Assert.Contains("<color=#4EC9B0>DevConsole</color>.Height { ", Log);
            Send("Clear");
            Send("Help Width");
            // Alpha -1 is expected to read back as 0 and Width 3 as 1, both clamped into 0..1,
            // while Height keeps 0.25.
            Send("Alpha Console -1");
            Send("Alpha Console");
            Send("Width Console 3");
            Send("Width Console");
            Send("Height Console 0.25");
            Send("Height Console");
            // This property takes no target object argument, unlike Alpha, Width and Height, which
            // name the console object.
            Send("ForwardAllLogsToDevConsole true");
            Send("ForwardAllLogsToDevConsole");
            Assert.Equal("> Help Width\n<color=#569CD6>float</color> <color=#4EC9B0>DevConsole</color>.Width { <color=#569CD6>get</color>; <color=#569CD6>set</color>; }\n"
                + "> Alpha Console -1\n> Alpha Console\n0\n> Width Console 3\n> Width Console\n1\n> Height Console 0.25\n> Height Console\n0.25\n"
                + "> ForwardAllLogsToDevConsole true\n> ForwardAllLogsToDevConsole\nTrue\n", Log);

            Send("Hide");
            Assert.False(console.Visible);
            Loop.Tap(KeyCode.BackQuote);
            Assert.True(console.Visible);
            // F2 closes the console as the Hide command does.
            Loop.Tap(KeyCode.F2);
            Assert.False(console.Visible);
        }

        [Fact]
        public void TypingIntoTheCommandLineNeverMatchesAnUnsetCloseKey()
        {
            BuildScene();
            OpenConsole();
            // With CloseKey set to None, typing a character must not be taken as the close key.
            console.CloseKey = KeyCode.None;
            Loop.Type("?");
            Assert.True(console.Visible);
        }

        [Fact]
        public void FrenchSystemLanguageMakesQuoteTheConsoleKey()
        {
            // The language is set before BuildScene, so the manager starts under it. Quote then
            // opens the console and back-quote does not.
            Application.systemLanguage = SystemLanguage.French;
            BuildScene();
            Loop.Type("debug");
            Loop.Tap(KeyCode.BackQuote);
            Assert.False(console.Visible);
            Loop.Tap(KeyCode.Quote);
            Assert.True(console.Visible);
        }

        [Fact]
        public void RegisteredCommandsRunWithConvertedArgumentsOrSayWhyNot()
        {
            BuildScene();
            new GameObject("T1").AddComponent<Turret>();
            manager.RegisterAssemblyCommands();
            OpenConsole();
            Send("Clear");
            // T1 is the object name that Fire takes as its target. "angry" becomes Angry, and
            // omitted arguments use their defaults.
            Send("Fire T1 2 true angry");
            Send("Fire T1 1");
            Send("Ping 3");
            Assert.Equal("> Fire T1 2 true angry\nT1 fired 2 loudly Angry\n> Fire T1 1\nT1 fired 1 Calm\n> Ping 3\nsecond\n", Log);

            // Errors in order: no target given, an unknown object name, too few parameters (the
            // target is not counted, so "Fire T1" reports 0), and a value that is not an int.
            Send("Fire");
            Assert.EndsWith("<color=red>Error</color> : an instance of <b>CydaRex.Tests.Turret</b> is needed\n", Log);
            Send("Fire Nobody 1");
            Assert.EndsWith("<color=red>Error</color> : target <b>Nobody</b> cannot be converted to <b>CydaRex.Tests.Turret</b>\n", Log);
            Send("Fire T1");
            Assert.EndsWith("<color=red>Error</color> : parameters' count is <b>0</b> but the function need between <b>1</b> and <b>3</b>\n", Log);
            Send("Fire T1 two");
            Assert.EndsWith("<color=red>Error</color> : parameter <b>two</b> cannot be converted to <b>System.Int32</b>\n", Log);
            // --1 selects the explicitly numbered overload and --2 the string overload. "x" would
            // not convert to int anyway.
            Send("Ping --1");
            Send("Ping --2 x");
            Assert.EndsWith("> Ping --1\nfirst\n> Ping --2 x\nthird\n", Log);
            var unheard = new DevConsoleCommandsManager();
            unheard.RegisterAssemblyCommands(typeof(Turret).Assembly);
            // A standalone manager returns an empty string for an unknown command rather than
            // error text.
            Assert.Equal(string.Empty, unheard.Execute("Nobody"));
        }

        [Fact]
        public void UpAndDownBrowseHistoryNewestFirstAndEscapeLeavesIt()
        {
            BuildScene();
            OpenConsole();
            Send("Alpha Console 0.5");
            Send("Width Console");
            // The empty line is not stored, so history holds two entries. Up goes newest first and
            // repeats the oldest at the end. Down returns to an empty line, and Escape clears it.
            Send(string.Empty);
            var lines = new List<string>();
            foreach (var key in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.Escape })
            {
                Loop.Tap(key);
                lines.Add(CommandLine);
            }
            Assert.Equal(new[] { "Width Console", "Alpha Console 0.5", "Alpha Console 0.5", "Width Console", "", "Width Console", "" }, lines);
        }

        [Fact]
        public void CtrlSpaceAutocompletesAndArrowsBrowseUntilAppliedOrCancelled()
        {
            BuildScene();
            new GameObject("T1").AddComponent<Turret>();
            manager.RegisterAssemblyCommands();
            OpenConsole();
            Loop.Type("Fire T1 1 ");
            var lines = new List<string>();
            void Key(KeyCode key, char character = '\0', bool control = false)
            {
                Loop.Tap(key, character, control);
                lines.Add(CommandLine);
            }
            // Ctrl+Space on the empty loud slot proposes true. Right and Left cycle the candidates
            // with wrap-around, so two Rights return to true. Return applies the shown candidate
            // and does not send the line.
            Key(KeyCode.Space, ' ', true);
            Key(KeyCode.RightArrow);
            Key(KeyCode.RightArrow);
            Key(KeyCode.LeftArrow);
            Key(KeyCode.Return, '\n');
            Key(KeyCode.Space, ' ');
            Key(KeyCode.A, 'a');
            // Autocomplete on the partial "a" in the mood slot gives the enum name Angry.
            Key(KeyCode.Space, ' ', true);
            Key(KeyCode.Space, ' ');
            Assert.Equal(new[] { "Fire T1 1 true", "Fire T1 1 false", "Fire T1 1 true", "Fire T1 1 false", "Fire T1 1 false",
                "Fire T1 1 false ", "Fire T1 1 false a", "Fire T1 1 false Angry", "Fire T1 1 false Angry " }, lines);
            Assert.DoesNotContain("> Fire", Log);

            // Sending empty text runs the line already built, and its trailing space is kept in
            // the echo.
            Send(string.Empty);
            Assert.EndsWith("> Fire T1 1 false Angry \nT1 fired 1 Angry\n", Log);
            Loop.Type("DevC");
            // "DevC" expands to the full type name. Typing h or pressing Escape while a candidate
            // is shown goes back to the typed "DevC" (plus the h). Return keeps the candidate, and
            // ".Wi" then completes to the Width member.
            Key(KeyCode.Space, ' ', true);
            Key(KeyCode.H, 'h');
            Key(KeyCode.Backspace);
            Key(KeyCode.Space, ' ', true);
            Key(KeyCode.Escape);
            Key(KeyCode.Space, ' ', true);
            Key(KeyCode.Return, '\n');
            Loop.Type(".Wi");
            Key(KeyCode.Space, ' ', true);
            const string full = "CydaRex.Debugging.Console.DevConsole";
            Assert.Equal(new[] { full, "DevCh", "DevC", full, "DevC", full, full, full + ".Width" }, lines.Skip(9));
            Send(" Console");
            // The full class name works as the command, and without a value it prints the current
            // width.
            Assert.EndsWith("> " + full + ".Width Console\n0.75\n", Log);
        }

        [Theory]
        [InlineData("Say \"hello world\"  3", -1, "Say|hello world|3", -1)]
        [InlineData("Say \"a \\\"b\\\" c\" x\\y \"\"", -1, "Say|a \"b\" c|xy|", -1)]
        [InlineData("Alpha Console 0.5", 5, "Alpha|Console|0.5", 0)]
        [InlineData("Alpha Console 0.5", 6, "Alpha|Console|0.5", 1)]
        [InlineData("Alpha Console 0.5", 17, "Alpha|Console|0.5", 2)]
        [InlineData("Alpha ", 6, "Alpha", 1)]
        public void ParseCommandSplitsOnSpacesKeepsQuotesAndFindsCursorArgument(string command, int cursor, string arguments, int edited)
        {
            Assert.Equal(arguments, string.Join("|", DevConsoleCommandHelpers.ParseCommand(command, cursor, out int index)));
            Assert.Equal(edited, index);
        }

        [Theory]
        [InlineData("Set Speed 5", 5, "Alpha", "Set Alpha 5", 9)]
        [InlineData("Say \"he\" 3", 6, "hello", "Say \"hello\" 3", 10)]
        [InlineData("Alp Console", 2, "Alpha", "Alpha Console", 5)]
        [InlineData("Go --1 x", 1, "Go --2", "Go --2 x", 6)]
        [InlineData("Go --1", 1, "Go --2", "Go --2", 6)]
        [InlineData("Alpha ", 6, "Console", "Alpha Console", 13)]
        public void AutoCompleteReplacesArgumentUnderCursor(string command, int cursor, string text, string expected, int expectedCursor)
        {
            Assert.Equal(expected, new DevConsoleCommandsManager().AutoComplete(command, cursor, text, out int newCursor));
            Assert.Equal(expectedCursor, newCursor);
        }

        [Fact]
        public void TryMakeCommandUniqueNumbersSpecifiersAndWidensNamesAcrossClasses()
        {
            // Each command is checked against those registered before it, as registration would
            // do, so the order of Add calls decides the specifiers.
            var commands = new List<DevConsoleCommand>();
            DevConsoleCommand Add(System.Type type, string specifier = null)
            {
                var command = new DevConsoleCommand_Method(type.GetMethod("Lift"), new DevConsoleCommandAttribute { Specifier = specifier });
                Assert.True(command.TryMakeCommandUnique(commands));
                commands.Add(command);
                return command;
            }
            var crane = Add(typeof(Crane));
            Add(typeof(Crane));
            Add(typeof(Crane));
            Add(typeof(Crane), "fast");
            Add(typeof(Crane), "fast");
            // The first Lift keeps no specifier and later ones take --1, --2. A repeated explicit
            // specifier gets a number appended: fast, then fast1. GetName shows a specifier only
            // where one was set.
            Assert.Equal(new[] { null, "--1", "--2", "--fast", "--fast1" }, commands.Select(c => c.Specifier));
            Assert.Equal(("Lift", "Lift --1"), (crane.GetName(), commands[1].GetName()));

            var hoist = Add(typeof(Hoist));
            // A Lift from another class prefixes each name with its class. Yard.Crane shares the
            // short class name, so only the two Cranes widen to full namespaces.
            Assert.Equal(new[] { "Crane.Lift", "Hoist.Lift" }, new[] { crane.GetName(), hoist.GetName() });
            var yard = Add(typeof(Yard.Crane));
            Assert.Equal(new[] { "CydaRex.Tests.Crane.Lift", "Hoist.Lift", "CydaRex.Tests.Yard.Crane.Lift" }, new[] { crane.GetName(), hoist.GetName(), yard.GetName() });
        }

        [Fact]
        public void GetConverterTakesExactTypeElseMostDerivedSubclassConverter()
        {
            // Built-in lookup handles int, enums and Component types through generic converters.
            // Vector3 has none, so the result is null.
            Assert.IsType<ChangeTypeConverter<int>>(DefaultStringConverters.GetConverter(typeof(int)));
            Assert.IsType<StringToEnumConverter<Mood>>(DefaultStringConverters.GetConverter(typeof(Mood)));
            Assert.IsType<StringToComponentConverter<SubPart>>(DefaultStringConverters.GetConverter(typeof(SubPart)));
            Assert.Null(DefaultStringConverters.GetConverter(typeof(Vector3)));

            // PartConverter covers SubPart through its subclass flag, but Gauge keeps its exact
            // converter though it was added first. These additions change a static registry that
            // DebugScene.Dispose restores.
            DefaultStringConverters.TryAddConverter(typeof(GaugeConverter));
            DefaultStringConverters.TryAddConverter(typeof(PartConverter));
            Assert.IsType<PartConverter>(DefaultStringConverters.GetConverter(typeof(SubPart)));
            Assert.IsType<GaugeConverter>(DefaultStringConverters.GetConverter(typeof(Gauge)));
        }

        [Fact]
        public void ComponentConverterTakesOnlyAUniqueObjectName()
        {
            // Conversion goes by object name. An inactive object of a subclass is found, while a
            // name shared by two objects fails with null. Autocomplete offers only Single, leaving
            // out the Twins and the inactive Hidden.
            var single = new GameObject("Single").AddComponent<Part>();
            var hidden = new GameObject("Hidden").AddComponent<SubPart>();
            hidden.gameObject.SetActive(false);
            new GameObject("Twin").AddComponent<Part>();
            new GameObject("Twin").AddComponent<Part>();
            var converter = new StringToComponentConverter<Part>();

            Assert.True(converter.TryConvert("Single", out object found));
            Assert.Same(single, found);
            Assert.True(converter.TryConvert("Hidden", out found));
            Assert.Same(hidden, found);
            Assert.False(converter.TryConvert("Twin", out found));
            Assert.Null(found);
            Assert.False(converter.TryConvert("Nobody", out _));
            Assert.Equal(new[] { "Single" }, converter.GetAutoCompleteTexts(string.Empty));
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(2, "2,1")]
        [InlineData(3, "3,2,1")]
        [InlineData(5, "5,4,3")]
        public void CircularListEnumeratorsStopAtNewestAndOldestUnlessInfinite(int added, string newestFirst)
        {
            // Capacity 3, so adding 5 keeps 5,4,3. The front enumerator starts at the newest item
            // and MoveBack stops at the oldest, and the back enumerator walks the other way.
            var list = new CircularList<int>(3);
            for (int i = 1; i <= added; i++) list.Add(i);
            string Walk(CircularList<int>.Enumerator e, bool back)
            {
                var seen = new List<int>();
                // _Valid is false on an empty list, whose enumerator has no current item to
                // record.
                if (e._Valid) do seen.Add(e._Current); while (back ? e.MoveBack() : e.MoveFront());
                return string.Join(",", seen);
            }
            Assert.Equal(newestFirst, Walk(list.GetFrontEnumerator(), true));
            Assert.Equal(string.Join(",", newestFirst.Split(',').Reverse()), Walk(list.GetBackEnumerator(), false));

            // An infinite enumerator wraps: MoveFront from the newest goes to index 0 and MoveBack
            // back to _Count - 1. On an empty list both fail, leaving index -1 and the value 0.
            var loop = list.GetFrontEnumerator(true);
            Assert.Equal(added > 0, loop.MoveFront());
            Assert.Equal(added > 0 ? 0 : -1, loop._CurrentIndex);
            Assert.Equal(added > 0, loop.MoveBack());
            Assert.Equal(list._Count - 1, loop._CurrentIndex);
            Assert.Equal(added > 0 ? newestFirst.Split(',')[0] : "0", loop._Current.ToString());
        }

        [Theory]
        [InlineData(0, "a,b", "a,b,z")]
        [InlineData(5, "a,b", "a,b,z")]
        [InlineData(3, "a,b,c", "b,c,z")]
        public void CircularListFromACollectionAddsAfterItsItems(int maxLength, string items, string oldestFirst)
        {
            // The collection's items come first. With maxLength 0 or 5 all three are kept, while
            // with 3, adding z drops the oldest, a.
            var list = new CircularList<string>(items.Split(','), maxLength);
            list.Add("z");
            var seen = new List<string>();
            var e = list.GetBackEnumerator();
            do seen.Add(e._Current); while (e.MoveFront());
            Assert.Equal(oldestFirst, string.Join(",", seen));
        }
    }
}

namespace CydaRex.Tests.Yard
{
    /// <summary>
    /// Same class name in another namespace, used to force fully qualified command names.
    /// </summary>
    public class Crane { public void Lift() { } }
}
