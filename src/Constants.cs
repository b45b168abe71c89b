/*
 * Shared constants: a version string, a localization resource path, the index of the Default layer
 * and the animator hash of "Displayed". The last two are computed once in the static constructor,
 * before any member of the class is first read.
 */
using CydaRex;
using UnityEngine;

public static class Constants
{
    private const string __GAME_VERSION_INTERNAL = "v0.1 - Pre-Gamescom";
    public static string __GAME_VERSION { get { return __GAME_VERSION_INTERNAL; } }

    public const string __LOCALIZATION_FILENAME = "Loc/Loc_Kingdom";

    public const string __LAYERNAME_DEFAULT = "Default";
    public static readonly int __LAYER_DEFAULT;

    public static readonly int __ANIMATOR_HASH_DISPLAYED;

    static Constants ()
    {
        __LAYER_DEFAULT = LayerMask.NameToLayer(__LAYERNAME_DEFAULT);
        __ANIMATOR_HASH_DISPLAYED = Animator.StringToHash("Displayed");
    }
}
