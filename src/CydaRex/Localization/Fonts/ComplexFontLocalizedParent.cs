/*
 * Groups GameObjects by category key and refreshes the TextMeshPro fonts of just one category,
 * chosen by TargetKey, rather than every child at once. Start calls TurnObjectsToILocalizedFont,
 * which rebuilds the cache of ILocalizedFont components from the GameObject lists.
 * RegisterChildren, RefreshChildren and UnregisterChildren then read only that cache. Registering
 * hooks each component's RefreshFont to FontManager.OnFontAssemblyChanged, and each component's
 * IsSubscribed flag tracks that hook across calls.
 */
using System.Collections.Generic;
using System.Linq;
using CydaRex.Localization.ScriptableObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace CydaRex.Localization.Fonts
{
    /// <summary>
    /// Class made to order ILocalizedFonts in the right order to avoid font flickering
    /// and permit targetted localized font instead everything
    /// </summary>
    public class ComplexFontLocalizedParent : FontLocalizedParent
    {
        /// <summary>
        /// GameObjects listed per category key; FormerlySerializedAs lets values saved under the
        /// old field name load into this one.
        /// </summary>
        [FormerlySerializedAs("childs")]
        [SerializeField] private Dictionary<string, List<GameObject>> children = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// Derived from children by TurnObjectsToILocalizedFont; changes to children after that
        /// call do not reach this cache until it runs again.
        /// </summary>
        private Dictionary<string, List<ILocalizedFont>> localizedFonts = new Dictionary<string, List<ILocalizedFont>>();

        /// <summary>
        /// Picks the one category the Refresh, Register and Unregister methods act on; an empty or
        /// unknown key makes them return without doing anything.
        /// </summary>
        public string TargetKey { get; set; } = string.Empty;
      
        public Dictionary<string, List<ILocalizedFont>> LocalizedFonts => localizedFonts;
        private bool FontSettingsIsntActivated => !FontSettings.IsActivated;

        public override void RefreshChildren()
        {
            // With font settings off, this method and the other two do nothing.
            if (FontSettings.IsActivated)
            {
                if (string.IsNullOrEmpty(TargetKey) || !LocalizedFonts.ContainsKey(TargetKey))
                {
                    return;
                }

                foreach (ILocalizedFont localizedFont in LocalizedFonts[TargetKey])
                {
                    localizedFont.RefreshFont();
                }
            }
        }

        /// <summary>
        /// Register and refresh all assigned ILocalizedFont components at the same time
        /// </summary>
        public override void RegisterChildren()
        {
            if (FontSettings.IsActivated)
            {
                if (string.IsNullOrEmpty(TargetKey) || !LocalizedFonts.ContainsKey(TargetKey))
                {
                    return;
                }

                foreach (ILocalizedFont localizedFont in LocalizedFonts[TargetKey])
                {
                    // The flag stops repeated RegisterChildren calls from adding the handler
                    // twice, which would refresh twice per assembly change and need two removals.
                    if (!localizedFont.IsSubscribed)
                    {
                        FontManager.OnFontAssemblyChanged += localizedFont.RefreshFont;
                        localizedFont.IsSubscribed = true;
                    }

                    // Runs even for components that were already subscribed, so the text takes the
                    // current font now instead of waiting for the next OnFontAssemblyChanged.
                    localizedFont.RefreshFont();
                }
            }
        }

        public override void UnregisterChildren()
        {
            if (FontSettings.IsActivated)
            {
                if (string.IsNullOrEmpty(TargetKey) || !LocalizedFonts.ContainsKey(TargetKey))
                {
                    return;
                }

                foreach (ILocalizedFont localizedFont in LocalizedFonts[TargetKey])
                {
                    // Only handlers flagged as added are removed, and the flag is reset so a later
                    // RegisterChildren can subscribe again.
                    if (localizedFont.IsSubscribed)
                    {
                        FontManager.OnFontAssemblyChanged -= localizedFont.RefreshFont;
                        localizedFont.IsSubscribed = false;
                    }
                }
            }
        }

        public void TryAddChild(string category, GameObject child)
        {
            // The category list is created on first use; only duplicates within one category are
            // rejected, so one GameObject can sit under several keys.
            if (!children.ContainsKey(category))
            {
                children.Add(category, new List<GameObject>());
            }

            if (children[category].Contains(child))
            {
                return;
            }

            children[category].Add(child);
        }

        public void TryRemoveChild(string category, GameObject child)
        {
            // An unknown category or an absent child is a no-op; an emptied list stays in the
            // dictionary.
            if (!children.ContainsKey(category))
            {
                return;
            }

            if (!children[category].Contains(child))
            {
                return;
            }

            children[category].Remove(child);
        }

        public override void TurnObjectsToILocalizedFont()
        {
            // Clearing first keeps the Add below from throwing on keys left from an earlier build;
            // every category gets an entry even when empty, so ContainsKey passes for categories
            // with no usable fonts.
            localizedFonts.Clear();

            foreach (var child in children)
            {
                localizedFonts.Add(child.Key, new List<ILocalizedFont>());
                for (int i = 0; i < child.Value.Count; i++)
                {
                    // Null entries and children without an ILocalizedFont component are skipped, so
                    // a category can end up with an empty list.
                    if (child.Value[i] != null && child.Value[i].GetComponent<ILocalizedFont>() != null)
                    {
                        localizedFonts[child.Key].Add(child.Value[i].GetComponent<ILocalizedFont>());
                    }
                }
            }
        }

        private void CheckDuplicatedChildsInList()
        {
            List<(string, GameObject)?> checkedObjects = new List<(string, GameObject)?>();
            // Checks across all categories; an object listed under "Title" and then "Body" is
            // logged once, naming "Title" as the first list.
            for (int childIndex = 0; childIndex < children.Count; childIndex++)
            {
                var child = children.ElementAt(childIndex);
                for (int i = 0; i < child.Value.Count; i++)
                {
                    if (child.Value[i] == null)
                    {
                        continue;
                    }

                    // With a nullable element type, Find returns null when nothing matches; stored
                    // entries are never null, so x.Value does not throw.
                    var check = checkedObjects.Find(x => x.Value.Item2 == child.Value[i]);

                    if (check != null)
                    {
                        Debug.Log("This GameObject (" + child.Value[i].name + ") is duplicated ! The first iteration of this object is present in this list : " + check.Value.Item1);
                    }
                    else
                    {
                        checkedObjects.Add((child.Key, child.Value[i]));
                    }
                }
            }
        }

        private void Start()
        {
            // Until this runs, the cache is empty and the Register and Refresh methods return
            // early for every key.
            TurnObjectsToILocalizedFont();
        }
    }
}
