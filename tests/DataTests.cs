/*
 * Tests the project's data assets: the color, sprite, string and clip tables, the id dictionaries,
 * the float-to-int threshold table and the ScriptableObject singleton. Each asset is created in
 * memory with ScriptableObject.CreateInstance. Its serialized private field is then filled by
 * string name through Set, so no asset files are involved. Table lookups are checked on in-range
 * indices and on indices past either end, which the assertions expect to clamp to the first or
 * last item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using LogRecorder = CydaRex.Tests.ComponentsTests.LogRecorder;
using B = CydaRex.E_Bounds;
using C = TPHelpers.E_GenericComparison;

namespace CydaRex.Tests
{
    public class DataTests : SceneTest
    {
        /// <summary>
        /// Empty subclass that gives the singleton base a concrete type. The singleton test expects
        /// no instance of it until it creates one itself.
        /// </summary>
        public class SingletonSettings : TPScriptableObjectSingleton<SingletonSettings> { }

        /// <summary>
        /// Creates a T and writes value into the field with the given name. It returns the same
        /// instance, so a lookup can be chained onto the call. The name must match the field
        /// exactly.
        /// </summary>
        static T Asset<T>(string field, object value) where T : ScriptableObject => Set(ScriptableObject.CreateInstance<T>(), field, value);

        /// <summary>
        /// Entry i gets value (i + 1) * 100 in argument order, so Table(20, 0, 10) holds 20→100,
        /// 0→200 and 10→300 before any sort.
        /// </summary>
        static DataFloatToIntTable Table(params float[] thresholds) =>
            Asset<DataFloatToIntTable>("_table", thresholds.Select((t, i) => new DataFloatToInt { Threshold = t, Value = (i + 1) * 100 }).ToList());

        [Fact]
        public void ColorAndTables()
        {
            Color red = new Color(1, 0, 0), blue = new Color(0, 0, 1);
            // 0.2 * 255 = 51, written 33, and alpha 1 adds the trailing FF, so the code reads as
            // RRGGBBAA.
            Assert.Equal("FF0033FF", Asset<DataColor>("_color", new Color(1f, 0f, 0.2f))._HexCode);
            var colors = Asset<DataColorTable>("_colors", new[] { red, blue });
            // Index -2 clamps to the first color and 7 to the last. An empty table's random color
            // is expected to be white.
            Assert.Equal((red, blue, Color.white), (colors.GetColorAt(-2), colors.GetColorAt(7), Asset<DataColorTable>("_colors", new Color[0])._RandomColor));
            Assert.Contains(colors._RandomColor, colors._Colors);
            Sprite s1 = new Sprite(), s2 = new Sprite();
            var sprites = Asset<DataSpriteTable>("_sprites", new[] { s1, s2 });
            // As with colors, 5 clamps to the last sprite and -1 to the first, and the random pick
            // comes from the table.
            Assert.True(sprites.GetSpriteAt(5) == s2 && sprites.GetSpriteAt(-1) == s1 && sprites._Sprites.Contains(sprites._RandomSprite));
            var strings = Asset<DataStringTable>("_strings", new[] { "a", "b" });
            Assert.True(strings.GetStringAt(-1) == "a" && strings.GetStringAt(3) == "b" && strings._Strings.Contains(strings._RandomString));
            var clip = new AudioClip();
            Assert.True(Asset<DataAudioClipTable>("_clips", new[] { clip }).GetClipAt(3) == clip && Asset<DataAudioClipTable>("_clips", new[] { clip })._RandomClip == clip);
            // A null or empty source array makes every random getter return null.
            Assert.True(Asset<DataSpriteTable>("_sprites", null)._RandomSprite == null && Asset<DataStringTable>("_strings", new string[0])._RandomString == null
                && Asset<DataAudioClipTable>("_clips", null)._RandomClip == null);
        }

        [Fact]
        public void Dictionaries()
        {
            var colors = Asset<DataColorDictionary>("colors", new Dictionary<string, DataColor> { ["hp"] = Asset<DataColor>("_color", new Color(1, 0, 0)) });
            Assert.Equal((new Color(1, 0, 0), "FF0000FF"), (colors.GetColorById("hp"), colors.GetColorHexCodeById("hp")));
            // An unknown id gives null for both the color and its hex code.
            Assert.True(colors.GetColorById("mp") == null && colors.GetColorHexCodeById("mp") == null);
            var icon = new Sprite();
            var sprites = Asset<DataSpriteDictionary>("sprite", new Dictionary<string, Sprite> { ["hp"] = icon });
            Assert.True(sprites.GetSpriteById("hp") == icon && sprites.GetSpriteById("mp") == null);
        }

        [Fact]
        public void FloatTableSortAndLookups()
        {
            var table = Table(20, 0, 10);
            // Sorting orders the entries by threshold and keeps each one's value, giving 0=200
            // 10=300 20=100. GetKeyBounds spans the first and last thresholds.
            table.Sort();
            Assert.Equal("0=200 10=300 20=100", string.Join(" ", table._Content.Select(p => p.Key + "=" + p.Value)));
            Assert.True(table.GetKeyBounds() == new Vector2(0, 20) && table.IsFirst(0) && table.IsLast(20) && !table.IsLast(10));

            // With the table's initial settings, key 15 picks the entry at threshold 20. Switching
            // to MoreEqual picks threshold 10 (value 300), the largest threshold that 15 is at
            // least.
            Assert.Equal(100, table.GetValue(15));
            Set(table, "_comparisonType", C.MoreEqual);
            Assert.Equal(300, table.GetValue(15));
            Set(table, "_bounds", B.Strict);
            // Under Strict bounds, 25 lies past the last threshold, 20. Nothing is found and
            // GetValue returns 0.
            Assert.Equal(0, table.GetValue(25));
            int result = -1;
            // A failed FindValue leaves result at -1. Less with Clamped also fails for 25, because
            // no threshold lies above it.
            Assert.True(!table.FindValue(ref result, 25) && result == -1 && !table.FindValue(ref result, 25, C.Less, B.Clamped));
            Assert.True(table.FindValue(ref result, 25, C.LessEqual, B.Clamped) && result == 100);

            var empty = Table();
            // An empty table gives index -1, null _Content and zero bounds rather than throwing.
            Assert.True(empty.FindIndex(1) == -1 && empty._Content == null && empty.GetKeyBounds() == Vector2.zero);
        }

        /// <summary>
        /// Thresholds 0 to 40 sit at indices 0 to 4. For key 25, Less finds 3 (30), MoreEqual finds
        /// 2 (20) and Equal finds nothing. Keys outside 0..40 find an index only under Clamped, for
        /// example -5 with MoreEqual gives 0. Even then 50 with Less fails while LessEqual gives 4.
        /// </summary>
        [Theory]
        [InlineData(20f, C.Less, B.Clamped, 3)]
        [InlineData(20f, C.LessEqual, B.Clamped, 2)]
        [InlineData(20f, C.Equal, B.Strict, 2)]
        [InlineData(20f, C.MoreEqual, B.Clamped, 2)]
        [InlineData(20f, C.More, B.Strict, 1)]
        [InlineData(10f, C.Less, B.Strict, 2)]
        [InlineData(30f, C.More, B.Clamped, 2)]
        [InlineData(25f, C.Less, B.Strict, 3)]
        [InlineData(25f, C.LessEqual, B.Clamped, 3)]
        [InlineData(25f, C.Equal, B.Clamped, -1)]
        [InlineData(25f, C.MoreEqual, B.Strict, 2)]
        [InlineData(25f, C.More, B.Clamped, 2)]
        [InlineData(50f, C.LessEqual, B.Clamped, 4)]
        [InlineData(50f, C.LessEqual, B.Strict, -1)]
        [InlineData(50f, C.Less, B.Clamped, -1)]
        [InlineData(-5f, C.MoreEqual, B.Clamped, 0)]
        [InlineData(-5f, C.MoreEqual, B.Strict, -1)]
        public void FloatTableBinarySearch(float key, C comparison, B bounds, int expected)
        {
            Assert.Equal(expected, Table(0, 10, 20, 30, 40).FindIndex(key, comparison, bounds));
        }

        [Fact]
        public void ScriptableObjectSingleton()
        {
            using var logs = new LogRecorder();
            // The && order matters here. The log count is checked before Instance is read, so the
            // single expected error comes from Instance and not from Exist.
            Assert.True(!SingletonSettings.Exist() && logs.Lines.Count == 0 && SingletonSettings.Instance == null);
            Assert.Single(logs.Lines, l => l.StartsWith("Error: Need to have an instance") && l.Contains("[SingletonSettings]"));
            // The failed lookup is expected not to create an instance of its own.
            Assert.Empty(Resources.FindObjectsOfTypeAll<SingletonSettings>());
            var asset = ScriptableObject.CreateInstance<SingletonSettings>();
            // Get finds an instance made after the failed lookup, so the earlier null result is
            // not kept.
            Assert.True(SingletonSettings.Get() == asset && SingletonSettings.Exist());
        }
    }
}
