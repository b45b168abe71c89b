/*
 * Tooltip source that raises OnRefreshTooltip and reports whether a tooltip may show.
 */
using System;

namespace CydaRex.UI.Tooltips.TooltipClassInterface
{
    public interface ITooltipClient
    {
        event Action OnRefreshTooltip;

        bool CanDisplayTooltip();
    }
}
