/*
 * Contract for localized-font users: exposes a font asset id, material category, importance and
 * subscription flags, with Subscribe(bool) and RefreshFont left to implementers.
 */
using UnityEngine;

using TMPro;

using Sirenix.OdinInspector;

namespace CydaRex.Localization.Fonts
{
    [SerializeField]
    public interface ILocalizedFont
    {
        bool AutoSubscribe
        {
            get;
            set;
        }

        string FontAssetId
        {
            get;
            set;
        }

        int Importance
        {
            get;
            set;
        }

        bool IsSubscribed
        {
            get;
            set;
        }

        string MaterialCategory
        {
            get;
            set;
        }

        void RefreshFont();
        void Subscribe(bool state);
    }
}
