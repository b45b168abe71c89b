/*
 * Inspector property attribute that only stores the System.Type given to its constructor.
 */
using UnityEngine;

public class ArrayIndexIsEnumAttribute : PropertyAttribute
{
    public readonly System.Type _Type;
    
    public ArrayIndexIsEnumAttribute(System.Type type)
    {
        _Type = type;
    }
}
