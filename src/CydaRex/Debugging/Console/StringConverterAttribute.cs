using System;

namespace CydaRex.Debugging.Console
{

	/// <summary>
	/// Attribute to mark custom external class to enable converting String into this type. 
	/// Example for int -> IntConverter
	/// The converter must extend <see cref="StringConverter"/>
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Parameter, AllowMultiple = false)]
	public class StringConverterAttribute : Attribute
	{
		Type _converterType;


		public StringConverterAttribute(Type converterType)
		{
			// A type that does not derive from StringConverter is dropped to null. Callers then
			// fall back to the default converter.
			_converterType = converterType.IsSubclassOf(typeof(StringConverter)) ? converterType : null;
		}

		public Type  _ConverterType => _converterType;
    }
}
