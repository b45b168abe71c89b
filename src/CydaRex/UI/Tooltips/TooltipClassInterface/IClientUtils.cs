/*
 * Two small tooltip interfaces: one triggers a tooltip refresh, the other receives client set and
 * remove notifications.
 */
namespace CydaRex.UI.Tooltips.TooltipClassInterface
{
    public interface IClientUtilsRemoteEvent
    {
        void TriggerRefreshTooltip();
    }


    public interface IClientUtilsSetter
    {
        void OnClientRemove();
        void OnClientSet();
    }
}
