using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using CydaRex.Localization;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

namespace CydaRex.Tests
{
    public class LocalizationTests : SceneTest, IDisposable
    {
        /// <summary>Runs the download coroutines, as any script of the scene would.</summary>
        class Host : MonoBehaviour { }

        readonly string temp = Path.Combine(Path.GetTempPath(), "loc-tests-" + Guid.NewGuid().ToString("N"));
        readonly List<string> logs = new List<string>();
        int localized;
        GSheetServer server;

        public LocalizationTests()
        {
            Localizer.onLocalize += OnLocalize;
            Application.logMessageReceivedThreaded += OnLog;
        }

        public new void Dispose()
        {
            Localizer.onLocalize -= OnLocalize;
            Application.logMessageReceivedThreaded -= OnLog;
            Environment.SetEnvironmentVariable(WWW.RedirectSetting, null);
            server?.Dispose();
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
            base.Dispose();
            // Registered settings are gone with the loop's reset: reload the shipped file without them.
            Localizer.LoadCSV(File.ReadAllBytes("Assets/Resources/Loc/Loc_Kingdom.csv"), false);
            Localizer.language = "English";
        }

        void OnLocalize() => localized++;

        void OnLog(string condition, string stackTrace, LogType type) { lock (logs) logs.Add(type + ": " + condition); }

        bool Logged(string text) { lock (logs) return logs.Any(l => l.Contains(text)); }

        static void Load(string csv, bool merge = false) => Localizer.LoadCSV(Encoding.UTF8.GetBytes(csv), merge);

        static LocalizerSettings Settings(params string[] columnsToIgnore)
        {
            var settings = ScriptableObject.CreateInstance<LocalizerSettings>();
            Set(settings, "columnsToIgnore", columnsToIgnore);
            Loop.AddResource("Loc/Loc_Settings", settings);
            return settings;
        }

        static List<string> Rows(string csv)
        {
            var reader = new ByteReader(Encoding.UTF8.GetBytes(csv));
            var rows = new List<string>();
            for (var row = reader.ReadCSV(); row != null; row = reader.ReadCSV()) rows.Add(string.Join("|", row.buffer.Take(row.size)));
            return rows;
        }

        // -------- Localizer --------

        [Fact]
        public void LocalizerLoadsTheShippedFileOnFirstUseThenSwitchesAndWrapsLanguages()
        {
            // A fresh start, as when the game starts: nothing loaded, no language chosen.
            typeof(Localizer).GetField("_loaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(Localizer).GetField("_language", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            Assert.Equal("English", Localizer.language);
            Assert.Equal("Hello", Localizer.Get("Hello"));
            Assert.Equal("No such key", Localizer.Get("No such key"));
            localized = 0;

            Localizer.language = "French";
            Assert.Equal("Bonjour", Localizer.Get("Hello"));
            Assert.Equal("Credits", Localizer.Get("Credits")); // empty French cell: backup language (first column)
            Localizer.language = "Klingon";
            Assert.Equal("French", Localizer.language);
            Localizer.SelectNextLanguage();
            Assert.Equal("English", Localizer.language);
            Localizer.SelectPreviousLanguage();
            Assert.Equal("French", Localizer.language);
            Assert.Equal("Quitter", Localizer.Get("Quit"));
            Assert.Equal(3, localized);
        }

        [Fact]
        public void SettingsSkipIgnoredColumnsAndGiveTheBackupLanguageForEmptyCells()
        {
            Settings("Notes"); // its backup language is French
            Load("KEY,English,Notes,French\nDoor,,a wooden door,Porte\nWall,Wall,stone,\n");

            Assert.Equal("Porte", Localizer.Get("Door"));
            Localizer.SelectNextLanguage();
            Assert.Equal("French", Localizer.language);
            Localizer.SelectNextLanguage();
            Assert.Equal("English", Localizer.language);
            Localizer.language = "Notes";
            Assert.Equal("English", Localizer.language);
        }

        [Theory]
        [InlineData(true, "Titre")]
        [InlineData(false, "Title")]
        public void LoadCsvMergeKeepsOtherKeysWhileReplaceDropsThem(bool merge, string title)
        {
            Localizer.language = "French";
            localized = 0;

            Load("KEY,English,French\r\nHello,Hi,Salut\r\n", merge);

            Assert.Equal(1, localized);
            Assert.Equal("French", Localizer.language);
            Assert.Equal("Salut", Localizer.Get("Hello"));
            Assert.Equal(title, Localizer.Get("Title"));
        }

        [Fact]
        public void MergeOverwritesOnlyTheColumnsTheFileHas()
        {
            Load("KEY,English\nHello,Hi\n", true);

            Assert.Equal("Hi", Localizer.Get("Hello"));
            Localizer.language = "French";
            Assert.Equal("Bonjour", Localizer.Get("Hello"));
        }

        // -------- LocalizedLabel, LocalizationUtils --------

        [Fact]
        public void LocalizedLabelShowsItsAuthoredKeyInTheLanguageAndFollowsChanges()
        {
            Localizer.language = "French";
            var go = Inactive("Title", typeof(TextMeshProUGUI), typeof(LocalizedLabel));
            var text = go.GetComponent<TextMeshProUGUI>();
            text.text = "Title";
            go.SetActive(true);
            Loop.Frame();
            Assert.Equal("Titre", text.text);

            Localizer.language = "English";
            Assert.Equal("Title", text.text);
            Localizer.SelectPreviousLanguage();
            Assert.Equal("Titre", text.text);

            Assert.Equal(new[] { "English", "French" }, LocalizationUtils.GetLanguageIds());
        }

        // -------- ByteReader, DataByteReaderTest --------

        [Fact]
        public void ByteReaderTestAssetReadsItsTextToTheEnd()
        {
            var asset = ScriptableObject.CreateInstance<DataByteReaderTest>();
            Set(asset, "textAsset", new TextAsset("KEY,English\n\"Multi\nline\",\"a, \"\"b\"\"\"\r\n\nLast,row"));
            // The editor's context menu finds the action by its label.
            var action = typeof(DataByteReaderTest).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == "Test Read");

            var run = new Thread(() => action.Invoke(asset, null)) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(5000), "Test Read never reached the end of the text");
        }

        [Theory]
        [InlineData("a,b\nc,d", "a|b", "c|d")]
        [InlineData("a,b\r\nc,d\r\n", "a|b", "c|d")]
        [InlineData("a,,\n\nb", "a||", "", "b")]
        [InlineData("\"x, y\",z", "x, y|z")]
        [InlineData("\"say \"\"hi\"\"\",\"\"\"\"", "say \"hi\"|\"")]
        [InlineData("\"one\r\ntwo\nthree\",4\r\nnext", "one\r\ntwo\nthree|4", "next")]
        [InlineData("\uFEFFKEY,English", "KEY|English")]
        public void ByteReaderSplitsRowsAndQuotedFields(string csv, params string[] rows)
        {
            Assert.Equal(rows, Rows(csv));
        }

        // -------- DataDownloadGSheetCsv --------

        /// <summary>Serves the sheet on loopback and points docs.google.com requests at it.</summary>
        void Serve(string docId, string gid, string csv)
        {
            Directory.CreateDirectory(Path.Combine(temp, "sheets", docId));
            File.WriteAllText(Path.Combine(temp, "sheets", docId, gid + ".csv"), csv);
            server = new GSheetServer(Path.Combine(temp, "sheets"));
            Environment.SetEnvironmentVariable(WWW.RedirectSetting, server.Url);
        }

        static DataDownloadGSheetCsv Sheet(string docId, string gid, string path, params ReplaceTextWithRegex[] patterns)
        {
            var sheet = ScriptableObject.CreateInstance<DataDownloadGSheetCsv>();
            Set(sheet, "_docId", docId);
            Set(sheet, "_sheetGid", gid);
            Set(sheet, "_assetFilePath", path);
            Set(sheet, "_replacePatterns", patterns);
            return sheet;
        }

        /// <summary>Starts the routine on a scene object and runs frames until it ends.</summary>
        static void RunCoroutine(IEnumerator routine)
        {
            bool done = false;
            new GameObject("Host").AddComponent<Host>().StartCoroutine(Then(routine, () => done = true));
            var clock = Stopwatch.StartNew();
            while (!done)
            {
                Assert.True(clock.ElapsedMilliseconds < 10000, "the download never ended");
                Thread.Sleep(1);
                Loop.Frame();
            }
        }

        static IEnumerator Then(IEnumerator routine, Action then)
        {
            yield return routine;
            then();
        }

        [Fact]
        public void DownloadSavesTheSheetCreatingAMissingFolder()
        {
            Serve("doc", "12", "KEY,English\nHello,\"Hi, there\"\n");
            string folder = Path.Combine(temp, "Assets", "Loc");
            string path = Path.Combine(folder, "Loc_Sheet.csv");

            RunCoroutine(Sheet("doc", "12", path).Download());

            Assert.Equal("KEY,English\nHello,\"Hi, there\"\n", File.ReadAllText(path));
            Assert.True(Logged("Warning: Path " + folder + " didn't exist, so it had to be created."));
        }

        [Fact]
        public void DownloadCsvSavesWithTheChosenReplacementsInOrder()
        {
            Serve("doc", "0", "cat");
            string path = Path.Combine(temp, "cat.txt");
            var sheet = Sheet("doc", "0", path,
                new ReplaceTextWithRegex { MustReplace = true, MatchingPattern = "c", ReplacePattern = "b" },
                new ReplaceTextWithRegex { MustReplace = false, MatchingPattern = "b", ReplacePattern = "X" },
                new ReplaceTextWithRegex { MustReplace = true, MatchingPattern = "b", ReplacePattern = "h" });

            sheet.DownloadCSV();

            Assert.Equal("hat", File.ReadAllText(path));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DownloadWithoutSavingOnlyGivesTheTextToTheCallback(bool blocking)
        {
            Serve("doc", "3", "KEY,English\n");
            string path = Path.Combine(temp, "unsaved", "Loc.csv");
            string received = null;

            if (blocking) DataDownloadGSheetCsv.DownloadCsv("doc", "3", path, text => received = text, false);
            else RunCoroutine(DataDownloadGSheetCsv.DownloadCsvCoroutine("doc", "3", path, text => received = text, false));

            Assert.Equal("KEY,English\n", received);
            Assert.False(Directory.Exists(Path.Combine(temp, "unsaved")));
        }

        [Fact]
        public void DownloadAndRefreshLocReloadsTheLocalizerAndSavesTheFile()
        {
            const string csv = "KEY,English,French\r\nHello,Howdy,Salut\r\n";
            Serve("doc", "0", csv);
            string path = Path.Combine(temp, "Loc_Kingdom.csv");
            localized = 0;

            RunCoroutine(Sheet("doc", "0", path).DownloadAndRefreshLocWithContent());

            Assert.Equal("Howdy", Localizer.Get("Hello"));
            Assert.Equal("Title", Localizer.Get("Title"));
            Assert.Equal(1, localized);
            Assert.Equal(csv, File.ReadAllText(path));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FailedDownloadLogsTheErrorAndWritesNothing(bool blocking)
        {
            Serve("doc", "0", "KEY,English\n");
            string path = Path.Combine(temp, "out", "Loc.csv");
            var sheet = Sheet("doc", "404", path);

            if (blocking) sheet.DownloadCSV();
            else RunCoroutine(sheet.Download());

            Assert.True(Logged("Error: Download failed: 404 Not Found"));
            Assert.False(Directory.Exists(Path.Combine(temp, "out")));
        }
    }
}
