/*
 * Base component for objects that drive a group of localized-font children: enabling optionally
 * registers them and always refreshes them, while disabling or destroying unregisters them.
 * OnDisable and OnDestroy both run on destruction, so UnregisterChildren may be called twice and
 * implementations must tolerate that.
 */
using Sirenix.OdinInspector;
using TMPro;
using CydaRex.Localization.ScriptableObjects;
using UnityEngine;

namespace CydaRex.Localization.Fonts
{
    public abstract class FontLocalizedParent : SerializedMonoBehaviour
    {
        [SerializeField] private bool autoSubscribe = false;

        protected virtual void OnEnable()
        {
            if (autoSubscribe)
            {
                RegisterChildren();
            }

            RefreshChildren();
        }

        protected virtual void OnDestroy()
        {
            UnregisterChildren();
        }

        protected virtual void OnDisable()
        {
            UnregisterChildren();
        }

        public abstract void RefreshChildren();

        public abstract void RegisterChildren();

        public abstract void UnregisterChildren();

        public abstract void TurnObjectsToILocalizedFont();
    }
}
