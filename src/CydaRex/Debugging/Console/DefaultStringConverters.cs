/*
 * Keeps a registry of StringConverter subclasses that carry CanConvertTo attributes, and picks and
 * instantiates one for a requested type. GetConverter fills the registry on first use through
 * Init, checks every attribute of every registered class against the type, and passes the winner
 * to CreateConverter, which closes an open generic converter over that type. Null comes back when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace CydaRex.Debugging.Console
{
    /// <summary>
    /// Class containing all default string converters
    /// </summary>
    public static class DefaultStringConverters
    {
        //--STATICS-----------------------------------------------------------------------------------------------------
        //--CLASS FUNCTIONS---------------------------------------------------------------------------------------------

        //--Init--------------------------------------------------------------------------------------------------------
        private static List<Type> _converterTypes;
        public static void Init()
        {
            // Replaces the list, dropping types added earlier through TryAddConverter.
            // GetCallingAssembly is the assembly whose code called Init; when GetConverter
            // triggers it, that is this class's own assembly.
            _converterTypes = new List<Type>();

            Type[] types = Assembly.GetCallingAssembly().GetTypes();

            for(int i = 0; i < types.Length; i++)
            {
                if(types[i].IsClass)
                    TryAddConverter(types[i]);
            }
        }

        public static void TryAddConverter(Type converterType)
        {
            // Creating the list here means a TryAddConverter call before any GetConverter stops
            // the lazy Init, leaving only manually added types registered.
            if(_converterTypes == null)
                _converterTypes = new List<Type>();

            foreach(System.Attribute attribute in converterType.GetCustomAttributes(false))
            {
                // Contains keeps a class with several CanConvertTo attributes, like
                // ChangeTypeConverter, from being listed more than once.
                if(attribute is CanConvertToAttribute && converterType.IsSubclassOf(typeof(StringConverter)) && !_converterTypes.Contains(converterType))
                    _converterTypes.Add(converterType);
            }
        }

        //--Specific Converter Finder-----------------------------------------------------------------------------------
        public static StringConverter GetConverter(Type typeToConvert)
        {
            if(_converterTypes == null)
                Init();

            Type converterType = null;
            CanConvertToAttribute converterAttribute = null;

            for(int i = 0; i < _converterTypes.Count; i++)
            {
                foreach(CanConvertToAttribute attribute in _converterTypes[i].GetCustomAttributes(typeof(CanConvertToAttribute), false))
                {
                    // An exact type match ends the inner loop, but the outer loop keeps going: a
                    // later exact match replaces this converter, a subclass match never does.
                    if(attribute._ConvertibleToType == typeToConvert)
                    {
                        converterType = _converterTypes[i];
                        converterAttribute = attribute;
                        break;
                    }

                    // A subclass match wins only over no choice or a less specific base:
                    // requesting Rigidbody matches the Component attribute and yields
                    // StringToComponentConverter<Rigidbody>.
                    if(attribute.CanConvertSubClass && typeToConvert.IsSubclassOf(attribute._ConvertibleToType))
                    {
                        if(converterType == null || attribute._ConvertibleToType.IsSubclassOf(converterAttribute._ConvertibleToType))
                        {
                            converterType = _converterTypes[i];
                            converterAttribute = attribute;
                        }
                    }
                }
            }

            return CreateConverter(converterType, typeToConvert);
        }

        //--CreateConverter---------------------------------------------------------------------------------------------
        public static StringConverter CreateConverter(Type converterType, Type typeToConvert = null)
        {
            if(converterType == null || !converterType.IsSubclassOf(typeof(StringConverter)))
                return null;

            // An open generic such as ChangeTypeConverter<> needs the target type to close; int
            // gives ChangeTypeConverter<int>. A non-generic converter ignores typeToConvert.
            if(converterType.IsGenericTypeDefinition && typeToConvert == null)
                return null;

            return (StringConverter)Activator.CreateInstance(converterType.IsGenericTypeDefinition ? converterType.MakeGenericType(typeToConvert) : converterType);
        }
    }
}
