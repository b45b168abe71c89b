/*
 * Drives a list of child GameObjects, kept by hand or discovered, as one group of localized fonts.
 * TurnObjectsToILocalizedFont resolves the serialized childs list into ILocalizedFont components.
 * That happens at Start, or earlier when RegisterChildren finds the list empty. Refresh, subscribe
 * and unsubscribe then go to each resolved component, and FindChildren rebuilds childs from
 * LocalizedFont and LanguageLabel components below this object, inactive ones included.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using UnityEngine;

namespace CydaRex.Localization.Fonts
{
    public class SimpleFontLocalizedParent : FontLocalizedParent
    {
        private bool FontSettingsIsntActivated => !FontSettings.IsActivated;

        public List<ILocalizedFont> LocalizedFonts => localizedFonts;

        public override void RefreshChildren()
        {
            if (FontSettings.IsActivated)
            {
                // Before the list is resolved this loop has nothing to refresh.
                foreach (ILocalizedFont localizedFont in LocalizedFonts)
                {
                    localizedFont.RefreshFont();
                }
            }
        }

        public override void RegisterChildren()
        {
            if (FontSettings.IsActivated)
            {
                // OnEnable runs before Start, so with autoSubscribe the first registration
                // resolves the children itself instead of iterating an empty list.
                if (localizedFonts == null || localizedFonts.Count == 0)
                {
                    TurnObjectsToILocalizedFont();
                }
                foreach (ILocalizedFont localizedFont in LocalizedFonts)
                {
                    localizedFont.Subscribe(true);
                    localizedFont.RefreshFont();
                }
            }
        }

        public override void UnregisterChildren()
        {
            if (FontSettings.IsActivated)
            {
                foreach (ILocalizedFont localizedFont in LocalizedFonts)
                {
                    localizedFont.Subscribe(false);
                }
            }
        }

        public override void TurnObjectsToILocalizedFont()
        {
            // Rebuilds from scratch, so objects removed from childs are dropped; only the first
            // ILocalizedFont on each object is taken.
            localizedFonts.Clear();
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i].GetComponent<ILocalizedFont>() != null)
                {
                    localizedFonts.Add(childs[i].GetComponent<ILocalizedFont>());
                }
            }
        }

        private void Start()
        {
            TurnObjectsToILocalizedFont();
        }

        [SerializeField] protected List<GameObject> childs = new List<GameObject>();

        private List<ILocalizedFont> localizedFonts = new List<ILocalizedFont>();

        public void AddChild(LocalizedFont localizedFont)
        {
            // Only extends childs; the resolved list picks this up at the next
            // TurnObjectsToILocalizedFont.
            childs.Add(localizedFont.gameObject);
        }

        public void AddChilds(List<LocalizedFont> localizedFonts)
        {
            foreach (LocalizedFont localizedFont in localizedFonts)
            {
                AddChild(localizedFont);
            }
        }

        public void FindChildren()
        {
            LocalizedFont[] localizedFonts = GetComponentsInChildren<LocalizedFont>(true);
            LanguageLabel[] languageLabels = GetComponentsInChildren<LanguageLabel>(true);

            // An object holding both a LocalizedFont and a LanguageLabel is listed twice.
            childs.Clear();
            childs.AddRange(localizedFonts.Select(x => x.gameObject));
            childs.AddRange(languageLabels.Select(x => x.gameObject));
        }
    }
}
