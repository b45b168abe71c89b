/*
 * Serializable tooltip client with a fixed title: each call looks up the stored key through
 * Localizer.Get rather than caching text.
 */
using CydaRex.Localization;
using UnityEngine;

namespace CydaRex.UI.Tooltips.ConstantTooltipClients
{
    [System.Serializable]
    public class ConstantTitleTooltipClient : ConstantTooltipClient, TooltipClassInterface.ITooltipTitleClient
    {
        [SerializeField]
        private string titleLocalizationKey;

        public string GetTitleTooltipText()
        {
            return Localizer.Get(titleLocalizationKey);
        }
    }
}
