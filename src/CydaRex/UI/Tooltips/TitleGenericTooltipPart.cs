/*
 * Tooltip part that writes a title client's text into a TextMeshPro label; other clients leave the
 * label's previous text unchanged.
 */
using TMPro;
using CydaRex.UI.Tooltips.TooltipClassInterface;
using UnityEngine;

namespace CydaRex.UI.Tooltips
{
    public class TitleGenericTooltipPart : TPGenericTooltipPart
    {
        [SerializeField]
        private TextMeshProUGUI label;

        protected override void Refresh()
        {
            if (currentClient is ITooltipTitleClient client)
            {
                label.text = client.GetTitleTooltipText();
            }
        }
    }
}
