/*
 * Unity property attribute that carries a Type given at construction, readable through Type.
 */
using System;
using UnityEngine;

namespace CydaRex.Misc
{
    public class TypeConstraintAttribute : PropertyAttribute
    {
        Type type;

        public TypeConstraintAttribute(Type type)
        {
            this.type = type;
        }

        public Type Type => type;
    }
}
