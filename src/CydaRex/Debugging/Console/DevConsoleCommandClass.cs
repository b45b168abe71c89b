/*
 * Keeps one shared wrapper per declaring Type in a static list, so every command from a type gets
 * the same object. It also offers namespace and type names for completion.
 */
using System;
using System.Collections.Generic;

namespace CydaRex.Debugging.Console
{
    public class DevConsoleCommandClass
	{
		static List<DevConsoleCommandClass> _classes = new List<DevConsoleCommandClass>();

		private Type _type;

		public static DevConsoleCommandClass Get(Type type)
		{
			int index;
			// Create if not existing
			if ((index = _classes.FindIndex(x => x._type == type)) >= 0)
			{
				return _classes[index];
			}
			else
			{
				_classes.Add(new DevConsoleCommandClass(type));
				return _classes[_classes.Count - 1];
			}
		}

		/// <summary>
		/// Gathers, without duplicates, the namespace and full type name each registered class
		/// offers for the text, and skips nulls.
		/// </summary>
		public static List<string> GetAutoCompleteTexts(string text)
		{
			List<string> list = new List<string>();

			for (int i = 0; i < _classes.Count; i++)
			{
				string output = _classes[i].GetAutoCompleteText_Namespace(text);
				if (!string.IsNullOrEmpty(output) && !list.Contains(output))
				{
					list.Add(output);
				}
				output = _classes[i].GetAutoCompleteText_Class(text);
				if (!string.IsNullOrEmpty(output) && !list.Contains(output))
				{
					list.Add(output);
				}
			}

			return list;
		}

		private DevConsoleCommandClass(Type type)
		{
			_type = type;
		}

		public string _Name => _type.Name;
		public string _FullName => _type.FullName;
		public string _Namespace => _type.Namespace;
		
		/// <summary>
		/// Matches the full name when the text already holds the namespace plus a dot, and the
		/// short name otherwise. It returns the full name either way, so "En" and "Game.En" both
		/// give "Game.Enemy".
		/// </summary>
		private string GetAutoCompleteText_Class(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;

			// If the class is in a namespace
			if (_Namespace is not null && text.Contains(_Namespace + "."))
			{
				if (!_FullName.StartsWith(text, StringComparison.OrdinalIgnoreCase)) return null;

				return _FullName;
			}

			// Start of name
			if (!_Name.StartsWith(text, StringComparison.OrdinalIgnoreCase)) return null;

			return _FullName;
		}

		private string GetAutoCompleteText_Namespace(string text)
		{
			if (_Namespace is not null && !string.IsNullOrEmpty(text) && _Namespace.StartsWith(text, StringComparison.OrdinalIgnoreCase))
			{
				return _Namespace;
			}
			return null;
		}
	}
}
