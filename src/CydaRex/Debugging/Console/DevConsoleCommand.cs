/*
 * Wraps one reflected member as a console command and decides which typed names refer to it. The
 * constructor takes the short name and the shared DevConsoleCommandClass of the declaring type,
 * and subclasses supply Execute and parameter completion. TryMakeCommandUnique is run against
 * commands already known and raises NameDepth or rewrites Specifier so that names stop colliding.
 * The name checks and completion read that depth, so their answers change once it has run.
 * Arguments are the arrays from ParseCommand, with the command name first and an optional "--"
 * specifier second.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CydaRex.Debugging.Console
{
	public abstract class DevConsoleCommand
	{

#region Enums declaration

		/// <summary>
		/// Sets what goes before the short name. For Spawn on class Enemy in namespace Game, the
		/// three forms are Spawn, Enemy.Spawn and Game.Enemy.Spawn.
		/// </summary>
		public enum E_NameDepth
		{
			NameOnly,
			Class,
			Namespace
		}
#endregion

#region Variables definition

		protected string	_name;
		public	DevConsoleCommandClass 	Class;
		public	string					Specifier;
		public	DevConsoleCommandOptions	Options;
		/// <summary>
		/// Raised only by TryMakeCommandUnique, and it limits which name forms IsOneOfUniqueNames
		/// accepts.
		/// </summary>
		public	E_NameDepth				NameDepth = E_NameDepth.NameOnly;

#endregion

#region Public & overriden methods

		public abstract object Execute(params string[] arguments);

		protected DevConsoleCommand(MemberInfo memberInfo, DevConsoleCommandAttribute attribute)
		{
			_name = string.IsNullOrEmpty(attribute.Name) ? memberInfo.Name : attribute.Name;
			// Get returns one object per type, so TryMakeCommandUnique can compare classes by
			// reference.
			Class = DevConsoleCommandClass.Get(memberInfo.DeclaringType);
			Specifier = attribute.Specifier;
			Options = attribute.Options;
		}

		/// <summary>
		/// Checks each other command that has the same short name. With the same class and the same
		/// specifier, this specifier is renumbered and the scan starts over. Classes with equal
		/// short names push both commands to Namespace depth, and any other class pushes both to at
		/// least Class depth. The changes are made in place on both sides, and the result is always
		/// true.
		/// </summary>
		public bool TryMakeCommandUnique(List<DevConsoleCommand> otherCommands)
		{
			for (int i = 0; i < otherCommands.Count; i++)
			{
				//Test if the name is the same
				if (GetName(E_NameDepth.NameOnly, false) == otherCommands[i].GetName(E_NameDepth.NameOnly, false))
				{
					//Test if the class is the same
					if (Class == otherCommands[i].Class)
					{
						//Test if the specifier is the same
						if (Specifier == otherCommands[i].Specifier)
						{
							if (string.IsNullOrEmpty(Specifier))
							{
								Specifier = "--1";
							}
							else
							{
								// Takes the trailing digits of the other specifier: "--1" gives 1
								// and becomes "--2". "--x" has no digits, so TryParse leaves 0 and
								// the result is "--x1".
								string numString = Regex.Match(otherCommands[i].Specifier, @"\d+$").Value;

								int num;
								_ = int.TryParse(numString, out num);
								num++;

								Specifier = otherCommands[i].Specifier.Substring(0, otherCommands[i].Specifier.Length - numString.Length) + num;
							}
							TPDebug.LogWarning(string.Format("Specifier conflict for {0} : Generating a different one {1}\n", otherCommands[i].GetName(), Specifier));
							// The new specifier may equal an earlier command's, so the check starts over.
							i = -1;
						}
					}
					else
					{
						//If not the same class name, try with more name depth
						if (Class._Name == otherCommands[i].Class._Name)
						{
							NameDepth = otherCommands[i].NameDepth = E_NameDepth.Namespace;
						}
						else
						{
							// Depth is only raised, never lowered, so a Namespace depth set by an
							// earlier clash stays.
							if (NameDepth == E_NameDepth.NameOnly) NameDepth = E_NameDepth.Class;
							if (otherCommands[i].NameDepth == E_NameDepth.NameOnly) otherCommands[i].NameDepth = E_NameDepth.Class;
						}
					}
				}
			}

			return true;
		}

		public string GetName()
			=> GetName(NameDepth, !string.IsNullOrEmpty(Specifier));

		public string GetName(E_NameDepth depth, bool withSpecifier)
		{
			string str = string.Empty;

			switch (depth)
			{
				case E_NameDepth.NameOnly:
					str = _name;
					break;
				case E_NameDepth.Class:
					str = Class._Name + "." + _name;
					break;
				case E_NameDepth.Namespace:
					str = Class._FullName + "." + _name;
					break;
			}
			if (withSpecifier && !string.IsNullOrEmpty(Specifier))
			{
				str += " " + Specifier;
			}
			return str;
		}

		public string GetNameInitials(E_NameDepth depth, bool withSpecifier)
		{
			string str = string.Empty;

			switch (depth)
			{
				case E_NameDepth.NameOnly:
					str = _name;
					break;
				case E_NameDepth.Class:
					str = Class._Name + "." + _name;
					break;
				case E_NameDepth.Namespace:
					str = Class._FullName + "." + _name;
					break;
			}
			if (withSpecifier && !string.IsNullOrEmpty(Specifier))
			{
				str += " " + Specifier;
			}

			return TPHelpers.GetInitials(str);
		}

		public virtual string GetHelp()
			=> GetName();
		

		/// <summary>
		/// argumentIndex comes from ParseCommand and may equal arguments.Length when the cursor is
		/// past the last argument, which is why the test is &lt;=. Index 0 completes the command
		/// name. Index 1 starting with "--" completes the specifier. Any other index goes to
		/// GetParameterAutoCompleteTexts once name and specifier match.
		/// </summary>
		public virtual List<string> GetAutoCompleteTexts(string[] arguments, int argumentIndex)
		{
			List<string> list = new List<string>();

			if (argumentIndex <= arguments.Length)
			{
				// Command
				if (argumentIndex == 0)
				{
					if (arguments.Length != 0 && !string.IsNullOrEmpty(arguments[0]))
					{
						// Take last
						string[] words = arguments[0].Split(new char[] { '.' });
						string currentText = words[words.Length - 1];

						if (!string.IsNullOrEmpty(arguments[0])
							&& (GetName(E_NameDepth.NameOnly, false).StartsWith(currentText, StringComparison.OrdinalIgnoreCase)
							|| GetNameInitials(E_NameDepth.NameOnly, false).StartsWith(currentText, StringComparison.OrdinalIgnoreCase)))
						{
							// Remove last to get good path
							currentText = (currentText.Length > 0 ? arguments[0].Remove(arguments[0].Length - currentText.Length) : arguments[0]) + GetName(E_NameDepth.NameOnly, false);

							if (IsOneOfNames(currentText, false))
							{
								string name = GetName(NameDepth, false);
								// Offers the longer of the typed path and the name at the current
								// depth. Typing "Sp" on a Class-depth command therefore suggests
								// "Enemy.Spawn".
								list.Add((currentText.Length > name.Length ? currentText : name) + (!string.IsNullOrEmpty(Specifier) ? " " + Specifier : string.Empty));
							}
						}
						
					}
				}
				// Specifier if the first argument is explicitly the command an the second a specifier
				else if (argumentIndex == 1 && arguments.Length > 1 
					&& arguments[1].StartsWith("--", StringComparison.OrdinalIgnoreCase))
				{
					if (IsOneOfUniqueNames(arguments[0], false) && !string.IsNullOrEmpty(Specifier)
						&& Specifier.StartsWith(arguments[1], StringComparison.OrdinalIgnoreCase))
					{
						list.Add(Specifier);
					}
				}
				// Parameters
				else if (argumentIndex >= 1)
				{
					if (IsOneOfUniqueNames(arguments[0], true, (arguments.Length > 1 && arguments[1].StartsWith("--", StringComparison.OrdinalIgnoreCase)) ? arguments[1] : null))
					{
						list.AddRange(GetParameterAutoCompleteTexts(arguments, argumentIndex));
					}
				}
			}

			return list;
		}

		protected virtual List<string> GetParameterAutoCompleteTexts(string[] arguments, int argumentIndex)
			=> new List<string>();

		/// <summary>
		/// True when the first argument names this command in a form allowed at its depth, and the
		/// specifier also matches. The specifier is the second argument if that begins with "--",
		/// and otherwise null, which Specifier must then equal exactly.
		/// </summary>
		public bool IsCompatible(params string[] arguments)
			=> arguments != null && arguments.Length >= 1 && IsOneOfUniqueNames(arguments[0], true, (arguments.Length >= 2 && arguments[1].StartsWith("--", StringComparison.OrdinalIgnoreCase)) ? arguments[1] : null);

		/// <summary>
		/// Accepts the full name always, the class-qualified name unless depth is Namespace, and
		/// the bare name only at NameOnly. Forms made ambiguous by TryMakeCommandUnique are refused
		/// this way. All comparisons are exact.
		/// </summary>
		protected bool IsOneOfUniqueNames(string name, bool testSpecifier, string specifier = null)
		{
			if (testSpecifier && specifier != Specifier)
				return false;
			if (name == GetName(E_NameDepth.Namespace, false))
				return true;
			if (NameDepth != E_NameDepth.Namespace && name == GetName(E_NameDepth.Class, false))
				return true;
			if (NameDepth == E_NameDepth.NameOnly && name == GetName(E_NameDepth.NameOnly, false))
				return true;

			return false;
		}

		protected bool IsOneOfNames(string name, bool testSpecifier, string specifier = null)
		{
			if (!testSpecifier || specifier == Specifier)
			{
				if (name == GetName(E_NameDepth.Namespace, false)
				|| name == GetName(E_NameDepth.Class, false)
				|| name == GetName(E_NameDepth.NameOnly, false))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when completing the segment after the last dot gives one of this command's names.
		/// Unlike GetAutoCompleteTexts, it does not try initials.
		/// </summary>
		protected bool IsStartOfNames(string name)
		{
			// Take last
			string[] words = name.Split(new char[] { '.' });
			string currentText = words[words.Length - 1];

			if (!string.IsNullOrEmpty(name) && GetName(E_NameDepth.NameOnly, false).StartsWith(currentText, StringComparison.OrdinalIgnoreCase))
			{
				// Remove last to get good path
				currentText = (currentText.Length > 0 ? name.Remove(name.Length - currentText.Length) : name) + GetName(E_NameDepth.NameOnly, false);

				if (IsOneOfNames(currentText, false))
				{
					return true;
				}
			}
			return false;
		}
#endregion
	}
}
