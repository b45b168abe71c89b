using UnityEngine;

using TPEasing;

using Sirenix.OdinInspector;

using Debug = TPDebugging.Logging;

namespace CydaRex.UI
{
    public interface IOverlayUser
    {
        /// <summary>
        /// Sorting order the overlay uses for this element.
        /// </summary>
        int OverlaySortingOrder
        {
            get;
        }
    }
}
