/*
 * ScriptableObject asset holding an editable list of part type strings, made from the asset menu;
 * the private GetTypes returns the part types from the TooltipManager singleton.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex.UI.Tooltips
{
    [CreateAssetMenu(fileName = "Tooltip Part Types Template", menuName = "TP Lib/Tooltip/PartTypesTemplate")]
    public class TooltipPartTypesTemplate : SerializedScriptableObject
    {
        [SerializeField]
        private List<string> types = new List<string>();

        public List<string> Types => types;

        private System.Collections.IEnumerable GetTypes()
        {
            return TooltipManager.Instance.GetPartTypes();
        }
    }
}
