/*
 * Base for one section of a tooltip. A part shows only when its tooltipType is among the requested
 * types and the current client allows display, and it redraws when the client raises
 * OnRefreshTooltip or the Localizer relocalizes. TryRefreshDisplay is the entry point, swapping
 * subscriptions when the client changes, and subclasses fill in Refresh.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using CydaRex.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace CydaRex.UI.Tooltips
{
    public abstract class TPGenericTooltipPart : MonoBehaviour
    {
        [SerializeField]
        private string tooltipType;

        public string TooltipType => tooltipType;

        public event Action OnDisplayChanged = () => { };

        protected TooltipClassInterface.ITooltipClient currentClient;
        protected TPGenericTooltip currentGenericTooltip;
        protected List<string> currentTooltipTypes;

        /// <summary>
        /// Show and Hide raise OnDisplayChanged only when activeSelf actually changes, so repeated
        /// calls are silent.
        /// </summary>
        public void Hide()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            gameObject.SetActive(false);
            OnDisplayChanged?.Invoke();
        }

        public void Show()
        {
            if (gameObject.activeSelf)
            {
                return;
            }

            gameObject.SetActive(true);
            OnDisplayChanged?.Invoke();
        }

        public virtual void TryRefreshDisplay(List<string> tooltipTypes, TooltipClassInterface.ITooltipClient tooltipClient, TPGenericTooltip genericTooltip)
        {
            currentGenericTooltip = genericTooltip;
            currentTooltipTypes = tooltipTypes;

            // The old client is unsubscribed first so a replaced client no longer refreshes this
            // part, and passing the same client again skips this block, so its handler is not
            // added twice.
            if (currentClient != tooltipClient)
            {
                if (currentClient != null)
                {
                    currentClient.OnRefreshTooltip -= RefreshDisplay;
                }

                if (tooltipClient != null)
                {
                    tooltipClient.OnRefreshTooltip += RefreshDisplay;
                }
                currentClient = tooltipClient;
            }

            // A null client always hides the part.
            if (CanRefreshDisplay(tooltipTypes) && currentClient != null && currentClient.CanDisplayTooltip())
            {
                Show();

                RefreshDisplay();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Reuses the first count pooled objects, reactivating hidden ones, and instantiates only
        /// the shortfall under parent; createPrefabAction configures every used object,
        /// onInstantiate runs only for new ones. With 5 pooled and count 3, three are reused and
        /// two deactivated, not destroyed.
        /// </summary>
        public static void PooledLineInstantiation<T>(T prefab, Transform parent, int count, Action<int, T> createPrefabAction, Action<int> onInstantiate, ref List<T> currentObjects) where T : Component
        {
            int i = 0;
            for (i = 0; i < count; i++)
            {
                if (currentObjects.Count > i)
                {
                    createPrefabAction?.Invoke(i, currentObjects[i]);
                    if (!currentObjects[i].gameObject.activeSelf)
                    {
                        currentObjects[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    T currentObject = Instantiate(prefab, parent);
                    currentObjects.Add(currentObject);
                    createPrefabAction?.Invoke(i, currentObject);
                    onInstantiate?.Invoke(i);
                }
            }

            //Hides unneeded objects
            for (; i < currentObjects.Count; i++)
            {
                currentObjects[i].gameObject.SetActive(false);
            }
        }

        public virtual void SetGenericTooltip(TPGenericTooltip tooltip)
        {
            currentGenericTooltip = tooltip;
        }

        protected virtual void Refresh() { }

        /// <summary>
        /// Also runs on relocalization, possibly before TryRefreshDisplay has stored a tooltip and
        /// types, in which case it does nothing. When shown, it relayouts the tooltip only while
        /// that tooltip is displayed.
        /// </summary>
        protected virtual void RefreshDisplay()
        {
            if (currentGenericTooltip == null || currentTooltipTypes == null)
            {
                return;
            }

            if (CanRefreshDisplay(currentTooltipTypes) && currentClient != null && currentClient.CanDisplayTooltip())
            {
                Show();

                Refresh();

                if (currentGenericTooltip.Displayed)
                {
                    currentGenericTooltip.RefreshLayout(false);
                }
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Case-sensitive exact match of this part's type against the list.
        /// </summary>
        public bool CanRefreshDisplay(List<string> tooltipTypes)
        {
            return tooltipTypes.Contains(TooltipType);
        }

        private void Awake()
        {
            Localizer.onLocalize += RefreshDisplay;
        }

        /// <summary>
        /// Removes both subscriptions so the Localizer and a live client stop calling back into a
        /// destroyed part.
        /// </summary>
        private void OnDestroy()
        {
            Localizer.onLocalize -= RefreshDisplay;
            if (currentClient != null)
            {
                currentClient.OnRefreshTooltip -= RefreshDisplay;
            }
        }

        private IEnumerable GetTypes()
        {
            return TooltipManager.Instance.GetPartTypes();
        }
    }
}
