/*
 * Singleton mapping string identifiers to configured tooltips, and exposing icons and type lists
 * from an optional GenericTooltipData asset; without that asset, lookups return null or an empty
 * list.
 */
using System;
using System.Collections.Generic;
using CydaRex.Log;
using UnityEngine;

namespace CydaRex.UI.Tooltips
{
    public class TooltipManager : TPSingleton<TooltipManager>
    {
        [Serializable]
        public class IdentifiableTooltips
        {
            [SerializeField]
            private string identifier;
            [SerializeField]
            private TPGenericTooltip genericTooltip;

            public TPGenericTooltip GenericTooltip => genericTooltip;
            public string Identifier => identifier;

            private List<string> FindTooltipTypes()
            {
                return Instance.GetTooltipTypes();
            }
        }
        [SerializeField]
        private GenericTooltipData genericTooltipData;
        [SerializeField]
        private List<IdentifiableTooltips> tooltips = new List<IdentifiableTooltips>();

        /// <summary>
        /// Reads through Instance rather than this, so any TooltipManager answers from the
        /// singleton's data.
        /// </summary>
        public Sprite GetSprite(string id)
        {
            if (Instance.genericTooltipData == null)
            {
                return null;
            }

            return Instance.genericTooltipData.GetIcon(id);
        }

        /// <summary>
        /// Linear search in list order: the first matching identifier wins, and an unknown one
        /// returns null.
        /// </summary>
        public TPGenericTooltip GetTooltip(string identifier)
        {
            for(int i = 0; i < tooltips.Count; i++)
            {
                if(tooltips[i].Identifier == identifier)
                {
                    return tooltips[i].GenericTooltip;
                }
            }

            return null;
        }

        public System.Collections.IEnumerable GetPartTypes()
        {
            if (Instance.genericTooltipData == null)
            {
                return new List<string>();
            }

            return Instance.genericTooltipData.GetPartTypes();
        }

        /// <summary>
        /// Without a data asset this returns a new empty list, so callers can iterate it without a
        /// null check.
        /// </summary>
        public List<string> GetTooltipTypes()
        {
            if (Instance.genericTooltipData == null)
            {
                return new List<string>();
            }

            return Instance.genericTooltipData.GetTooltipTypes();
        }
    }
}
