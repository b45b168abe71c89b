/*
 * Turns console argument text into typed values and offers completions for partly typed arguments.
 * Each class overrides StringConverter's TryConvert, which reports success through its return
 * value and hands the value out through result, and most also override GetAutoCompleteTexts. The
 * CanConvertTo attributes name the target types; DefaultStringConverters reads them to pick a
 * converter and closes the generic T over the requested type, so T is the type being produced.
 * Completion filters share one rule: keep a candidate when it, or its GetInitials result, starts
 * with the typed argument, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace CydaRex.Debugging.Console
{
    #region CheckForConversion
    //--ChangeTypeConvert-----------------------------------------------------------------------------------------------
    [CanConvertTo(typeof(bool))]
    [CanConvertTo(typeof(byte))]
    [CanConvertTo(typeof(char))]
    [CanConvertTo(typeof(DateTime))]
    [CanConvertTo(typeof(decimal))]
    [CanConvertTo(typeof(double))]
    [CanConvertTo(typeof(short))]
    [CanConvertTo(typeof(int))]
    [CanConvertTo(typeof(long))]
    [CanConvertTo(typeof(sbyte))]
    [CanConvertTo(typeof(float))]
    [CanConvertTo(typeof(string))]
    [CanConvertTo(typeof(ushort))]
    [CanConvertTo(typeof(uint))]
    [CanConvertTo(typeof(ulong))]
    public class ChangeTypeConverter<T> : StringConverter
    {
        /// <summary>
        /// Parses with the invariant culture, so "3.5" gives 3.5 for double whatever the machine
        /// locale. Any exception from ChangeType, such as overflow ("300" for byte), is swallowed:
        /// result becomes default(T) boxed, which is null only for string, and false is returned.
        /// </summary>
        public override bool TryConvert(string value, out object result)
        {
            try
            {
                result = Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);

                return true;
            }
            catch
            {
                result = default(T);

                return false;
            }
        }

        public override List<string> GetAutoCompleteTexts(string argument)
        {
            // Only bool has a fixed value set worth suggesting; every other T gets an empty list.
            if(typeof(T) == typeof(bool))
            {
                List<string> AvailableValues = new List<string>() { "true", "false" };

                // Clean up depending in the argument
                for(int i = AvailableValues.Count - 1; i >= 0; i--)
                {
                    // Walks backwards so RemoveAt does not shift items not yet checked. An empty
                    // argument keeps both values, since every string starts with "".
                    if(!AvailableValues[i].StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                        && !AvailableValues[i].GetInitials().StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                    )
                    {
                        AvailableValues.RemoveAt(i);
                    }
                }

                return AvailableValues;
            }

            return new List<string>();
        }
    }

    //--StringToComponentConverter----------------------------------------------------------------------------------------
    [CanConvertToAttribute(typeof(Component), CanConvertSubClass = true)]
    public class StringToComponentConverter<T> : StringConverter where T : Component
    {
        /// <summary>
        /// Searches every loaded scene, inactive objects included, for T components whose
        /// GameObject name equals value exactly, case included; a null value matches every T.
        /// Success needs exactly one match: a name shared by two objects, or no match at all,
        /// yields null and false.
        /// </summary>
        public override bool TryConvert(string value, out object result)
        {
            List<T> FoundComponents = new List<T>();

            int SceneCount = SceneManager.sceneCount;

            for(int sceneIndex = 0; sceneIndex < SceneCount; sceneIndex++)
            {
                Scene CurScene = SceneManager.GetSceneAt(sceneIndex);

                foreach(GameObject rootObj in CurScene.GetRootGameObjects())
                {
                    T[] ResultComponents = rootObj.GetComponentsInChildren<T>(true);

                    for(int i = 0; i < ResultComponents.Length; i++)
                    {
                        if(value == null || ResultComponents[i].gameObject.name == value)
                            FoundComponents.Add(ResultComponents[i]);
                    }
                }
            }

            if(FoundComponents.Count == 1)
            {
                result = FoundComponents[0];

                return true;
            }
            else
            {
                result = null;

                return false;
            }
        }

        public override List<string> GetAutoCompleteTexts(string argument)
        {
            List<string> AvailableValues = new List<string>();

            int SceneCount = SceneManager.sceneCount;

            for(int sceneIndex = 0; sceneIndex < SceneCount; sceneIndex++)
            {
                GameObject[] rootObjects = SceneManager.GetSceneAt(sceneIndex).GetRootGameObjects();

                for(int rootObjIndex = 0; rootObjIndex < rootObjects.Length; rootObjIndex++)
                {
                    // Unlike TryConvert, this call leaves out inactive objects, so they are never
                    // suggested.
                    T[] components = rootObjects[rootObjIndex].GetComponentsInChildren<T>();

                    for(int i = 0; i < components.Length; i++)
                    {
                        if(components[i].gameObject.name.StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                            || components[i].gameObject.name.GetInitials().StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                        )
                        {
                            // Each matching component toggles its name: the first sighting adds
                            // it, the next removes it, a third adds it again. A name carried by
                            // two active objects is therefore not offered, while one carried by
                            // three is.
                            int OutputIndex = AvailableValues.FindIndex((x) => x == components[i].gameObject.name);

                            if(OutputIndex < 0) // The autocomplete doesn't already exist.
                                AvailableValues.Add(components[i].gameObject.name); // Add it.
                            else
                                AvailableValues.RemoveAt(OutputIndex); // Remove the existing autocomplete.
                        }
                    }
                }
            }

            return AvailableValues;
        }
    }

    //--StringToEnumConverter--------------------------------------------------------------------------------------------
    [CanConvertToAttribute(typeof(Enum), CanConvertSubClass = true)]
    public class StringToEnumConverter<T> : StringConverter where T : IComparable, IFormattable, IConvertible
    {
        public override bool TryConvert(string value, out object result)
        {
            try
            {
                // Matching ignores case, so "major" finds MAJOR; Enum.Parse also accepts numeric
                // text and comma-separated names, so "7" succeeds even when no member has that
                // value. A null, empty or unknown name throws and ends in null and false.
                result = Enum.Parse(typeof(T), value, true);

                return true;
            }
            catch
            {
                result = null;

                return false;
            }
        }

        public override List<string> GetAutoCompleteTexts(string argument)
        {
            // The constraint also admits non-enum types such as int; those get no suggestions.
            if(typeof(T).IsEnum)
            {
                List<string> AvailableValues = new List<string>(Enum.GetNames(typeof(T)));

                // Clean up depending in the argument
                for(int i = AvailableValues.Count - 1; i >= 0; i--)
                {
                    if(!AvailableValues[i].StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                        && !AvailableValues[i].GetInitials().StartsWith(argument , StringComparison.OrdinalIgnoreCase)
                    )
                    {
                        AvailableValues.RemoveAt(i);
                    }
                }

                return AvailableValues;
            }

            return new List<string>();
        }
    }

    //-TPSingleton-------------------------------------------------------------------------------------------------------
    public class StringToTPSingletonConverter<T> : StringConverter where T : TPSingleton<T>
    {
        public override bool TryConvert(string value, out object result)
        {
            // The argument text is ignored; the result is the current singleton and succeeds when
            // Get returns non-null. With no CanConvertTo attribute this class is never registered
            // by DefaultStringConverters, so it is only reached through direct construction or
            // CreateConverter.
            result = TPSingleton<T>.Get();
            return result != null;
        }
    }

    //--PassTrough (string > X)-----------------------------------------------------------------------------------------
    public abstract class StringToStringCollectionEntryConverter : StringConverter
    {
        public override bool TryConvert(string value, out object result)
        {
            // Passes the text through unchanged; only a null argument fails.
            result = value;
            return result != null;
        }

        protected abstract List<string> Entries
        {
            get;
        }

        public override List<string> GetAutoCompleteTexts(string argument)
        {
            // The filter removes items from the very list Entries returns, so an implementation
            // must hand out a fresh list each call or its stored entries shrink.
            List<string> AvailableValues = Entries;

            // Clean up depending in the argument
            for(int i = AvailableValues.Count - 1; i >= 0; i--)
            {
                if(!AvailableValues[i].StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                    && !AvailableValues[i].GetInitials().StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                )
                {
                    AvailableValues.RemoveAt(i);
                }
            }

            return AvailableValues;
        }
    }
    #endregion CheckForConversion
}
