/*
 * Tooltip client that also supplies the title text for its tooltip.
 */
namespace CydaRex.UI.Tooltips.TooltipClassInterface
{
    public interface ITooltipTitleClient : ITooltipClient
    {
        string GetTitleTooltipText();
    }
}
