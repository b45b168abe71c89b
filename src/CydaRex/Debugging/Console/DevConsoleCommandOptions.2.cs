using System;

using UnityEngine;

using TPDebugging;

namespace CydaRex.Debugging.Console
{
    /// <summary>
    /// Flags: CanReadWrite is the union of the read and write bits.
    /// </summary>
    [Flags]
    public enum DevConsoleCommandOptions
    {
        None            = 0,

        ForceStatic     = 1 << 0,

        CanRead         = 1 << 1,
        CanWrite        = 1 << 2,
        CanReadWrite    = CanRead | CanWrite
    }
}
