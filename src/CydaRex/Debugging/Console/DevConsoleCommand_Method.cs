/*
 * Runs a reflected method from console arguments. Execute first resolves the instance through a
 * StringConverter, unless the method is static or marked ForceStatic. It then converts each
 * remaining argument to its parameter type, fills trailing optional parameters with their
 * defaults, and invokes the method. Failed checks return red rich-text error strings instead of
 * throwing. GetParameterAutoCompleteTexts asks the matching converter for suggestions using the
 * same argument layout, and GetHelp renders a colored signature.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace CydaRex.Debugging.Console
{
    public class DevConsoleCommand_Method : DevConsoleCommand
	{
		protected MethodInfo _methodInfo;
		
		public DevConsoleCommand_Method(MethodInfo methodInfo, DevConsoleCommandAttribute attribute)
			: base(methodInfo, attribute)
		{
			_methodInfo = methodInfo;
		}

		/// <summary>
		/// Renders a line such as static void Enemy.Spawn(int count, float delay = 1) with colors.
		/// The class part is the short class name whatever NameDepth is.
		/// </summary>
		public override string GetHelp()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_methodInfo.IsStatic ? $"<color={DevConsoleCommandHelpers.__KeywordColor}>static</color> " : ForcedStatic ? $"<color={DevConsoleCommandHelpers.__KeywordColor}>forcedstatic</color> " : string.Empty);
			// Return type
			sb.Append(_methodInfo.ReturnType.RichTextColoredToString());

			sb.Append(" ");
			// Class name
			sb.Append($"<color={DevConsoleCommandHelpers.__TypeColor}>" + Class._Name + "</color>" + "." + _name);
			// Parameters
			sb.Append("(");
			var parameters = _methodInfo.GetParameters();
			if (parameters.Length > 0)
			{
				// First
				if (parameters[0].IsOptional)
				{
					sb.AppendFormat(@"{0} {1} = <color={3}>{2}</color>", parameters[0].ParameterType.RichTextColoredToString(), parameters[0].Name, parameters[0].DefaultValue, DevConsoleCommandHelpers.__DefaultValueColor);
				}
				else
				{
					sb.AppendFormat("{0} {1}", parameters[0].ParameterType.RichTextColoredToString(), parameters[0].Name);
				}

				// After Separate between commas
				for (int i = 1; i < parameters.Length; i++)
				{
					sb.Append(", ");
					if (parameters[i].IsOptional)
					{
						sb.AppendFormat(@"{0} {1} = <color={3}>{2}</color>", parameters[i].ParameterType.RichTextColoredToString(), parameters[i].Name, parameters[i].DefaultValue, DevConsoleCommandHelpers.__DefaultValueColor);
					}
					else
					{
						sb.AppendFormat("{0} {1}", parameters[i].ParameterType.RichTextColoredToString(), parameters[i].Name);
					}
				}
			}
			sb.Append(")");

			return sb.ToString();
		}

		protected override List<string> GetParameterAutoCompleteTexts(string[] arguments, int argumentIndex)
		{
			List<string> list = new List<string>();

			// Specify the nature of the first argument
			int firstArgumentIndex = string.IsNullOrEmpty(Specifier) ? 1 : 2;
			// If the method is not static and not forced static, increment first parameter index by 1 because the first parameter is taken by the instance
			int firstParameterIndex = (!_methodInfo.IsStatic && !ForcedStatic) ? firstArgumentIndex + 1 : firstArgumentIndex;

			var parameters = _methodInfo.GetParameters();

			// If the method is not static and the currently edited argument is the first one, then it must be the instance
			if (!_methodInfo.IsStatic && !ForcedStatic && argumentIndex == firstArgumentIndex)
			{
				// A StringConverterAttribute on the declaring type picks the converter. If there
				// is none, or its converter type stored null because it was not a StringConverter
				// subclass, DefaultStringConverters chooses by type.
				StringConverterAttribute[] converterAttribute =
					(StringConverterAttribute[])_methodInfo.DeclaringType.GetCustomAttributes(typeof(StringConverterAttribute), false);
				Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, _methodInfo.DeclaringType) : DefaultStringConverters.GetConverter(_methodInfo.DeclaringType);
				if (converter != null)
				{
					list.AddRange(converter.GetAutoCompleteTexts(arguments.Length > argumentIndex ? arguments[argumentIndex] : string.Empty));
				}
			}
			// Parameters are defined on all other arguments
			else if (argumentIndex >= firstParameterIndex && argumentIndex - firstParameterIndex < parameters.Length)
			{
				// A parameter's converter is looked up on the parameter first, then on its type,
				// then in the defaults, the same order Execute uses.
				StringConverterAttribute[] converterAttribute =
					(StringConverterAttribute[])parameters[argumentIndex - firstParameterIndex].GetCustomAttributes(typeof(StringConverterAttribute), false);
				Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;

				// If not found on parameter check on parameter type
				if (converterType is null)
				{
					converterAttribute = (StringConverterAttribute[])parameters[argumentIndex - firstParameterIndex].ParameterType
					.GetCustomAttributes(typeof(StringConverterAttribute), false);
					converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				}

				StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, parameters[argumentIndex - firstParameterIndex].ParameterType) : DefaultStringConverters.GetConverter(parameters[argumentIndex - firstParameterIndex].ParameterType);

				if (converter is not null)
				{
					list.AddRange(converter.GetAutoCompleteTexts(arguments.Length > argumentIndex ? arguments[argumentIndex] : string.Empty));
				}
			}

			return list;
		}

		public override object Execute(params string[] arguments)
		{
			// Instance object if necessary
			object obj = null;
			// A ForceStatic non-static method needs no instance argument. The converter receives
			// null and must produce the instance from that.
			if (!_methodInfo.IsStatic)
			{
				// Not enough stuff
				if (!ForcedStatic && arguments.Length < (string.IsNullOrEmpty(Specifier) ? 2 : 3))
				{
					return $"<color=red>Error</color> : an instance of <b>{_methodInfo.DeclaringType}</b> is needed";
				}

				// The instance is the argument right after the command, or right after the
				// specifier when there is one.
				string instanceString = ForcedStatic ? null : arguments[string.IsNullOrEmpty(Specifier) ? 1 : 2];
				StringConverterAttribute[] converterAttribute =
					(StringConverterAttribute[])_methodInfo.DeclaringType.GetCustomAttributes(typeof(StringConverterAttribute), false);
				Type converterType = converterAttribute.Length > 0 ? converterAttribute[0]._ConverterType : null;
				StringConverter converter = converterType is not null ? DefaultStringConverters.CreateConverter(converterType, _methodInfo.DeclaringType) : DefaultStringConverters.GetConverter(_methodInfo.DeclaringType);

				if (converter is null)
				{
					return $"<color=red>Error</color> : there is no converter to <b>{_methodInfo.DeclaringType}</b> (target)";
				}
				if (!converter.TryConvert(instanceString, out obj))
				{
					return $"<color=red>Error</color> : target <b>{(instanceString is not null ? instanceString : "<ForcedStaticDefault>")}</b> cannot be converted to <b>{_methodInfo.DeclaringType}</b>";
				}
			}

			// Params
			var parameterInfos = _methodInfo.GetParameters();

			// First parameter argument is at 1 with neither a specifier nor an instance slot, at 3
			// with both, and at 2 with one of them. For Enemy.Damage --2 enemy1 5 on an instance
			// method it is 3, which leaves one parameter argument.
			int firstParameterIndex = (string.IsNullOrEmpty(Specifier) && (_methodInfo.IsStatic || ForcedStatic)) ? 1 : (!string.IsNullOrEmpty(Specifier) && !_methodInfo.IsStatic && !ForcedStatic) ? 3 : 2;

			int requiredParamCount = 0;
			// Get required params count
			for (int i = 0; i < parameterInfos.Length; i++)
			{
				if (!parameterInfos[i].IsOptional)
				{
					requiredParamCount++;
				}
			}

			// Count argument instance excluded
			int nbarguments = arguments.Length - firstParameterIndex;

			// The argument count must lie between the required parameters and all parameters, so
			// for (int a, int b = 0) either one or two arguments pass.
			if (nbarguments < requiredParamCount || nbarguments > parameterInfos.Length)
			{
				return $"<color=red>Error</color> : parameters' count is <b>{arguments.Length - firstParameterIndex}</b> but the function need between <b>{requiredParamCount}</b> and <b>{parameterInfos.Length}</b>";
			}

			object[] results = new object[parameterInfos.Length];
			for (int i = 0; i < parameterInfos.Length; i++)
			{
				// If arguments remove optional parameters
				if (i + firstParameterIndex >= arguments.Length)
				{
					results[i] = parameterInfos[i].DefaultValue;
				}
				else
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
					// Any failed conversion stops the call, so the method is never invoked with
					// partly converted arguments.
					if (!converter.TryConvert(arguments[i + firstParameterIndex], out results[i]))
					{
						return $"<color=red>Error</color> : parameter <b>{arguments[i + firstParameterIndex]}</b> cannot be converted to <b>{parameterInfos[i].ParameterType}</b>";
					}

				}
			}

			// Returns the method's result, or null for a void method. An exception thrown by the
			// method surfaces from Invoke wrapped in a TargetInvocationException.
			return _methodInfo.Invoke(obj, results);
		}

		bool ForcedStatic => (Options & DevConsoleCommandOptions.ForceStatic) != 0;
	}
}
