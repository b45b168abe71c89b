/*
 * Base classes for tooltip clients that allow display by default. Their refresh events start with
 * an empty handler, so raising them with no subscribers does nothing. Only the serializable one
 * can raise its event, through TriggerRefreshTooltip, and it offers an empty Init hook.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace CydaRex.UI.Tooltips.ConstantTooltipClients
{
    [Serializable]
    public abstract class ConstantTooltipClient : TooltipClassInterface.ITooltipClient, TooltipClassInterface.IClientUtilsRemoteEvent
    {
        public event Action OnRefreshTooltip = () => { };

        public virtual bool CanDisplayTooltip()
        {
            return true;
        }

        public void TriggerRefreshTooltip()
        {
            OnRefreshTooltip?.Invoke();
        }

        public virtual void Init() { }
    }

    public abstract class TPScriptableConstantTooltipClient : SerializedScriptableObject, TooltipClassInterface.ITooltipClient
    {
        public event Action OnRefreshTooltip = () => { };

        public bool CanDisplayTooltip()
        {
            return true;
        }
    }
}
