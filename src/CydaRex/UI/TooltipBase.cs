using UnityEngine;
using UnityEngine.UI;

namespace CydaRex.UI
{
    /// <summary>
    /// Base of a tooltip object: shown by Display when it has something to show, placed by its
    /// FollowElement, hidden by Hide. It starts hidden.
    /// </summary>
    public abstract class TooltipBase : MonoBehaviour
    {
        [SerializeField]
        private FollowElement followElement;

        public FollowElement FollowElement
        {
            get
            {
                if (followElement == null)
                {
                    followElement = GetComponent<FollowElement>();
                }
                return followElement;
            }
        }

        public bool Displayed { get; private set; }

        public void Display()
        {
            if (!CanBeDisplayed())
            {
                return;
            }

            RefreshContent();
            gameObject.SetActive(true);
            RefreshLayout(true);
            Displayed = true;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Displayed = false;
            OnHide();
        }

        /// <summary>
        /// Rebuilds the layout after a content change; with moveToTarget, the tooltip is placed
        /// again by its FollowElement.
        /// </summary>
        public void RefreshLayout(bool moveToTarget)
        {
            if (transform is RectTransform rectTransform)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }

            if (moveToTarget && FollowElement != null)
            {
                FollowElement.AutoMove();
            }
        }

        protected abstract bool CanBeDisplayed();

        protected abstract void RefreshContent();

        protected virtual void OnHide() { }

        protected virtual void Awake()
        {
            gameObject.SetActive(false);
            Displayed = false;
        }
    }
}
