/*
 * Asset holding the tooltip part types grouped by category, the list of tooltip types and an icon
 * dictionary. GetPartTypes builds an Odin Inspector dropdown list from the grouped part types once
 * and stores it in a hidden Odin-serialized field, so later calls return the stored list. GetIcon
 * and GetTooltipTypes read the other two tables directly.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.Serialization;

namespace CydaRex.UI.Tooltips
{
    [CreateAssetMenu(fileName = "Generic Tooltip Data", menuName = "TP Lib/Tooltip/Data")]
    public class GenericTooltipData : SerializedScriptableObject
    {
        /// <summary>
        /// Each key is a category name, and each string in its table becomes one dropdown entry.
        /// </summary>
        [SerializeField]
        private Dictionary<string, DataStringTable> tooltipPartTypes;
        [SerializeField]
        private DataStringTable genericTooltipTypes;
        [SerializeField]
        [FormerlySerializedAs("dataSpriteDictionary")]
        private DataSpriteDictionary iconsDictionary;
        /// <summary>
        /// Once this stored list is non-null, GetPartTypes returns it and
        /// GenerateValueDropdownItems is not called again.
        /// </summary>
        [OdinSerialize, HideInInspector]
        private ValueDropdownList<string> savedValueDropdownItems;

        public Sprite GetIcon(string id)
        {
            return iconsDictionary.GetSpriteById(id);
        }

        /// <summary>
        /// value = key
        /// value used to be displayed
        /// key is the value used to actually bind the property
        /// A little odd, but that's the syntax used by Odin
        /// https://odininspector.com/attributes/value-dropdown
        /// </summary>
        public IEnumerable GetPartTypes() => savedValueDropdownItems ?? (savedValueDropdownItems = GenerateValueDropdownItems());

        ValueDropdownList<string> GenerateValueDropdownItems()
        {
            savedValueDropdownItems = null;
            ValueDropdownList<string> values = new ValueDropdownList<string>();
            foreach (KeyValuePair<string, DataStringTable> kvp in tooltipPartTypes)
            {
                for (int i = 0; i < kvp.Value._Strings.Length; i++)
                {
                    // The label joins category and type with " / ", and the value is the bare
                    // type. Key "Stats" with strings "Attack" and "Defense" gives "Stats / Attack"
                    // -> "Attack" and "Stats / Defense" -> "Defense". The same string under two
                    // categories gives two entries with the same value.
                    values.Add(kvp.Key + " / " + kvp.Value._Strings[i], kvp.Value._Strings[i]);
                }
            }
            return values;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without touching the table.
        /// </summary>
        public List<string> GetTooltipTypes() => genericTooltipTypes._Strings.ToList();
    }
}
