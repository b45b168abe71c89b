/*
 * Shows and hides an overlay canvas by fading its CanvasGroup alpha with DOTween, and reports
 * clicks on it through ClickEvent. Awake starts it with the Canvas disabled and alpha 0. Display
 * sets the sorting order, enables the Canvas and fades in; Hide fades out and disables the Canvas
 * once the fade completes. Only one fade tween is kept, and each new call kills the previous one
 * first so their completions do not overlap.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CydaRex.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(Canvas))]
	public class TPOverlay : TPSingleton<TPOverlay>, IPointerClickHandler
	{
        #region Fields
        public event Action ClickEvent;

        [SerializeField]
        private float fadeInDuration = 0.8f;

        [SerializeField]
        private Ease fadeInEasing = Ease.InCirc;

        [SerializeField]
        private float fadeOutDuration = 0.4f;

        [SerializeField]
        private Ease fadeOutEasing = Ease.InCirc;

        [SerializeField]
        [Tooltip("The graphic that will be tinted. If left null, will try to auto-ref the first graphic in children.")]
        private Graphic overlayGraphic = null;
        /// <summary>
        /// Returns transparent black when no graphic is referenced. Setting it then does nothing
        /// and logs only when Verbose is on.
        /// </summary>
        public Color Tint
        {
            get => overlayGraphic != null ? overlayGraphic.color : new Color(0, 0, 0, 0);
            set
            {
                if (overlayGraphic == null)
                {
                    if(Verbose) TPDebug.LogError("No Graphic referenced, so setting a color won't work...", this);
                    return;
                }

                overlayGraphic.color = value;
            }
        }

        Canvas canvas = null;
        CanvasGroup canvasGroup = null;

        /// <summary>
        /// The running fade, killed before each new fade starts.
        /// </summary>
        Tween fadeTween = null;
        #endregion

        #region Methods
        /// <summary>
        /// Takes the sorting order from the user of the overlay.
        /// </summary>
        public void Display(IOverlayUser overlayUser, float overrideFadeDuration = -1f)
        {
            Display(overlayUser.OverlaySortingOrder, overrideFadeDuration);
        }

        /// <summary>
        /// A negative overrideFadeDuration, including the default -1, falls back to the serialized
        /// duration; 0 or more is used as given.
        /// </summary>
        public void Display(int sortingOrder, float overrideFadeDuration = -1f)
        {
            canvas.sortingOrder = sortingOrder;
            if(fadeTween != null)
            {
                // Killing without completing skips that tween's OnComplete, so a pending hide
                // cannot disable the Canvas after this display starts.
                fadeTween.Kill();
            }

            fadeTween = canvasGroup.DOFade(1f, overrideFadeDuration >= 0f ? overrideFadeDuration : fadeInDuration)
                .SetEase(fadeInEasing)
                .OnComplete(() => OnDisplayFinished());
            // The Canvas is enabled right away so the fade from the current alpha is visible.
            canvas.enabled = true;
        }

        public void Hide(float overrideFadeDuration = -1f)
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
            }

            // The fade starts from the current alpha, so hiding midway through a display fades out
            // from that point.
            fadeTween = canvasGroup.DOFade(0f, overrideFadeDuration >= 0f ? overrideFadeDuration : fadeOutDuration)
                .SetEase(fadeOutEasing)
                .OnComplete(() => OnHideFinished());
        }

        #endregion

        #region Events
        /// <summary>
        /// Every click on the overlay fires ClickEvent; nothing happens if it has no subscribers.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => ClickEvent?.Invoke();
        #endregion

        #region Unity Messages
        protected override void Awake()
        {
            base.Awake();

            // The overlay starts invisible, with the Canvas off and alpha 0, so the first Display
            // fades in from nothing.
            canvas = GetComponent<Canvas>();
            canvas.enabled = false;

            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;

            if(overlayGraphic == null)
            {
                // Falls back to the first Graphic found on this object or its children.
                overlayGraphic = GetComponentInChildren<Graphic>();
                if(overlayGraphic == null)
                {
                    TPDebug.LogWarning("No Graphic found. The overlay can still work, but don't expect to be able to change its color (alos, chances are nothing will be displayed at all)", this);
                }
            }
        }

        void OnDisplayFinished()
        {
        }

        void OnHideFinished()
        {
            // Disabling the Canvas once alpha reaches 0 stops it from drawing.
            canvas.enabled = false;
        }

        void ResetClickEvent()
        {
            ClickEvent = null;
        }
        #endregion
    }
}
