using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

#if UNITY_EDITOR
using Object = UnityEngine.Object;
#endif

namespace CydaRex.Localization.ScriptableObjects
{
    public static class EditorFontsUtility
    {
        public static class Constants
        {
            public const string MaterialExtension = ".mat";
            public const string MaterialsDirectoryName = "Materials";
            public const string MainTexShaderPropertyName = "_MainTex";
            public const string Importance = "Importance";
            public const string FormatedImportance = "Importance{0}";
            public const string MaterialCategoriesFullPath = "Assets/Resources/Loc/MaterialsCategories.txt";
            public const string MaterialCategoriesResourcesPath = "Loc/MaterialsCategories";
            public const string SDFPrefix = " SDF";
            public const string FontSettingsFullPath = "Assets/Resources/Loc/FontSettings.asset";
        }

        public static void BakeMaterials()
        {
            int[] sortedImportanceLevels = GetImportanceLevels(FontSettings.DefaultFontAssembly).ToArray();
            Dictionary<int, List<string>> materialsCategoriesByImportance = SortMaterialsCategoriesByImportance(FontSettings.DefaultFontAssembly, sortedImportanceLevels);

            for (int i = 0; i < FontSettings.LanguagesAndFontAssemblies.Count; i++)
            {
                foreach (EditorFontAssembly fontAssembly in FontSettings.LanguagesAndFontAssemblies[i].FontAssemblies)
                {
                    if (fontAssembly.FontAssets.Count == 0)
                    {
                        continue;
                    }

                    BakeMaterials(fontAssembly, FontSettings.DefaultFontAssembly, sortedImportanceLevels, materialsCategoriesByImportance);
                }
            }
        }

        public static IEnumerable<string> GetMaterialsCategories()
        {
            TextAsset actionIdsAsset = Resources.Load<TextAsset>(Constants.MaterialCategoriesResourcesPath);
            if (actionIdsAsset == null)
            {
                return null;
            }
            return actionIdsAsset.text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static IEnumerable<Material> GetAvailableMaterials(EditorFontAssembly.EditorFontAssets fontData)
        {
            List<Material> materials = new List<Material>();

            return materials;
        }

        public static IEnumerable<string> GetStyleNames()
        {
            List<string> styleNames = new List<string>();

            FieldInfo fieldInfo = typeof(TMPro.TMP_StyleSheet).GetField("m_StyleList", BindingFlags.Instance | BindingFlags.NonPublic);

            TMPro.TMP_StyleSheet styleSheet = TMPro.TMP_Settings.defaultStyleSheet;

            if (styleSheet != null)
            {
                var styleList = (List<TMPro.TMP_Style>)fieldInfo.GetValue(styleSheet);

                for (int i = 0; i < styleList.Count; i++)
                {
                    TMPro.TMP_Style styleData = styleList[i];

                    if (!styleNames.Contains(styleData.name))
                    {
                        styleNames.Add(styleData.name);
                    }
                }
            }

            return styleNames;
        }

        #region Private Methods
        private static void BakeMaterials(EditorFontAssembly fontAssembly, EditorFontAssembly defaultFontAssembly, IEnumerable<int> importanceLevels, Dictionary<int, List<string>> materialsTypeByImportances)
        {
            foreach (int importance in importanceLevels)
            {
                EditorFontAssembly.EditorFontAssets fontData = fontAssembly.FontAssets.Find(x => x.Importance == importance);
                EditorFontAssembly.EditorFontAssets defaultFontData = defaultFontAssembly.FontAssets.Find(x => x.Importance == importance);

                // A missing importance is completed in runtime, and without a font asset there is
                // no atlas to bake the materials on.
                if (fontData == null || fontData.TMP_FontAsset == null)
                {
                    continue;
                }

                foreach (string materialCategory in materialsTypeByImportances[importance])
                {
                    if (fontData.Materials.Find(x => x.Category == materialCategory) != null)
                    {
                        continue;
                    }

                    Material defaultMaterial = defaultFontData.Materials.Find(x => x.Category == materialCategory).Material;

                    if (defaultMaterial == null)
                    {
                        continue;
                    }

                    // Copy of the default Material of this category, sampling this font asset's
                    // atlas, for example "Main SDF - Importance1 - Outline".
                    Material material = new Material(defaultMaterial)
                    {
                        name = fontData.TMP_FontAsset.name + " - " + string.Format(Constants.FormatedImportance, importance) + " - " + materialCategory
                    };
                    material.SetTexture(Constants.MainTexShaderPropertyName, fontData.TMP_FontAsset.atlasTexture);

                    fontData.Materials.Add(new EditorFontAssembly.MaterialWithCategory(material, materialCategory));
                }
            }
        }

        private static string GetMaterialsDirectoryPath(EditorFontAssembly.EditorFontAssets fontData)
        {

            return string.Empty;
        }

        private static IEnumerable<int> GetImportanceLevels(EditorFontAssembly defaultFontAssembly)
        {
            List<int> importanceLevels = new List<int>();

            foreach (EditorFontAssembly.EditorFontAssets item in defaultFontAssembly.FontAssets)
            {
                importanceLevels.Add(item.Importance);
            }

            importanceLevels = importanceLevels.OrderBy(x => x).ToList();

            return importanceLevels;
        }

        private static Dictionary<int, List<string>> SortMaterialsCategoriesByImportance(EditorFontAssembly fontAssembly, IEnumerable<int> importanceLevels = null)
        {
            if (fontAssembly == null)
            {
                return null;
            }

            importanceLevels = importanceLevels ?? GetImportanceLevels(fontAssembly);

            Dictionary<int, List<string>> materialsCategoryByImportances = new Dictionary<int, List<string>>();

            foreach (int importance in importanceLevels)
            {
                EditorFontAssembly.EditorFontAssets materialGroup = fontAssembly.FontAssets.Find(x => x.Importance == importance);
                List<string> materialsCategories = new List<string>();

                foreach (EditorFontAssembly.MaterialWithCategory material in materialGroup.Materials)
                {
                    if (!materialsCategories.Contains(material.Category))
                    {
                        materialsCategories.Add(material.Category);
                    }
                }

                materialsCategoryByImportances.Add(importance, materialsCategories);
            }

            return materialsCategoryByImportances;
        }
        #endregion
    }
}
