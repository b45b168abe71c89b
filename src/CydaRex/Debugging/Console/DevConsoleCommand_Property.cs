/*
 * Exposes a reflected property as a console command. It reads the property when no value argument
 * follows and writes it when exactly one does. The instance is resolved as for methods, from the
 * argument after the command or specifier through a StringConverter, unless the property is static
 * or ForceStatic is set. The CanRead and CanWrite options gate which accessor may be used, on top
 * of whether the accessor exists. Help and completion follow the same gates.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

namespace CydaRex.Debugging.Console
{
    public class DevConsoleCommand_Property : DevConsoleCommand
	{
		PropertyInfo _propertyInfo;

		public DevConsoleCommand_Property(PropertyInfo propertyInfo, DevConsoleCommandAttribute attribute)
			: base(propertyInfo, attribute)
		{
			_propertyInfo = propertyInfo;
		}

		/// <summary>
		/// Renders a line such as int Player.Health { get; set; }. An accessor is listed only when
		/// its option is set and the accessor exists, non-public ones included.
		/// </summary>
		public override string GetHelp()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_IsStatic ? $"<color={DevConsoleCommandHelpers.__KeywordColor}>static</color> " : _ForcedStatic ? $"<color={DevConsoleCommandHelpers.__KeywordColor}>forcedstatic</color> " : string.Empty);
			sb.Append(_propertyInfo.PropertyType.RichTextColoredToString());

			sb.Append(" ");
			sb.Append($"<color={DevConsoleCommandHelpers.__TypeColor}>" + Class._Name + "</color>" + "." + _name);
			sb.Append(" { ");
			if (_CanRead && _propertyInfo.GetGetMethod(true) != null)
			{
				sb.Append($"<color={DevConsoleCommandHelpers.__KeywordColor}>get</color>; ");
			}
			if (_CanWrite && _propertyInfo.GetSetMethod(true) != null)
			{
				sb.Append($"<color={DevConsoleCommandHelpers.__KeywordColor}>set</color>; ");
			}
			sb.Append("}");

			return sb.ToString();
		}

		protected override List<string> GetParameterAutoCompleteTexts(string[] arguments, int argumentIndex)
		{
			List<string> list = new List<string>();

			// Specify the nature of the first argument
			int firstArgumentIndex = string.IsNullOrEmpty(Specifier) ? 1 : 2;
			// If the property is not static and not forced static, increment first parameter index by 1 because the first parameter is taken by the instance
			int firstParameterIndex = (!_IsStatic && !_ForcedStatic) ? firstArgumentIndex + 1 : firstArgumentIndex;

			// If the property is not static and the currently edited argument is the first one, then it must be the instance
			if (!_IsStatic && !_ForcedStatic && argumentIndex == firstArgumentIndex)
			{
				StringConverterAttribute[] converterAttribute =
					(StringConverterAttribute[])_propertyInfo.DeclaringType.GetCustomAttributes(typeof(StringConverterAttribute), false);
				Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, _propertyInfo.DeclaringType) : DefaultStringConverters.GetConverter(_propertyInfo.DeclaringType);
				if (converter != null)
				{
					list.AddRange(converter.GetAutoCompleteTexts(arguments.Length > argumentIndex ? arguments[argumentIndex] : string.Empty));
				}
			}
			// Property is writable and current argument is for the unique parameter of the property setter (set)
			else if (_CanWrite && argumentIndex == firstParameterIndex)
			{
				// Only the setter's value has a converter to suggest from, so without CanWrite
				// nothing is offered past the instance.
				MethodInfo method = _propertyInfo.GetSetMethod(true);
				if(method is not null)
				{
					// parameters[0] is the value the setter receives.
					var parameters = method.GetParameters();
	
					StringConverterAttribute[] converterAttribute =
						(StringConverterAttribute[])parameters[0].GetCustomAttributes(typeof(StringConverterAttribute), false);
					Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;

					// If not found on parameter check on parameter type
					if (converterType is null)
					{
						converterAttribute = (StringConverterAttribute[])parameters[0].ParameterType
						.GetCustomAttributes(typeof(StringConverterAttribute), false);
						converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
					}

					StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, parameters[0].ParameterType) : DefaultStringConverters.GetConverter(parameters[0].ParameterType);
	
					if (converter is not null)
					{
						list.AddRange(converter.GetAutoCompleteTexts(arguments.Length > argumentIndex ? arguments[argumentIndex] : string.Empty));
					}
				}
			}
			
			return list;
		}

		public override object Execute(params string[] arguments)
		{
			// Instance object if necessary
			object obj = null;
			// Same instance checks as for methods: an instance argument is required unless
			// ForceStatic is set, and in that case the converter receives null.
			if (!_IsStatic)
			{
				// Not enough stuff
				if (!_ForcedStatic && arguments.Length < (string.IsNullOrEmpty(Specifier) ? 2 : 3))
				{
					return $"<color=red>Error</color> : an instance of <b>{_propertyInfo.DeclaringType}</b> is needed";
				}

				string instanceString = _ForcedStatic ? null : arguments[string.IsNullOrEmpty(Specifier) ? 1 : 2];
				StringConverterAttribute[] converterAttribute =
					(StringConverterAttribute[])_propertyInfo.DeclaringType.GetCustomAttributes(typeof(StringConverterAttribute), false);
				Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				// Picks the converter from an attribute on the declaring type first, then from
				// DefaultStringConverters.
				StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, _propertyInfo.DeclaringType) : DefaultStringConverters.GetConverter(_propertyInfo.DeclaringType);

				if (converter is null)
				{
					return $"<color=red>Error</color> : there is no converter to <b>{_propertyInfo.DeclaringType}</b> (target)";
				}
				if (!converter.TryConvert(instanceString, out obj))
				{
					return $"<color=red>Error</color> : target <b>{(instanceString is not null ? instanceString : "<ForcedStaticDefault>")}</b> cannot be converted to <b>{_propertyInfo.DeclaringType}</b>";
				}
			}

			// First parameter index computing
			int firstParameterIndex = (string.IsNullOrEmpty(Specifier) && (_IsStatic || _ForcedStatic)) ? 1 : (!string.IsNullOrEmpty(Specifier) && !_IsStatic && !_ForcedStatic) ? 3 : 2;

			// Count argument instance excluded
			int nbarguments = arguments.Length - firstParameterIndex;

			// nbarguments == 0 => get property
			// nbarguments == 1 => set property

			// Only one parameter is allowed
			if (nbarguments > 1)
			{
				return $"<color=red>Error</color> : parameters' count is <b>{nbarguments}</b> but the property can only take 0 or 1 parameter";
			}
			
			// Get Method info
			MethodInfo propertyMethod = nbarguments == 0 ? (_CanRead ? _propertyInfo.GetGetMethod(true) : null) : (_CanWrite ? _propertyInfo.GetSetMethod(true) : null);
			// No value picks the getter and one value picks the setter, and an accessor blocked by
			// Options counts as missing. For Player.Health player1 50 on an instance property,
			// values start at index 2 and one remains, so the setter runs.
			if(propertyMethod is null)
			{
				return $"<color=red>Error</color> : this property doesn't have a <b>{(nbarguments == 0 ? "get" : "set")}</b> method";
			}

			// The getter takes no parameters, so this loop only runs for the setter. It converts
			// the single value with the same parameter, parameter type, default lookup as methods.
			var parameterInfos = propertyMethod.GetParameters();
			object[] results = new object[parameterInfos.Length];
			for (int i = 0; i < parameterInfos.Length; i++)
			{
				StringConverterAttribute[] converterAttribute =
					(StringConverterAttribute[])parameterInfos[i].GetCustomAttributes(typeof(StringConverterAttribute), false);
				Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				
				if (converterType is null)
				{
					converterAttribute = (StringConverterAttribute[])parameterInfos[i].ParameterType
					.GetCustomAttributes(typeof(StringConverterAttribute), false);
					converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				}

				StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, parameterInfos[i].ParameterType) : DefaultStringConverters.GetConverter(parameterInfos[i].ParameterType);
				
				if (converter is null)
				{
					return $"<color=red>Error</color> : there is no converter to <b>{parameterInfos[i].ParameterType}</b> (parameter {i})";
				}
				if (!converter.TryConvert(arguments[i + firstParameterIndex], out results[i]))
				{
					return $"<color=red>Error</color> : parameter <b>{arguments[i + firstParameterIndex]}</b> cannot be converted to <b>{parameterInfos[i].ParameterType}</b>";
				}
			}

			// A getter returns the property value, and a setter returns null.
			return propertyMethod.Invoke(obj, results);
		}

		/// <summary>
		/// A property's accessors are all static or all instance, so the first one decides.
		/// </summary>
		bool _IsStatic => _propertyInfo.GetAccessors(true)[0].IsStatic;
		bool _ForcedStatic => (Options & DevConsoleCommandOptions.ForceStatic) != 0;
		/// <summary>
		/// Read only from Options; whether the accessor exists is checked separately where it is
		/// used.
		/// </summary>
		bool _CanRead => (Options & DevConsoleCommandOptions.CanRead) != 0;
		bool _CanWrite => (Options & DevConsoleCommandOptions.CanWrite) != 0;
	}
}
