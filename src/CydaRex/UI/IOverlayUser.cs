/*
 * Implemented by objects that report a sorting order for overlays.
 */
using UnityEngine;

using Sirenix.OdinInspector;

using Debug = CydaRex.TPDebug;

namespace CydaRex.UI
{
    public interface IOverlayUser
    {
        int OverlaySortingOrder
        {
            get;
        }
    }
}
