/*
 * Four screen sides plus None, which is the default value 0.
 */
using UnityEngine;

using Sirenix.OdinInspector;

using Debug = CydaRex.TPDebug;

namespace CydaRex.UI
{
    public enum Direction
    {
        None,

        Left,
        Top,

        Right,
        Bottom
    }
}
