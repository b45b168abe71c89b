using System;
using System.Collections.Generic;

namespace CydaRex.Debugging.Console
{
	/// <summary>
	/// An attribute to mark a converter class with a type it can convert to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CanConvertToAttribute : Attribute
	{
		Type _convertibleToType;
		/// <summary>
		/// Set in an attribute usage to let the converter also handle types derived from the
		/// target.
		/// </summary>
		public bool CanConvertSubClass;

		public CanConvertToAttribute(Type convertibleToType)
		{
			_convertibleToType = convertibleToType;
		}

		public Type _ConvertibleToType => _convertibleToType;
	}

	/// <summary>
	/// An abstract class to convert a string into an another object.
	/// </summary>
	public abstract class StringConverter
	{
		/// <summary>
		/// Returns false when the text cannot be converted. Instance lookups under ForceStatic pass
		/// a null value.
		/// </summary>
		public abstract bool TryConvert(string value, out object result);
		public virtual List<string> GetAutoCompleteTexts(string argument) => new List<string>();
	}
}
