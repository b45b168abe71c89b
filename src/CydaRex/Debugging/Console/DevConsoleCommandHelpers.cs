/*
 * Shared console helpers: rich-text color tags for help lines, keyword aliases for common types,
 * and ParseCommand. ParseCommand splits a command line into arguments and reports which argument
 * the cursor is in.
 */
using System;
using System.Collections.Generic;

namespace CydaRex.Debugging.Console
{
	public static class DevConsoleCommandHelpers
	{
#region Const definition

		public const string __KeywordColor	= "#569CD6";
		public const string __TypeColor		= "#4EC9B0";
		public const string __EnumValueColor	= "#B8D7A3";
		public const string __DefaultValueColor = "#7F7F7F";

		/// <summary>
		/// These types are shown by their C# keyword instead of their runtime type name.
		/// </summary>
		public static readonly Dictionary<Type, string> __StandardTypeAliases = new()
		{
			{ typeof(byte),		"byte" },
			{ typeof(sbyte),	"sbyte" },
			{ typeof(short),	"short" },
			{ typeof(ushort),	"ushort" },
			{ typeof(int),		"int" },
			{ typeof(uint),		"uint" },
			{ typeof(long),		"long" },
			{ typeof(ulong),	"ulong" },
			{ typeof(float),	"float" },
			{ typeof(double),	"double" },
			{ typeof(decimal),	"decimal" },
			{ typeof(object),	"object" },
			{ typeof(bool),		"bool" },
			{ typeof(char),		"char" },
			{ typeof(string),	"string" },
			{ typeof(void),		"void" },
		};
		#endregion
		
		#region Extension methods

		/// <summary>
		/// Keyword aliases are checked before enums, and any other type falls to its short Name in
		/// the type color.
		/// </summary>
		public static string RichTextColoredToString(this Type target)
		{
			if (__StandardTypeAliases.ContainsKey(target))
			{
				return $"<color={__KeywordColor}>{__StandardTypeAliases[target]}</color>";
			}
			if (target.IsEnum)
			{
				return $"<color={__EnumValueColor}>{target.Name}</color>";
			}
			return $"<color={__TypeColor}>{target.Name}</color>";
		}
		#endregion

#region Public methods

		public static string[] ParseCommand(string command)
		{
			return ParseCommand(command, -1, out _);
		}

		/// <summary>
		/// Splits on spaces. A double quote opens an argument that runs to the next quote not
		/// preceded by a backslash, and all backslashes are then removed, so set "a b" c gives set,
		/// a b and c. The edited index may equal the returned length, which marks a new argument
		/// after a trailing space.
		/// </summary>
		public static string[] ParseCommand(string command, int cursorIndex, out int currentlyEditedArgumentIndex)
		{
			currentlyEditedArgumentIndex = -1;
			List<string> args = new List<string>();
			if (command is not null)
			{
				bool waitingForEndQuotes = false;
				int currentArgumentStart = -1;

				for (int i = 0; i < command.Length; i++)
				{
					// End parameter
					if (currentArgumentStart >= 0)
					{
						bool endOfArg = (!waitingForEndQuotes && command[i] == ' ') || (waitingForEndQuotes && command[i] == '"' && command[i - 1] != '\\');
						
						if (endOfArg)
						{
							// If the cursor is in the end of the argument, make this argument currently edited
							if(cursorIndex >= currentArgumentStart && cursorIndex <= i)
								currentlyEditedArgumentIndex = args.Count;

							args.Add(command.Substring(currentArgumentStart, i - currentArgumentStart).Replace("\\", ""));
							currentArgumentStart = -1;
						}
						else if (i == command.Length - 1)
						{
							// If the cursor is in the end of the argument, make this argument currently edited
							if (cursorIndex >= currentArgumentStart)
								currentlyEditedArgumentIndex = args.Count;

							// An argument still open at the last character, an unclosed quote
							// included, is taken to the end of the string.
							args.Add(command.Substring(currentArgumentStart, command.Length - currentArgumentStart).Replace("\\", ""));
						}
					}
					// Wait for start of arg
					else if(command[i] != ' ')
					{
						waitingForEndQuotes = command[i] == '"';
						currentArgumentStart = waitingForEndQuotes ? i + 1 : i;
						// At an unquoted start i becomes i - 1, so the loop visits the same
						// character again as the first one of the argument.
						i = currentArgumentStart - 1;
					}
				}

				// If the cursor is at the end of the string, it means the last argument is currently edited
				if (cursorIndex >= command.Length && currentlyEditedArgumentIndex < 0)
					currentlyEditedArgumentIndex = args.Count;
			}

			return args.ToArray();
		}
		#endregion
	}
}
