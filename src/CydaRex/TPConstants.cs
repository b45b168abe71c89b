/*
 * Bounds modes, with Error at -1 so None is 0, and a settings file-name constant.
 */
using UnityEngine;

namespace CydaRex
{
    public enum E_Bounds
    {
        Error = -1,

        None,

        Clamped,
        Strict
    }

    public static class TPConstants
    {
        public const string CydaRexSettingsFileName = "CydaRex Settings";
    }
}
