using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CydaRex.Localization;
using CydaRex.Localization.Fonts;
using CydaRex.Localization.ScriptableObjects;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

namespace CydaRex.Tests
{
    public class FontsTests : SceneTest, IDisposable
    {
        /// <summary>
        /// Main lists the importance-0 categories and Title the importance-1 categories. Assembly
        /// takes one array per importance, and Settings maps importance 0 to Main and importance 1
        /// to Title.
        /// </summary>
        static readonly string[] Main = { "Default", "Outline" }, Title = { "Default" };
        /// <summary>
        /// One flag value serves for private static fields, for the private handler method and for
        /// the non-public TMP_Style constructor.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>
        /// Settings fills these on every call, and the tests compare texts against them to tell
        /// which assembly was applied.
        /// </summary>
        EditorFontAssembly latin, latin2, fr;
        FontSettings settings;

        /// <summary>
        /// xUnit creates a new instance for each test, so resetting here clears whatever the
        /// previous test left in the statics.
        /// </summary>
        public FontsTests() { ResetFonts(); }

        /// <summary>
        /// The class lists IDisposable again, so interface disposal reaches this hiding method. It
        /// resets the fonts first and then runs the base teardown.
        /// </summary>
        public new void Dispose()
        {
            ResetFonts();
            base.Dispose();
        }

        // FontManager and TMP_StyleHacker keep their state in private statics: each test starts without it.
        static void ResetFonts()
        {
            // Removing a delegate that is not attached changes nothing, so this line also works
            // before any subscription exists.
            Localizer.onLocalize -= FontManager.OnLanguageHasChanged;
            // The handler is a private static method, so an equal delegate is rebuilt through
            // reflection. Delegate equality on the same method lets -= remove the registered one.
            var request = typeof(FontManager).GetMethod("OnFontAssetRequest", Private);
            TMP_Text.OnFontAssetRequest -= (Func<int, string, TMP_FontAsset>)request.CreateDelegate(typeof(Func<int, string, TMP_FontAsset>));
            FontManager.OnFontAssemblyChanged = null;
            // Each tuple names a private static field and the value it returns to. Collections get
            // fresh empty instances, not null.
            foreach (var (type, field, value) in new (Type, string, object)[] {
                (typeof(FontManager), "initialized", false), (typeof(FontManager), "currentFontAssemblies", null),
                (typeof(FontManager), "fontAssemblyIndex", 0), (typeof(FontManager), "defaultFontAssembly", null),
                (typeof(FontManager), "everyFontAssemblies", new Dictionary<string, List<FontAssembly>>()),
                (typeof(FontManager), "materialsByImportances", new Dictionary<int, List<string>>()),
                (typeof(TMP_StyleHacker), "registeredTexts", new HashSet<TMP_Text>()), (typeof(TMP_StyleHacker), "styleSheet", null),
                (typeof(TMP_StyleHacker), "stylesOverrideDatas", new List<StyleOverrideDatas>()) })
                type.GetField(field, Private).SetValue(null, value);
            // The style test installs a global default sheet, so it is cleared here as well.
            TMP_Settings.defaultStyleSheet = null;
        }

        /// <summary>
        /// A material with no shader, named so that assertions can identify it by name.
        /// </summary>
        static Material Mat(string name) => new Material((Shader)null) { name = name };

        /// <summary>
        /// For each index i, this creates a font named id+i at importance i, with a 4x4 atlas and
        /// one material per category named id+i+category. For example, Assembly("Latin", Main,
        /// Title) gives font Latin0 with Latin0Default and Latin0Outline, plus font Latin1 with
        /// Latin1Default. With no arrays the assembly has no font assets.
        /// </summary>
        static EditorFontAssembly Assembly(string id, params string[][] categoriesByImportance)
        {
            var assembly = ScriptableObject.CreateInstance<EditorFontAssembly>();
            assembly.Id = id;
            for (int i = 0; i < categoriesByImportance.Length; i++)
            {
                var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
                font.name = id + i;
                font.atlasTexture = new Texture2D(4, 4);
                var data = new EditorFontAssembly.EditorFontAssets { Importance = i, TMP_FontAsset = font };
                foreach (var category in categoriesByImportance[i])
                    data.Materials.Add(new EditorFontAssembly.MaterialWithCategory(Mat(id + i + category), category));
                assembly.FontAssets.Add(data);
            }
            return assembly;
        }

        // The host's FontSettings: "Latin" by default (English), "Latin2" as English's second assembly, "Fr" for French.
        FontSettings Settings(EditorFontAssembly french = null, bool canOverrideStyles = false)
        {
            latin = Assembly("Latin", Main, Title);
            latin2 = Assembly("Latin2", Main, Title);
            fr = french ?? Assembly("Fr", Main, Title);
            settings = ScriptableObject.CreateInstance<FontSettings>();
            Set(settings, "defaultFontAssembly", latin);
            Set(settings, "defaultLanguage", "English");
            Set(settings, "defaultMaterialCategory", "Default");
            Set(settings, "languageCanSupportsMultipleFontAssembly", true);
            Set(settings, "canOverrideStyles", canOverrideStyles);
            // Importance 0 requires the categories Default and Outline, and importance 1 requires
            // only Default. The load tests and the editor checks judge assemblies against this
            // table.
            Set(settings, "materialsByImportance", new List<FontSettings.EditorMaterialsDictionnary> {
                new FontSettings.EditorMaterialsDictionnary { Importance = 0, MaterialCategories = Main.ToList() },
                new FontSettings.EditorMaterialsDictionnary { Importance = 1, MaterialCategories = Title.ToList() } });
            // English gets latin2 on top of the default latin, so index 0 means latin and index 1
            // means latin2. French gets only fr.
            Set(settings, "languagesAndFontAssemblies", new List<FontSettings.EditorLanguageFontAssembly> {
                new FontSettings.EditorLanguageFontAssembly { LanguageNames = new List<string> { "English" }, FontAssemblies = new List<EditorFontAssembly> { latin2 } },
                new FontSettings.EditorLanguageFontAssembly { LanguageNames = new List<string> { "French" }, FontAssemblies = new List<EditorFontAssembly> { fr } } });
            // The resource must be registered before anything touches FontManager, which reads its
            // settings from this path.
            Loop.AddResource("Loc/FontSettings", settings);
            return settings;
        }

        static TMP_FontAsset FontOf(EditorFontAssembly assembly, int importance) => assembly.FontAssets[importance].TMP_FontAsset;

        static Material MatOf(EditorFontAssembly assembly, int importance, string category) =>
            assembly.FontAssets[importance].Materials.Find(x => x.Category == category).Material;

        // An inactive text in the default assembly's font and material, with the given scripts.
        TextMeshProUGUI Text(string category, params Type[] scripts)
        {
            // The object is created inactive so that the components do nothing until the font and
            // material are set. The test's SetActive(true) then enables them.
            var go = Inactive("Text", new[] { typeof(TextMeshProUGUI) }.Concat(scripts).ToArray());
            var text = go.GetComponent<TextMeshProUGUI>();
            text.font = FontOf(latin, 0);
            text.fontSharedMaterial = MatOf(latin, 0, category);
            return text;
        }

        /// <summary>
        /// Only the importance-0 font and material are compared.
        /// </summary>
        static void AssertFont(EditorFontAssembly assembly, string category, TMP_Text text)
        {
            Assert.Same(FontOf(assembly, 0), text.font);
            Assert.Same(MatOf(assembly, 0, category), text.fontSharedMaterial);
        }

        /// <summary>
        /// TMP_Style's constructor taking (name, opening, closing) is not public, so it is invoked
        /// through reflection.
        /// </summary>
        static TMP_Style NewStyle(string name, string open, string close) =>
            (TMP_Style)typeof(TMP_Style).GetConstructor(Private, null, new[] { typeof(string), typeof(string), typeof(string) }, null).Invoke(new object[] { name, open, close });

        /// <summary>
        /// This returns the sheet's live list, so adding to it changes the sheet itself.
        /// </summary>
        static List<TMP_Style> Styles(TMP_StyleSheet sheet) => (List<TMP_Style>)typeof(TMP_StyleSheet).GetField("m_StyleList", Private).GetValue(sheet);

        [Fact]
        public void LocalizedFontFollowsTheLanguageAndTheAssemblyIndex()
        {
            // The text starts in latin Outline. French swaps it to fr but keeps the Outline
            // category. English restores latin, and index 1 selects English's second assembly,
            // latin2.
            Settings();
            var text = Text("Outline", typeof(LocalizedFont));
            text.gameObject.SetActive(true);
            AssertFont(latin, "Outline", text);

            Localizer.language = "French";
            AssertFont(fr, "Outline", text);
            Localizer.language = "English";
            AssertFont(latin, "Outline", text);

            FontManager.OnAssemblyIndexHasChanged(1);
            AssertFont(latin2, "Outline", text);
        }

        [Fact]
        public void StyleHackerGivesOverridableStylesTheCurrentAssemblyFontTags()
        {
            Settings(canOverrideStyles: true);
            // Body asks for the category Glow, which no assembly has. The assertions expect its
            // tags to stay <i></i>, while Title's tags are rewritten.
            Set(settings, "stylesOverridable", new List<FontSettings.EditorStyleOverrideDatas> {
                new FontSettings.EditorStyleOverrideDatas { StyleKey = "Body", MaterialCategory = "Glow", Importance = 0 },
                new FontSettings.EditorStyleOverrideDatas { StyleKey = "Title", MaterialCategory = "Outline", Importance = 0 } });
            TMP_Settings.defaultStyleSheet = ScriptableObject.CreateInstance<TMP_StyleSheet>();
            Styles(TMP_Settings.defaultStyleSheet).AddRange(new[] { NewStyle("Title", "<b>", "</b>"), NewStyle("Body", "<i>", "</i>") });
            // The names come back in sheet order, not sorted.
            Assert.Equal(new[] { "Title", "Body" }, EditorFontsUtility.GetStyleNames());

            var a = Text("Default", typeof(LocalizedFont));
            var b = Text("Default", typeof(LocalizedFont));
            a.gameObject.SetActive(true);
            b.gameObject.SetActive(true);
            // Enabled texts get a sheet distinct from the global default, and both texts share
            // that same sheet.
            Assert.NotSame(TMP_Settings.defaultStyleSheet, a.styleSheet);
            Assert.Same(a.styleSheet, b.styleSheet);
            // The styles are sorted by name so the joined string does not depend on list order.
            Func<string> tags = () => string.Join(" ", Styles(a.styleSheet).OrderBy(s => s.name).Select(s => s.name + s.styleOpeningDefinition + s.styleClosingDefinition));
            // Title opens with the current assembly's importance-0 font and Outline material:
            // Latin0 and Latin0Outline while English is at index 0.
            Assert.Equal("Body<i></i> Title<font=\"Latin0\" material=\"Latin0Outline\"></font>", tags());

            FontManager.OnAssemblyIndexHasChanged(1);
            Assert.Equal("Body<i></i> Title<font=\"Latin20\" material=\"Latin20Outline\"></font>", tags());

            Localizer.language = "French";
            Assert.Equal("Body<i></i> Title<font=\"Fr0\" material=\"Fr0Outline\"></font>", tags());
        }

        [Fact]
        public void LanguageLabelShowsItsLanguageFontAndFollowsAssemblyChanges()
        {
            // LanguageLabel shows a chosen language's font regardless of the current language,
            // which stays English here.
            Settings();
            var text = Text("Outline", typeof(LanguageLabel));
            var label = text.GetComponent<LanguageLabel>();
            text.gameObject.SetActive(true);
            Loop.Frame();

            label.SetTargettedLanguage("French");
            AssertFont(fr, "Outline", text);

            // Retargeting to English while the object is inactive and then re-enabling it leaves
            // fr in place. Only the assembly-index change afterwards applies latin, English's
            // index 0.
            text.gameObject.SetActive(false);
            label.SetTargettedLanguage("English");
            label.Subscribe(true);
            text.gameObject.SetActive(true);
            AssertFont(fr, "Outline", text);
            FontManager.OnAssemblyIndexHasChanged(0);
            AssertFont(latin, "Outline", text);
        }

        [Fact]
        public void FontAssemblyLabelSetsTheAssemblyFontAndWritesItsId()
        {
            Settings();
            var text = Text("Outline", typeof(FontAssemblyLabel));
            var label = text.GetComponent<FontAssemblyLabel>();
            // The label's textMeshPro field is wired by hand before activation.
            Set(label, "textMeshPro", text);
            text.gameObject.SetActive(true);
            Loop.Frame();

            // Index 1 applies latin2 and writes its Id into the text. Ids can also be given by
            // name, including "Fr", although Fr belongs to French while the language is English.
            label.SetTargettedFontAssemblyIndex(1);
            AssertFont(latin2, "Outline", text);
            Assert.Equal("Latin2", text.text);
            label.SetTargettedFontAssemblyIndex("Latin");
            AssertFont(latin, "Outline", text);

            label.SetTargettedFontAssemblyIndex("Fr");
            AssertFont(fr, "Outline", text);
            Assert.Equal("Fr", text.text);

            // An unknown id changes neither the font nor the written text.
            label.SetTargettedFontAssemblyIndex("Unknown");
            AssertFont(fr, "Outline", text);
            Assert.Equal("Fr", text.text);
        }

        [Fact]
        public void FontAssemblyLabelKeepsTheImportanceOfItsText()
        {
            // The text starts at importance 1 (Latin1 with Latin1Default). Switching to latin2 is
            // expected to give Latin21, so the importance is kept while the assembly changes.
            Settings();
            var text = Text("Default", typeof(FontAssemblyLabel));
            text.font = FontOf(latin, 1);
            text.fontSharedMaterial = MatOf(latin, 1, "Default");
            Set(text.GetComponent<FontAssemblyLabel>(), "textMeshPro", text);
            text.gameObject.SetActive(true);
            Loop.Frame();
            Assert.Same(FontOf(latin, 1), text.font);

            text.GetComponent<FontAssemblyLabel>().SetTargettedFontAssemblyIndex(1);
            Assert.Same(FontOf(latin2, 1), text.font);
        }

        /// <summary>
        /// autoSubscribe is off, so the child only subscribes when a parent tells it to.
        /// </summary>
        LocalizedFont Child(Transform parent)
        {
            var text = Text("Default", typeof(LocalizedFont));
            text.transform.SetParent(parent);
            Set(text.GetComponent<LocalizedFont>(), "autoSubscribe", false);
            text.gameObject.SetActive(true);
            return text.GetComponent<LocalizedFont>();
        }

        [Fact]
        public void SimpleParentRegistersItsChildrenOnEnableAndUnregistersThemOnDisable()
        {
            // inside is found through the transform hierarchy by FindChildren, while outside is
            // added explicitly. Enabling the parent subscribes both. Disabling it unsubscribes
            // them, so switching back to English leaves outside in fr.
            Settings();
            var parent = Inactive("Parent", typeof(SimpleFontLocalizedParent)).GetComponent<SimpleFontLocalizedParent>();
            Set(parent, "autoSubscribe", true);
            var inside = Child(parent.transform);
            var outside = Child(null);
            parent.FindChildren();
            parent.AddChild(outside);

            parent.gameObject.SetActive(true);
            Assert.True(inside.IsSubscribed && outside.IsSubscribed);
            Localizer.language = "French";
            AssertFont(fr, "Default", inside.Text);
            AssertFont(fr, "Default", outside.Text);

            parent.gameObject.SetActive(false);
            Assert.False(outside.IsSubscribed);
            Localizer.language = "English";
            AssertFont(fr, "Default", outside.Text);
        }

        [Fact]
        public void ComplexParentRegistersTheTargetKeyChildrenOnceStarted()
        {
            // A null object and a duplicate add are passed on purpose. The single-entry assertion
            // later shows that neither adds an extra entry.
            Settings();
            var parent = Inactive("Parent", typeof(ComplexFontLocalizedParent)).GetComponent<ComplexFontLocalizedParent>();
            Set(parent, "autoSubscribe", true);
            var menu = Child(null);
            var hud = Child(null);
            parent.TryAddChild("Menu", null);
            parent.TryAddChild("Menu", menu.gameObject);
            parent.TryAddChild("Menu", menu.gameObject);
            parent.TryAddChild("Hud", hud.gameObject);
            parent.TargetKey = "Menu";
            parent.gameObject.SetActive(true);
            Loop.Frame();
            // After the first enable and one frame, menu is still not subscribed. Only the later
            // re-enable subscribes it.
            Assert.False(menu.IsSubscribed);

            parent.gameObject.SetActive(false);
            parent.gameObject.SetActive(true);
            Assert.Single(parent.LocalizedFonts["Menu"]);
            Assert.True(menu.IsSubscribed);
            // hud sits under a key other than TargetKey, so it stays unsubscribed and keeps latin
            // after French is selected.
            Assert.False(hud.IsSubscribed);
            Localizer.language = "French";
            AssertFont(fr, "Default", menu.Text);
            AssertFont(latin, "Default", hud.Text);

            parent.gameObject.SetActive(false);
            Assert.False(menu.IsSubscribed);
            // Removal while disabled, followed by TurnObjectsToILocalizedFont, leaves the Menu
            // list empty.
            parent.TryRemoveChild("Menu", menu.gameObject);
            parent.TurnObjectsToILocalizedFont();
            Assert.Empty(parent.LocalizedFonts["Menu"]);
        }

        [Fact]
        public void FontFileOnDiskGivesNamedPacksUsingTheFontOwnMaterial()
        {
            Settings();
            latin.FontAssets.Reverse(); // listed in any order in the inspector
            var logs = new List<string>();
            // Messages are captured so that the error logged for the missing file can be checked.
            Application.LogCallback log = (condition, stack, type) => logs.Add(condition);
            var dir = Directory.CreateTempSubdirectory("fonts");
            Application.logMessageReceivedThreaded += log;
            try
            {
                // A 16-byte file named Main.ttf is written into the temporary directory for
                // FontAssets to load.
                File.WriteAllBytes(Path.Combine(dir.FullName, "Main.ttf"), new byte[16]);
                var assembly = new FontAssembly(null);
                assembly.FontAssets.Add(new FontAssets(0, "Disk", dir, "Main.ttf"));
                var packs = assembly.FontAssets[0].FontAssetMaterialPacks;
                Assert.Equal(new[] { "Main.ttf - Importance0 - Default", "Main.ttf - Importance0 - Outline" }, packs.Select(p => p.FontAsset.name));
                Assert.Equal("<font=\"Main.ttf - Importance0 - Outline\">", packs[1].GetStyleOpeningTag());

                // For a file-based pack, the returned material is the font's own material, with
                // its atlas as _MainTex. The id is "<assembly id>_<importance>".
                Assert.True(FontManager.TryGetFontAndMaterial("Outline", 0, assembly, out var material, out var font, out var id));
                Assert.Same(packs[1].FontAsset, font);
                Assert.Same(font.material, material);
                Assert.Same(font.atlasTexture, material.GetTexture("_MainTex"));
                Assert.Equal("Disk_0", id);

                // A pack built directly from a font and category is not valid. A missing file
                // yields no packs and a logged error.
                Assert.False(new FontAssetMaterialPack(font, "Default", 0).IsValid);
                Assert.Empty(new FontAssets(0, "Gone", dir, "Missing.ttf").FontAssetMaterialPacks);
                Assert.Contains(logs, l => l.Contains("Material shoudn't be null"));
            }
            finally
            {
                // The cleanup runs in finally so a failed assertion does not leave the log handler
                // or the temporary files behind.
                Application.logMessageReceivedThreaded -= log;
                dir.Delete(true);
            }
        }

        [Fact]
        public void SettingsGenerateTheCategoriesFileAndBakeMissingMaterials()
        {
            // This French assembly lacks Outline at importance 0, which is what the bake step
            // fills in.
            Settings(Assembly("Fr", new[] { "Default" }, Title));
            string current = Directory.GetCurrentDirectory();
            var dir = Directory.CreateTempSubdirectory("fonts");
            // The current directory is process-wide, so it is pointed at a temporary folder for
            // the relative asset path and restored in finally.
            Directory.SetCurrentDirectory(dir.FullName);
            try
            {
                // There are no categories before the text file exists.
                Assert.Null(EditorFontsUtility.GetMaterialsCategories());
                settings.GenerateMaterialsCategoryTextFile();
                Assert.True(File.Exists("Assets/Resources/Loc/MaterialsCategories.txt"));
                Assert.Equal(new[] { "Default", "Outline", "BigOutline" }, EditorFontsUtility.GetMaterialsCategories());
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
                dir.Delete(true);
            }

            // With a required category missing, French loads no assembly.
            Assert.Empty(FontManager.GetFontAssemblies("French"));
            // The bake is expected to add an Outline material named after fr's font, using fr's
            // own atlas rather than latin's material. That gives 3 materials: Default and Outline
            // at importance 0, and Default at importance 1.
            settings.TryBake();
            var baked = fr.FontAssets[0].Materials.Find(x => x.Category == "Outline").Material;
            Assert.Equal("Fr0 - Importance0 - Outline", baked.name);
            Assert.Same(FontOf(fr, 0).atlasTexture, baked.GetTexture("_MainTex"));
            Assert.NotSame(MatOf(latin, 0, "Outline"), baked);
            Assert.Equal(3, fr.FontAssets.Sum(x => x.Materials.Count));
            // After reloading, the baked assembly qualifies for French.
            FontManager.LoadNativeFonts();
            Assert.Single(FontManager.GetFontAssemblies("French"));
        }

        [Fact]
        public void EditorFontAssemblyChecksReportWhatTheyName()
        {
            Settings();
            // This entry repeats latin's importance 0, leaves Default's material null, lists Glow
            // twice and omits Outline. Each editor check below is expected to report its part.
            var data = new EditorFontAssembly.EditorFontAssets { Importance = 0, Materials = {
                new EditorFontAssembly.MaterialWithCategory(null, "Default"),
                new EditorFontAssembly.MaterialWithCategory(Mat("a"), "Glow"), new EditorFontAssembly.MaterialWithCategory(Mat("b"), "Glow") } };
            latin.FontAssets.Add(data);

            Assert.True(data.ShowMissingMaterialCategoriesInfoBox());
            Assert.StartsWith("Missing Material Categories : Outline\r\n", (string)Get(data, "missingMaterialCategoriesText"));
            Assert.True(data.ShowInexistantMaterialCategoriesForImportance());
            Assert.EndsWith("Level 0 : Glow, Glow", (string)Get(data, "inexistantMaterialCategoriesForImportance"));
            Assert.True(data.ShowEmptyMaterials());
            Assert.Equal("These Materials are empty : Default", Get(data, "emptyMaterials"));
            Assert.True(data.ShowDuplicatedMaterialCategories());
            Assert.Equal("These Materials are duplicated : Glow", Get(data, "duplicatedMaterialCategories"));
            Assert.True(data.DoesImportanceExist());
            Assert.True(latin.ShowDuplicatedImportance());
            Assert.Equal("These Importance Levels are duplicated : 0", Get(latin, "duplicatedImportanceText"));

            // Importance 5 is not in the table, so the entry no longer duplicates an importance
            // and its missing categories are not reported.
            data.Importance = 5;
            Assert.False(data.DoesImportanceExist() || data.ShowMissingMaterialCategoriesInfoBox() || latin.ShowDuplicatedImportance());
            // latin's own importance-0 entry reports no problem.
            Assert.False(latin.FontAssets[0].ShowMissingMaterialCategoriesInfoBox() || latin.FontAssets[0].ShowEmptyMaterials() || latin.FontAssets[0].ShowDuplicatedMaterialCategories());
        }

        [Theory]
        [InlineData("complete", 1)]
        [InlineData("category missing", 0)]
        [InlineData("importance duplicated", 0)]
        [InlineData("importance missing", 0)]
        [InlineData("importance missing, no category needed", 1)]
        [InlineData("no entry", 0)]
        public void AnAssemblyIsLoadedWithOnePackPerCategoryAndOneEntryPerImportance(string shape, int loaded)
        {
            // "category missing" gives importance 0 only Default. "importance duplicated" adds a
            // second importance 0. The "importance missing" shapes have no importance-1 entry. "no
            // entry" has no font assets at all. Only a complete assembly, or a gap whose
            // importance needs no category, is expected to load.
            var french = shape == "no entry" ? Assembly("Fr")
                : shape == "category missing" ? Assembly("Fr", Title, Title)
                : shape.StartsWith("importance missing") ? Assembly("Fr", Main)
                : Assembly("Fr", Main, Title);
            if (shape == "importance duplicated") french.FontAssets.Add(Assembly("Fr", Main).FontAssets[0]);
            Settings(french);
            if (shape.EndsWith("no category needed"))
            {
                // The importance-1 table row and latin's importance-1 materials are cleared after
                // Settings, and the default assembly is still expected to be valid.
                FontSettings.MaterialsByImportances[1].MaterialCategories.Clear();
                latin.FontAssets[1].Materials.Clear();
            }

            var assemblies = FontManager.GetFontAssemblies("French");
            Assert.Equal(loaded, assemblies.Count);
            Assert.True(FontManager.DefaultFontAssembly.IsValid());
            // Even when Fr has no importance-1 entry, the loaded assembly is expected to have Fr_0
            // and Fr_1, each with a font asset.
            if (loaded == 1) Assert.Equal(new[] { "Fr_0", "Fr_1" }, assemblies[0].FontAssets.Select(x => x.Id));
            if (loaded == 1) Assert.All(assemblies[0].FontAssets, x => Assert.NotNull(x.FontAsset));
        }

        [Fact]
        public void AnUnknownLanguageGetsANewListWithTheDefaultAssembly()
        {
            Settings();
            // An unknown language gets a one-element list holding the default assembly, built anew
            // on each call. A configured language returns the same list every time.
            var assemblies = FontManager.GetFontAssemblies("Klingon");
            Assert.Same(FontManager.DefaultFontAssembly, Assert.Single(assemblies));
            Assert.NotSame(assemblies, FontManager.GetFontAssemblies("Klingon"));
            Assert.Same(FontManager.GetFontAssemblies("French"), FontManager.GetFontAssemblies("French"));
        }

        [Fact]
        public void ALanguageInALaterGroupGainsItsAssembliesAlone()
        {
            Settings();
            var groups = (List<FontSettings.EditorLanguageFontAssembly>)Get(settings, "languagesAndFontAssemblies");
            // Spanish is added to French's group and to a later group with latin2. It gets Fr then
            // Latin2, and French keeps only Fr.
            groups[1].LanguageNames.Add("Spanish");
            groups.Add(new FontSettings.EditorLanguageFontAssembly { LanguageNames = new List<string> { "Spanish" }, FontAssemblies = new List<EditorFontAssembly> { latin2 } });
            Assert.Equal(new[] { "Fr", "Latin2" }, FontManager.GetFontAssemblies("Spanish").Select(x => x.Id));
            Assert.Equal(new[] { "Fr" }, FontManager.GetFontAssemblies("French").Select(x => x.Id));
        }

        [Theory]
        [InlineData("Latin_0", "English", 0, false)]
        [InlineData("Latin_1", "English", 0, false)]
        [InlineData("Latin_0", "English", 1, true)]
        [InlineData("Latin2_1", "English", 1, false)]
        [InlineData("Latin_0", "French", 0, true)]
        [InlineData("Latin_0", "Klingon", 0, false)]
        [InlineData("Fr_0", null, -1, true)]
        [InlineData("Latin_0", null, -1, false)]
        public void ShouldChangeFontAssetWhenTheIdIsNotInTheAssemblyOfThatLanguageAndIndex(string id, string language, int index, bool expected)
        {
            // The result is true when the id is not in the assembly for that language and index.
            // For example, Latin_0 for English at index 1 (latin2) is true, and Latin_1 at index 0
            // is false. An unknown language falls back to latin. With null and -1, Latin_0 needs
            // no change but Fr_0 does.
            Settings();
            Assert.Equal(expected, FontManager.ShouldChangeFontAsset(id, language, index));
        }
    }
}
