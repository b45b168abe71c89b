/*
 * Base for components that show a tooltip while the pointer is over them. Entering shows it when
 * the subclass's CanDisplayTooltip allows, and leaving always hides it. Before each show,
 * SetTooltipContent hands the tooltip's follow element either this object's follow data or null,
 * depending on overrideFollowDatas.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CydaRex.UI
{
    /// <summary>
    /// Simpliest way to make an object display a tooltip.
    /// </summary>
    public abstract class TooltipBaseDisplayer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private TooltipBase tooltip;

        [SerializeField]
        private bool overrideFollowDatas;

        [SerializeField]
        private FollowElement.FollowDatas followDatas;



        protected abstract Type TooltipType { get; }
        protected abstract bool CanDisplayTooltip();
        public bool OverrideFollowDatas => overrideFollowDatas;
        public FollowElement.FollowDatas FollowDatas => followDatas;

        protected virtual string WrongTooltipTypeMessage { get => string.Format("Should be a type of {0}", TooltipType); }
        /// <summary>
        /// True when the assigned tooltip's exact runtime type differs from TooltipType; a subclass
        /// of TooltipType also counts as different.
        /// </summary>
        bool ShowInfoBox => tooltip != null && tooltip.GetType() != TooltipType;

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (CanDisplayTooltip())
                DisplayTooltip(true);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            // Hide is called whether or not the tooltip was shown on enter.
            DisplayTooltip(false);
        }

        protected virtual void DisplayTooltip(bool display)
        {
            if (display)
            {
                SetTooltipContent(tooltip);
                tooltip.Display();
            }
            else
            {
                tooltip.Hide();
            }
        }

        protected virtual void SetTooltipContent(TooltipBase tooltip)
        {
            // Null is passed when the override flag is off, so this object's followDatas are used
            // only when the flag is set.
            tooltip.FollowElement.ChangeFollowDatas(overrideFollowDatas ? followDatas : null);
        }
    }
}
