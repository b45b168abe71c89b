/*
 * Loads the localization table from a Resources TextAsset, splits it into non-empty lines, and
 * returns the comma-separated, non-empty fields of the first line as language ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex.Localization
{
    public static class LocalizationUtils
    {
        public static IEnumerable<string> GetLanguageIds()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(global::Constants.__LOCALIZATION_FILENAME);
            
            string[] lines = textAsset.text.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            return lines[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
