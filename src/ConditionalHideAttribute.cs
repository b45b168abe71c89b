/*
 * Plain data attribute whose constructors only fill the source field name, HideInInspector and
 * Inverse, with an empty name or false for anything not passed. None of the constructors sets
 * ConditionalSourceField2, so it can only come from a named argument where the attribute is
 * applied.
 */
using System;
using UnityEngine;

/// <summary>
///     Only displays parameter in inspector if parameter specified with ConditionalSourceField is set.
///     Usually, a boolean (checkbox). Can also compare if another qualifies comparison.
/// </summary>
[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string ConditionalSourceField = "";
    public string ConditionalSourceField2 = "";
    public bool HideInInspector;
    public bool Inverse;

    public ConditionalHideAttribute (string conditionalSourceField) {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = false;
        Inverse = false;
    }

    public ConditionalHideAttribute (string conditionalSourceField, bool hideInInspector) {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = false;
    }

    public ConditionalHideAttribute (string conditionalSourceField, bool hideInInspector, bool inverse) {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = inverse;
    }

    /// <summary>
    /// This form names no source field, so ConditionalSourceField stays empty.
    /// </summary>
    public ConditionalHideAttribute (bool hideInInspector = false) {
        ConditionalSourceField = "";
        HideInInspector = hideInInspector;
        Inverse = false;
    }
}
