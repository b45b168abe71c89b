/*
 * Tooltip that shows data from one client at a time through a set of parts, each refreshing itself
 * from the client and the requested part types. SetTooltipClient swaps the client, moves the
 * OnRefreshTooltip subscription and the IClientUtilsSetter set and remove calls, then lets every
 * part refresh when the client can display. A client refresh that reports nothing to show hides
 * the tooltip, and hiding clears the client. Position changes of the directed follow element are
 * forwarded through OnPositionChanged.
 */
using System;
using System.Collections.Generic;
using CydaRex.UI.Tooltips.TooltipClassInterface;
using UnityEngine;

namespace CydaRex.UI.Tooltips
{
    /// <summary>
    /// Poorly named for legacy reasons.
    /// It is the prefab related to the tooltip.
    /// </summary>
    public class TPGenericTooltip : TooltipBase
    {
        [SerializeReference]
        TPGenericTooltipPart[] tooltipParts;

        List<string> tooltipTypes;

        ITooltipClient currentClient = null;

        public event Action OnPositionChanged = () => { };

        public DirectedFollowElement DirectedFollowElement => FollowElement as DirectedFollowElement;
        public ITooltipClient CurrentClient => currentClient;

        /// <summary>
        /// Linear search that returns the first part whose TooltipType equals type, or null.
        /// </summary>
        public TPGenericTooltipPart GetTooltipPart(string type)
        {
            foreach (TPGenericTooltipPart part in tooltipParts)
            {
                if (part.TooltipType == type)
                    return part;
            }

            return null;
        }

        public void SetTooltipClient(List<string> tooltipTypes, ITooltipClient tooltipClient)
        {
            this.tooltipTypes = tooltipTypes;
            // Unsubscribing the old client and calling its OnClientRemove before switching keeps
            // only the current client wired to CheckIfEmpty.
            if(currentClient != tooltipClient)
            {
                if (currentClient != null) currentClient.OnRefreshTooltip -= CheckIfEmpty;
                if(currentClient is IClientUtilsSetter oldUtilsSetter) oldUtilsSetter.OnClientRemove();

                currentClient = tooltipClient;
                if (currentClient != null) currentClient.OnRefreshTooltip += CheckIfEmpty;
                if(currentClient is IClientUtilsSetter utilsSetter) utilsSetter.OnClientSet();
            }

            // The type list is stored even when no refresh happens; parts refresh only when a
            // client is set and it can display.
            if(currentClient != null && currentClient.CanDisplayTooltip())
            {
                foreach (TPGenericTooltipPart part in tooltipParts)
                {
                    part.TryRefreshDisplay(this.tooltipTypes, tooltipClient, this);
                }
            }
        }

        public void CheckIfEmpty()
        {
            if (!currentClient.CanDisplayTooltip())
            {
                Hide();
            }
        }

        protected override bool CanBeDisplayed()
        {
            if (currentClient == null) return false;
            return currentClient.CanDisplayTooltip();
        }

        protected override void RefreshContent() { }

        protected override void OnHide()
        {
            base.OnHide();
            // Clearing the client on hide removes its subscription and calls OnClientRemove on it
            // if it is an IClientUtilsSetter.
            SetTooltipClient(new List<string>(), null);
        }

        protected override void Awake()
        {
            base.Awake();

            foreach (TPGenericTooltipPart part in tooltipParts)
            {
                part.SetGenericTooltip(this);
            }

            // FollowElement must be a DirectedFollowElement here, since the as-cast result is used
            // without a null check.
            DirectedFollowElement.OnPositionChanged += OnFollowElementPositionChanged;
        }

        void OnFollowElementPositionChanged()
        {
            OnPositionChanged?.Invoke();
        }
    }
}
