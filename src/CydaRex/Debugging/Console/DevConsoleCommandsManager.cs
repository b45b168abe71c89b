/*
 * Holds the registered console commands and maps text input to them. RegisterAssemblyCommands
 * scans each class of an assembly by reflection for methods and properties carrying
 * DevConsoleCommandAttribute, wraps them, and keeps the ones that TryMakeCommandUnique accepts.
 * Execute parses a line and runs the single compatible command, lists all the matches when more
 * than one fits, and raises CommandEmitted when none does. GetCommand, GetHelp and the
 * autocomplete methods query the same list. _commands is created only by RegisterAssemblyCommands,
 * so that must run before any query.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace CydaRex.Debugging.Console
{
    public class DevConsoleCommandsManager
    {
        #region Query

        /// <summary>
        /// Returns the first compatible command in registration order, or null; unlike Execute, it
        /// does not report when several commands match.
        /// </summary>
        public DevConsoleCommand GetCommand(string commandName)
        {
            string[] splittedCommand = DevConsoleCommandHelpers.ParseCommand(commandName);
            for (int i = 0; i < _commands.Count; ++i)
            {
                if (_commands[i].IsCompatible(splittedCommand))
                {
                    return _commands[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns help of the specified command, returns an empty string if command is unknown
        /// </summary>
        public string GetHelp(string commandName = null)
        {
            if (!string.IsNullOrEmpty(commandName))
            {
                for (int i = 0; i < _commands.Count; ++i)
                {
                    // Matches on the name alone by passing a one-element token array.
                    if (_commands[i].IsCompatible(new[] { commandName }))
                    {
                        return _commands[i].GetHelp();
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the hotkeys help, followed by the help of every console command when full is true
        /// </summary>
        public string GetHelp(bool full)
        {
            StringBuilder helpText = new StringBuilder()
                .Append(
                "               <b>--- Hotkeys ---</b>\r\n" +
                "	Return                          => send command\r\n	---\r\n" +
                "	Up/Down                         => browse the history\r\n	Escape                          => stop history browsing\r\n	---\r\n" +
                "	Ctrl + Space                    => start autocomplete\r\n	Space/Return                    => apply autocomplete\r\n	Left/Right                      => browse autocomplete\r\n	Any key (while in autocomplete) => stop autocomplete");

            // The full help appends each registered command's help, in registration order.
            if (full)
            {
                helpText.AppendLine("\n\n              <b>--- Commands ---</b>");
                for (int i = 0; i < _commands.Count; ++i)
                {
                    helpText.AppendLine(_commands[i].GetHelp());
                }
            }

            helpText.AppendLine();

            return helpText.ToString();
        }

        #endregion


        public void RegisterAssemblyCommands(Assembly assembly)
        {
            // The list is created lazily, so repeated calls add the commands of further assemblies
            // to it.
            if (_commands == null)
            {
                _commands = new List<DevConsoleCommand>();
            }

            if (assembly == null)
            {
                // A null assembly falls back to the assembly that called this method.
                assembly = Assembly.GetCallingAssembly();
            }
            Type[] types = assembly.GetTypes();
            for (int classIndex = 0; classIndex < types.Length; ++classIndex)
            {
                if (types[classIndex].IsClass)
                {
                    // Every class is offered to DefaultStringConverters.TryAddConverter, whether
                    // or not it declares commands.
                    DefaultStringConverters.TryAddConverter(types[classIndex]);

                    MethodInfo[] methodsInfo = types[classIndex].GetMethods(BindingFlags.Instance |
                                                                            BindingFlags.Static |
                                                                            BindingFlags.NonPublic |
                                                                            BindingFlags.Public);
                    for (int methodIndex = 0; methodIndex < methodsInfo.Length; ++methodIndex)
                    {
                        foreach (object attribute in methodsInfo[methodIndex].GetCustomAttributes(true))
                        {
                            DevConsoleCommandAttribute devCommand = attribute as DevConsoleCommandAttribute;
                            if (devCommand != null)
                            {
                                DevConsoleCommand newCommand = new DevConsoleCommand_Method(methodsInfo[methodIndex], devCommand);
                                
                                // A command rejected by TryMakeCommandUnique is dropped without
                                // any message.
                                if (newCommand.TryMakeCommandUnique(_commands))
                                {
                                    _commands.Add(newCommand);
                                }

                                // Only the first DevConsoleCommandAttribute on a member is used.
                                break;
                            }
                        }
                    }

                    PropertyInfo[] propertiesInfo = types[classIndex].GetProperties(BindingFlags.Instance |
                                                                                    BindingFlags.Static |
                                                                                    BindingFlags.NonPublic |
                                                                                    BindingFlags.Public);
                    for (int propertyIndex = 0; propertyIndex < propertiesInfo.Length; ++propertyIndex)
                    {
                        foreach (object attribute in propertiesInfo[propertyIndex].GetCustomAttributes(true))
                        {
                            DevConsoleCommandAttribute devCommand = attribute as DevConsoleCommandAttribute;
                            if (devCommand != null)
                            {
                                DevConsoleCommand newCommand = new DevConsoleCommand_Property(propertiesInfo[propertyIndex], devCommand);

                                if (newCommand.TryMakeCommandUnique(_commands))
                                {
                                    _commands.Add(newCommand);
                                }

                                break;
                            }
                        }
                    }
                }
            }
        }

        public string Execute(string command)
        {
            StringBuilder log = new StringBuilder();

            string[] splittedCommand = DevConsoleCommandHelpers.ParseCommand(command);

            // When parsing yields no tokens, the result is an empty string and no event is raised.
            if (splittedCommand.Length > 0)
            {
                List<DevConsoleCommand> compatibleCommands = new List<DevConsoleCommand>();
                for (int i = 0; i < _commands.Count; ++i)
                {
                    if (_commands[i].IsCompatible(splittedCommand))
                    {
                        compatibleCommands.Add(_commands[i]);
                    }
                }
                // When several commands match, none runs; their names are listed instead.
                if (compatibleCommands.Count > 1)
                {
                    log.AppendLine("There are multiple compatible commands :");
                    for (int i = 0; i < compatibleCommands.Count; ++i)
                    {
                        log.AppendLine("- " + compatibleCommands[i].GetName());
                    }
                }
                else if (compatibleCommands.Count == 1)
                {
                    try
                    {
                        object output = compatibleCommands[0].Execute(splittedCommand);
                        
                        // A null result adds nothing to the log.
                        if(output != null)
                        {
                            log.AppendLine(output.ToString());
                        }
                    }
                    catch(Exception e)
                    {
                        // Exceptions from the command are caught and shown in red, using the inner
                        // exception when there is one and otherwise the exception itself.
                        log.AppendFormat("<color=red>{0}</color>", "There was a critical error when executing the command " + compatibleCommands[0].GetName() + ":\n" + (e.InnerException?? e));
                    }
                }
                else
                {
                    // Input that matches no command is raised as an event, when anything listens.
                    CommandEmitted?.Invoke(splittedCommand);
                }
            }

            return log.ToString();
        }

        #region GetAutoCompleteTexts

        public List<string> GetAutoCompleteTexts(string command, int cursorIndex)
        {
            List<string> autoCompleteTexts = new List<string>();
            // Also returns the index of the token under the cursor, and that token is the one
            // being completed.
            string[] splittedCommand = DevConsoleCommandHelpers.ParseCommand(command, cursorIndex, out int index);

            if (splittedCommand.Length > 0)
            {
                for (int i = 0; i < _commands.Count; ++i)
                {
                    autoCompleteTexts.AddRange(_commands[i].GetAutoCompleteTexts(splittedCommand, index));
                }

                // Only the first token also gets class names as candidates.
                if (index == 0)
                {
                    autoCompleteTexts.AddRange(DevConsoleCommandClass.GetAutoCompleteTexts(splittedCommand[0]));
                }
            }

            return autoCompleteTexts;
        }

        #endregion


        #region AutoComplete

        public string AutoComplete(string command, int cursorIndex, string text, out int newCursorIndex)
        {
            // Stays -1 when command is null, the cursor is negative, or no token is replaced.
            newCursorIndex = -1;
            if (command != null && cursorIndex >= 0)
            {
                int argumentIndex = 0;
                Vector2Int textRange = new Vector2Int(-1, -1);
                bool stringInProgress = false;
                int startIndex = -1;
                // Splits tokens on spaces; a token opened by a quote ends at the next quote that
                // has no backslash before it.
                for (int i = 0; i < command.Length; ++i)
                {
                    if (startIndex < 0)
                    {
                        if (command[i] != ' ')
                        {
                            stringInProgress = command[i] == '"';

                            startIndex = stringInProgress ? i + 1 : i;
                            // Moves i back so the loop increment lands on the token's first
                            // character, which skips an opening quote and lets a one-character
                            // final token reach the end-of-line branch.
                            i = startIndex - 1;
                        }
                    }
                    else
                    {
                        if ((!stringInProgress && command[i] == ' ') || (stringInProgress && command[i] == '"' && command[i - 1] != '\\'))
                        {
                            ++argumentIndex;
                            if (cursorIndex >= startIndex && cursorIndex <= i)
                            {
                                newCursorIndex = startIndex + text.Length;
                                // The cursor is in the first token: its range is stored and
                                // scanning continues, because the token that follows decides how
                                // much text is replaced.
                                if (argumentIndex == 1)
                                {
                                    textRange = new Vector2Int(startIndex, i);
                                }
                                else
                                {
                                    // A later token under the cursor is swapped for text and the
                                    // rest of the line is kept; for "Alpha 0" with the cursor in
                                    // "0" and text "1", the result is "Alpha 1".
                                    return command.Substring(0, startIndex) + text + command.Substring(i, command.Length - i);
                                }
                            }
                            else if (textRange.x >= 0)
                            {
                                string argument = command.Substring(startIndex, i - startIndex);
                                // A specifier right after the first token is replaced together
                                // with it; for "Alpha --x 1" with the cursor in "Alpha" and text
                                // "Width", the result is "Width 1".
                                if (argument.StartsWith("--") == true)
                                {
                                    return command.Substring(0, textRange.x) + text + command.Substring(i, command.Length - i);
                                }
                                return command.Substring(0, textRange.x) + text + command.Substring(textRange.y, command.Length - textRange.y);
                            }

                            startIndex = -1;
                        }
                        else if (i == command.Length - 1)
                        {
                            ++argumentIndex;
                            // The last token, with no separator after it, is replaced up to the
                            // end of the line when it holds the cursor.
                            if (cursorIndex >= startIndex)
                            {
                                newCursorIndex = startIndex + text.Length;
                                return command.Substring(0, startIndex) + text;
                            }
                            else if (textRange.x >= 0)
                            {
                                string argument = command.Substring(startIndex, command.Length - startIndex);
                                if (argument.StartsWith("--") == true)
                                {
                                    return command.Substring(0, textRange.x) + text;
                                }
                                return command.Substring(0, textRange.x) + text + command.Substring(textRange.y, command.Length - textRange.y);
                            }
                        }
                    }
                }

                // The line ended after the first token with nothing after it, so only that token
                // is replaced.
                if (textRange.x >= 0)
                {
                    return command.Substring(0, textRange.x) + text + command.Substring(textRange.y, command.Length - textRange.y);
                }

                // The cursor is at or past the end and outside any token, for example after a
                // trailing space, so the text is appended.
                if (cursorIndex >= command.Length)
                {
                    newCursorIndex = command.Length + text.Length;
                    return command + text;
                }
            }

            return command;
        }

        #endregion


        #region Events

        /// <summary>
        /// Raised by Execute with the parsed tokens when no registered command matches.
        /// </summary>
        public event Action<string[]> CommandEmitted;

        #endregion


        /// <summary>
        /// Null until the first RegisterAssemblyCommands call.
        /// </summary>
        private List<DevConsoleCommand> _commands;
    }
}
