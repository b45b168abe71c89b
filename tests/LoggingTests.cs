using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CydaRex.Log;
using StandIn;
using UnityEngine;
using Xunit;

namespace CydaRex.Tests
{
    /// <summary>The logger a game adds to its scene.</summary>
    public class GameLogger : CLogger<GameLogger> { }

    public class LoggingTests : SceneTest, IDisposable
    {
        static readonly FieldInfo Writers = typeof(CLoggerManager).GetField("logWriters", BindingFlags.NonPublic | BindingFlags.Static);
        readonly string oldLogPath = Application.consoleLogPath;
        readonly string dir = Path.Combine(Path.GetTempPath(), "CydaRexLogTest" + Guid.NewGuid().ToString("N"));
        readonly List<KeyValuePair<LogType, string>> console = new List<KeyValuePair<LogType, string>>();
        readonly GameLogger logger;

        public LoggingTests()
        {
            Application.consoleLogPath = Path.Combine(dir, "Player.log");
            Application.logMessageReceivedThreaded += Capture;
            logger = new GameObject("Logger").AddComponent<GameLogger>();
        }

        void Capture(string condition, string stackTrace, LogType type) => console.Add(new KeyValuePair<LogType, string>(type, condition));

        string Logs => Path.Combine(dir, "Logs");

        /// <summary>Ends the previous run, as the process ending would, then starts a new one as a game does.</summary>
        void Run(byte logsToKeep = 10, float batching = 0f)
        {
            EndRun();
            CLoggerManager.Start("Game", batching, logsToKeep);
        }

        static void EndRun()
        {
            Application.logMessageReceivedThreaded -= CLoggerManager.Write;
            var writers = (Dictionary<CLogLevel, StreamWriter>)Writers.GetValue(null);
            foreach (var w in writers.Values) w.Dispose();
            writers.Clear();
        }

        string Read(string file)
        {
            using var s = new FileStream(Path.Combine(Logs, file), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return new StreamReader(s).ReadToEnd();
        }

        public new void Dispose()
        {
            Application.logMessageReceivedThreaded -= Capture;
            EndRun();
            typeof(CLoggerManager).GetProperty("LogBatchingFrequency").SetValue(null, 0f);
            foreach (var c in CLoggerManager.LogsContainers) c.LogsBuilder.Clear();
            CLoggerManager.LogsToKeepInMemory = 20;
            Application.consoleLogPath = oldLogPath;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            base.Dispose();
        }

        [Fact]
        public void LoggerSendsEachFormToTheConsoleByLevelOrForceAndPrintsItsLastLogsAgain()
        {
            var context = new GameObject("Context");
            logger.Log("quiet");
            logger.Log("major", CLogLevel.MAJOR);
            logger.Log("forced", context, CLogLevel.DETAILED, true);
            logger.LogFormat("n={0}", CLogLevel.NORMAL, true, false, 5);
            logger.LogFormat("m={0}", context, CLogLevel.NORMAL, true, false, 6);
            logger.LogWarning("warned");
            logger.LogWarningFormat("w={0}", context, CLogLevel.DETAILED, true, false, 7);
            logger.LogError("failed", context);
            logger.LogErrorFormat("e={0}", CLogLevel.MAJOR, true, false, 8);
            logger.LogException(new InvalidOperationException("boom"), context);
            logger.LogException(new ArgumentException("bang"));

            Assert.Equal("GameLogger", GameLogger.LoggerId);
            Assert.Equal(new[] { LogType.Log, LogType.Log, LogType.Log, LogType.Log, LogType.Warning, LogType.Warning, LogType.Error, LogType.Error, LogType.Exception, LogType.Exception },
                console.Select(c => c.Key));
            Assert.DoesNotContain(console, c => c.Value.Contains("quiet"));
            Assert.Matches(@"^#GameLogger#  \[<b>\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3}</b>\]  MAJOR  major\n$", console[0].Value);
            Assert.Contains("DETAILED  forced", console[1].Value);
            Assert.Contains("NORMAL  n=5", console[2].Value);
            Assert.Contains("m=6", console[3].Value);
            Assert.Contains("w=7", console[5].Value);
            Assert.Contains("e=8", console[7].Value);
            Assert.Contains("InvalidOperationException: boom", console[8].Value);
            // Errors print the stack trace by default, from the caller on.
            Assert.Contains("=== STACK TRACE ===\nVoid " + nameof(LoggerSendsEachFormToTheConsoleByLevelOrForceAndPrintsItsLastLogsAgain), console[6].Value);
            Assert.DoesNotContain("STACK TRACE", console[5].Value);

            console.Clear();
            logger.PrintLastLogs();
            Assert.Equal(11, console.Count);
            Assert.Contains("NORMAL  quiet", console[0].Value);
            Assert.Contains("ArgumentException: bang", console[10].Value);
        }

        [Theory]
        [InlineData(CLogLevel.DETAILED, false, false, false)]
        [InlineData(CLogLevel.NORMAL, true, false, false)]
        [InlineData(CLogLevel.MAJOR, false, false, false)]
        [InlineData(CLogLevel.NORMAL, false, true, false)]
        public void EntryReachesTheConsoleWhenItsLevelSettingsSayOrWhenForced(CLogLevel level, bool printNormal, bool warning, bool force)
        {
            logger.CLogContainersSettings[1].ToPrintInUnity = printNormal;
            if (warning) logger.LogWarning("entry", level, force);
            else logger.Log("entry", level, force);

            bool expected = force || printNormal && level == CLogLevel.NORMAL || level == CLogLevel.MAJOR;
            Assert.Equal(expected, console.Any(c => c.Value.Contains("entry")));
        }

        [Fact]
        public void StartWritesLevelAndCombinedFilesRotatesThemAndRefusesZeroToKeep()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Run(3);
            Assert.Equal(new[] { "Game.log", "Game_DETAILED.log", "Game_MAJOR.log", "Game_NORMAL.log" },
                Directory.GetFiles(Logs).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));

            logger.LogWarning("warned");
            Debug.Log("from unity");
            // The logger's own console copy goes to the combined file only; the plain message to the level files as MAJOR too.
            Assert.Single(Regex.Matches(Read("Game_DETAILED.log"), "warned"));
            Assert.DoesNotContain("warned", Read("Game_MAJOR.log"));
            Assert.Contains("Warning: #GameLogger#", Read("Game.log"));
            Assert.Contains("Log: from unity", Read("Game.log"));
            Assert.Matches(@"#UnityDebugLogs#  \[[^<]+\]  MAJOR  from unity\n", Read("Game_MAJOR.log"));

            Run(3);
            Assert.Contains("warned", File.ReadAllText(Path.Combine(Logs, "Old", "Game_NORMAL.1.log")));
            Assert.DoesNotContain("warned", Read("Game_NORMAL.log"));
            Assert.Throws<Exception>(() => Run(0));
            CultureInfo.CurrentCulture = culture;
        }

        [Theory]
        [InlineData(CLogLevel.DETAILED, "D")]
        [InlineData(CLogLevel.NORMAL, "DN")]
        [InlineData(CLogLevel.MAJOR, "DNM")]
        public void EntryGoesToItsLevelFileAndEveryLowerLevelFile(CLogLevel level, string files)
        {
            Run();
            logger.Log("entry", level);
            Assert.Equal(files, string.Concat(new[] { "DETAILED", "NORMAL", "MAJOR" }
                .Where(l => Read($"Game_{l}.log").Contains($"{level}  entry")).Select(l => l[0])));
        }

        [Fact]
        public void BatchingKeepsEntriesInTheContainersBuildersUntilWriteBatches()
        {
            Run(10, 1f);
            logger.Log("batched", CLogLevel.NORMAL);
            var builder = CLoggerManager.LogsContainers[(int)CLogLevel.NORMAL].LogsBuilder;
            Assert.Contains("NORMAL  batched", builder.ToString());
            Assert.DoesNotContain("batched", Read("Game_DETAILED.log") + Read("Game_NORMAL.log"));

            CLoggerManager.WriteBatches();
            Assert.Equal(0, builder.Length);
            Assert.Contains("NORMAL  batched", Read("Game_DETAILED.log"));
            Assert.Contains("NORMAL  batched", Read("Game_NORMAL.log"));
            Assert.DoesNotContain("batched", Read("Game_MAJOR.log"));
        }

        [Fact]
        public void RotationShiftsOldFilesUpAndDropsThoseBeyondLogsToKeep()
        {
            for (int run = 1; run <= 4; run++)
            {
                Run(2);
                logger.Log("run" + run, CLogLevel.MAJOR);
            }

            string old = Path.Combine(Logs, "Old");
            Assert.Equal(new[] { "Game_MAJOR.1.log", "Game_MAJOR.2.log" },
                Directory.GetFiles(old, "Game_MAJOR*").Select(Path.GetFileName).OrderBy(f => f));
            Assert.Contains("run3", File.ReadAllText(Path.Combine(old, "Game_MAJOR.1.log")));
            Assert.Contains("run2", File.ReadAllText(Path.Combine(old, "Game_MAJOR.2.log")));
            Assert.Contains("run4", Read("Game_MAJOR.log"));
        }

        [Theory]
        [InlineData(LogType.Log, null)]
        [InlineData(LogType.Warning, "<size=13><color=yellow>Warning</color> styled</size>")]
        [InlineData(LogType.Error, "<b><size=14><color=red>Error</color> styled</size></b>")]
        public void StyleGoesOnConsoleCopiesOfWarningsAndErrorsOnly(LogType type, string styled)
        {
            Run();
            if (type == LogType.Log) logger.Log("styled", CLogLevel.NORMAL, true);
            if (type == LogType.Warning) logger.LogWarning("styled");
            if (type == LogType.Error) logger.LogError("styled", CLogLevel.NORMAL, true, false);

            Assert.EndsWith("NORMAL  " + (styled ?? "styled") + "\n", console.Single().Value);
            Assert.Matches(@"\]  NORMAL  styled\n", Read("Game_NORMAL.log"));
            Assert.DoesNotContain("<", Read("Game_NORMAL.log"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LastLogsInMemoryAreBoundedAndDropTheOldest(bool overrideInInspector)
        {
            Loop.Reset();
            CLoggerManager.LogsToKeepInMemory = overrideInInspector ? 5 : 2;
            var go = Inactive("Bounded", typeof(GameLogger));
            var bounded = go.GetComponent<GameLogger>();
            Set(bounded, "logsToKeepInMemory", overrideInInspector ? 2 : 5);
            Set(bounded, "overrideLogsToKeepInMemory", overrideInInspector);
            go.SetActive(true);

            foreach (var m in new[] { "first", "second", "third" }) bounded.Log(m);
            bounded.PrintLastLogs();
            Assert.Equal(new[] { "second", "third" }, console.Select(c => c.Value.Trim().Split("  ").Last()));
        }
    }
}
