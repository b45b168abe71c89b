/*
 * Asset-menu ScriptableObject tooltip client with a fixed title, looked up from the stored
 * localization key through Localizer.Get on each call.
 */
using CydaRex.Localization;
using UnityEngine;

namespace CydaRex.UI.Tooltips.ConstantTooltipClients
{
    [CreateAssetMenu(fileName = "TitleTooltipClient", menuName = "TP Lib/Tooltip/TitleTooltipClient")]
    public class TPScriptableTitleConstantTooltipClient : TPScriptableConstantTooltipClient, TooltipClassInterface.ITooltipTitleClient
    {
        [SerializeField]
        private string titleLocalizationKey;

        public string GetTitleTooltipText()
        {
            return Localizer.Get(titleLocalizationKey);
        }
    }
}
