/*
 * An in-game developer console drawn with Unity's immediate-mode GUI. It stacks a command line at
 * the bottom of the screen, a scrolling log above it, and optional autocomplete and help strips
 * between the two. Input to the focused field goes through CheckInputsForCommandInputField, which
 * sends keys to history browsing, to autocomplete or to EmitCommand. EmitCommand echoes the line,
 * waits a frame in a coroutine, then appends the manager's Execute output to the log. Lines the
 * manager cannot match come back through CommandEmitted, and OnCommandEmitted handles them.
 * History, autocomplete and submission all read and write the same captured TextEditor, so they
 * only work once the field has been focused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CydaRex.Debugging;
using UnityEngine;
using UnityEngine.Assertions;

namespace CydaRex.Debugging.Console
{
    [StringConverter(typeof(DevConsole))]
    public class DevConsole : MonoBehaviour
    {
        #region Public

        /// <summary>
        /// Raised by the Visible setter only when the value actually changes, with the new value as
        /// argument.
        /// </summary>
        public event Action<bool> Displayed;

        public void Awake()
        {
            // Subscribing here means every visibility change sets _visibilitySwitched, and OnGUI
            // uses that flag to focus the input field on its next pass.
            Displayed += OnDisplayed;
        }

        public void Init()
        {
            // The guard makes Init idempotent, which matters because OnGUI calls it on every pass
            // while the console is visible.
            if (!_Inited)
            {
                // Registers the commands of the assembly holding this class;
                // RegisterAssemblyCommands below lets callers add other assemblies to the same
                // manager.
                _commandsManager.RegisterAssemblyCommands(Assembly.GetExecutingAssembly());

                // History is created only here, so the history keys and EmitCommand_Coroutine
                // depend on Init having run first.
                _commandHistory = new CircularList<string>(_commandHistoryMaxCount);

                // This goes through the forwarding event, so OnCommandEmitted is attached to the
                // manager and receives the tokens of any input that matches no registered command,
                // such as Clear, Hide or Help.
                CommandEmitted += OnCommandEmitted;
                AppendText("Use the command \"Help\" for basic hotkeys\n");
                _Inited = true;
            }
        }

        public void RegisterAssemblyCommands(Assembly assembly)
        {
            _commandsManager.RegisterAssemblyCommands(assembly);
        }

        /// <summary>
        /// Stays false until Init's first run; EmitCommand refuses to run and logs an error while
        /// it is false.
        /// </summary>
        public bool _Inited { get; private set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Assigning the current value again raises no Displayed event and so does not
                // refocus the field.
                if (_visible != value)
                {
                    _visible = value;

                    if (Displayed != null)
                    {
                        Displayed(value);
                    }
                }
            }
        }

        /// <summary>
        /// Compared against KeyDown events while the input field is focused; a match hides the
        /// console.
        /// </summary>
        public KeyCode CloseKey { get; set; }

        #endregion


        #region GUI Update

        /// <summary>
        /// Unity calls this several times per frame, once per GUI event, so layout and repaint
        /// passes must see the same sequence of controls.
        /// </summary>
        private void OnGUI()
        {
            if (Visible)
            {
                Init();

                // The skin and colour are saved here and restored at the end of the method so
                // other GUI code is not drawn with the console's settings.
                GUISkin instanceSkin = GUI.skin;
                GUI.skin = _skin;

                Color instanceColor = GUI.color;
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Alpha);

                // The console covers a fraction of the screen; for example 1920x1080 scaled by
                // (0.75, 0.5) gives 1440x540.
                Vector2 consoleSize = Vector2.Scale(new Vector2(Screen.width, Screen.height), _consoleRelativeSize);
                // When the current text matches a registered command, a help strip for it is shown
                // above the command line.
                DevConsoleCommand command = _commandsManager.GetCommand(_commandLineTextEditor == null ? string.Empty : _commandLineTextEditor.text);
                bool canDisplayHelp = command != null;


                #region command line

                // Pinned to the bottom edge using the height measured on an earlier Repaint;
                // before the first measurement the height is 0.
                GUILayout.BeginArea(new Rect(0, Screen.height - _commandLineHeight, consoleSize.x, _commandLineHeight));
                GUILayout.BeginHorizontal(__CommandLineBackgroundStyle);

                GUILayout.Label("> ", GUILayout.ExpandWidth(false));

                if (Event.current.type != EventType.Layout || Event.current.type != EventType.Repaint)
                {
                    // Keys are handled before the TextField is drawn, so an event consumed with
                    // Use never reaches the field itself.
                    CheckInputsForCommandInputField();
                }

                GUI.SetNextControlName(__CommandInputFieldName);
                // The returned value is ignored; the text is read and written through
                // _commandLineTextEditor, the TextEditor state Unity keeps for this control.
                GUILayout.TextField(_commandLineTextEditor == null ? string.Empty : _commandLineTextEditor.text);

                // The editor can only be fetched once the field owns keyboard control, because it
                // is looked up by the keyboardControl id.
                if (GUI.GetNameOfFocusedControl() == __CommandInputFieldName && _commandLineTextEditor == null)
                {
                    _commandLineTextEditor = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
                }

                GUILayout.EndHorizontal();

                if (Event.current.type == EventType.Repaint)
                {
                    // Measured only on Repaint, when layout rects hold real sizes; the value is
                    // used for positioning on later events.
                    _commandLineHeight = GUILayoutUtility.GetLastRect().height;
                }

                GUILayout.EndArea();

                #endregion


                #region log

                // The log fills the console height minus the command line.
                GUILayout.BeginArea(new Rect(0, Screen.height - consoleSize.y, consoleSize.x, consoleSize.y - _commandLineHeight));
                GUILayout.BeginVertical(__LogBackgroundStyle);

                // AppendText sets the y position to float.MaxValue, and the scroll view clamps it
                // to the bottom of the content.
                _scrollbarPosition = GUILayout.BeginScrollView(_scrollbarPosition);

                GUILayout.TextArea(_log.ToString(), __LogTextAreaStyle);

                // Blank space as tall as the overlay strips lets the last log lines scroll up
                // above the autocomplete and help boxes drawn over the log area.
                if (_AutoCompleting)
                {
                    GUILayout.Space(_autoCompleteBoxHeight);
                }

                if (canDisplayHelp)
                {
                    GUILayout.Space(_helpBoxHeight);
                }

                GUILayout.EndScrollView();

                GUILayout.EndHorizontal();
                GUILayout.EndArea();

                #endregion


                #region autocomplete

                if (_AutoCompleting)
                {
                    // The autocomplete strip sits directly above the command line.
                    GUILayout.BeginArea(new Rect(0, Screen.height - _commandLineHeight - _autoCompleteBoxHeight, consoleSize.x, _autoCompleteBoxHeight));
                    GUILayout.BeginHorizontal(__AutoCompleteBoxBackgroundStyle);

                    // When the candidates do not all fit, arrows mark the hidden ones, and
                    // FlexibleSpace pushes the labels to the left or right edge according to
                    // _autoCompleteAlignLeft.
                    if (_autoCompleteTextsFitInBox == false)
                    {
                        GUILayout.Label(__LeftArrow, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false));
                        if (_autoCompleteAlignLeft == false)
                        {
                            GUILayout.FlexibleSpace();
                        }
                    }

                    // Draws the inclusive range x..y, with the selected candidate in its own
                    // style; for range (2,4) the loop draws 2 and 3 and stops at 4, then the label
                    // after the loop draws 4, while range (3,3) draws only 3.
                    CircularList<string>.Enumerator enumerator = new CircularList<string>.Enumerator(_autoCompleteTexts,
                                                                                                     _displayedAutoCompleteTextsIndexRange.x, true);
                    do
                    {
                        GUILayout.Label(enumerator._Current, enumerator._CurrentIndex == _autoCompleteTextsEnumerator._CurrentIndex ? __SelectedAutoCompleteLabelStyle : __AutoCompleteLabelStyle, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false));
                        enumerator.MoveFront();
                    } while (enumerator._CurrentIndex != _displayedAutoCompleteTextsIndexRange.y && _displayedAutoCompleteTextsIndexRange.x != _displayedAutoCompleteTextsIndexRange.y);
                    if (_displayedAutoCompleteTextsIndexRange.x != _displayedAutoCompleteTextsIndexRange.y)
                    {
                        GUILayout.Label(enumerator._Current, enumerator._CurrentIndex == _autoCompleteTextsEnumerator._CurrentIndex ? __SelectedAutoCompleteLabelStyle : __AutoCompleteLabelStyle, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false));
                    }

                    if (_autoCompleteTextsFitInBox == false)
                    {
                        if (_autoCompleteAlignLeft == true)
                        {
                            GUILayout.FlexibleSpace();
                        }
                        GUILayout.Label(__RightArrow, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false));
                    }

                    GUILayout.EndHorizontal();

                    if (Event.current.type == EventType.Repaint)
                    {
                        _autoCompleteBoxHeight = GUILayoutUtility.GetLastRect().height;
                    }

                    GUILayout.EndArea();
                }

                #endregion


                #region command help

                if (canDisplayHelp)
                {
                    // The help strip stacks above the autocomplete strip when that is shown, and
                    // otherwise directly above the command line.
                    GUILayout.BeginArea(new Rect(0, Screen.height - _commandLineHeight - (_AutoCompleting ? _autoCompleteBoxHeight : 0) - _helpBoxHeight, consoleSize.x, _helpBoxHeight));
                    GUILayout.BeginHorizontal(__HelpBoxBackgroundStyle);

                    GUILayout.Label(command.GetHelp());

                    GUILayout.EndHorizontal();

                    if (Event.current.type == EventType.Repaint)
                    {
                        _helpBoxHeight = GUILayoutUtility.GetLastRect().height;
                    }

                    GUILayout.EndArea();
                }

                #endregion


                #region End
                GUI.skin = instanceSkin;
                GUI.color = instanceColor;

                // Releasing F2 hides the console, independently of CloseKey.
                if (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.F2)
                {
                    Visible = false;
                }
            }

            // Runs once after the console is shown, giving the input field focus, and then clears
            // the flag set by OnDisplayed.
            if (_visibilitySwitched && Visible)
            {
                GUI.FocusControl(__CommandInputFieldName);
                _visibilitySwitched = false;
            }
            #endregion
        }

        private void CheckInputsForCommandInputField()
        {
            Event currentEvent = Event.current;

            // This check comes before the focus test, so a click anywhere cancels autocomplete and
            // restores the backed-up text.
            if (_AutoCompleting && currentEvent.type == EventType.MouseDown)
            {
                StopAutoComplete(false);
            }

            // Everything below applies only while the command input field has focus.
            if (GUI.GetNameOfFocusedControl() != __CommandInputFieldName)
            {
                return;
            }

            if (_AutoCompleting)
            {
                if (currentEvent.type == EventType.KeyDown)
                {
                    switch (currentEvent.keyCode)
                    {
                        // KeyDowns for the keys handled on KeyUp below are consumed so the
                        // TextField does not also act on them; None covers the character events
                        // for typed text.
                        case KeyCode.None:
                        case KeyCode.Return:
                        case KeyCode.KeypadEnter:
                        case KeyCode.Escape:
                        case KeyCode.LeftArrow:
                        case KeyCode.RightArrow:
                            currentEvent.Use();
                            break;
                        default:
                            // Any other key ends autocomplete: Space keeps the selected candidate,
                            // while other keys restore the backup text; the key event then
                            // continues to the field.
                            StopAutoComplete(currentEvent.keyCode == KeyCode.Space);
                            break;
                    }
                }
                else if (currentEvent.type == EventType.KeyUp)
                {
                    switch (currentEvent.keyCode)
                    {
                        case KeyCode.RightArrow:
                            MoveToNextAutoCompleteText();
                            break;
                        case KeyCode.LeftArrow:
                            MoveToPreviousAutoCompleteText();
                            break;
                        case KeyCode.Return:
                        case KeyCode.KeypadEnter:
                            StopAutoComplete(true);
                            break;
                        case KeyCode.Escape:
                            StopAutoComplete(false);
                            break;
                    }

                    // Every KeyUp is consumed during autocomplete, which turns the event's type to
                    // Used, so the history and submit handling below ignores it.
                    currentEvent.Use();
                }
            }

            if (currentEvent.type == EventType.KeyDown)
            {
                // Ctrl+Space arrives as a KeyDown carrying the space character; consuming it keeps
                // the space out of the text.
                if (Event.current.character == ' ' && Event.current.control)
                {
                    StartAutoComplete();
                    currentEvent.Use();
                }

                // Typed characters come with no key code, so they never match an unset CloseKey.
                if (Event.current.keyCode != KeyCode.None && Event.current.keyCode == CloseKey)
                {
                    Visible = false;
                }
                // KeyDown events stop here; history browsing and submission react only on KeyUp.
                return;
            }

            if (currentEvent.type != EventType.KeyUp)
            {
                return;
            }

            switch (Event.current.keyCode)
            {
                case KeyCode.UpArrow:
                    // The first Up opens an enumerator from GetFrontEnumerator and shows its
                    // entry; later Ups step with MoveBack and leave the text unchanged when
                    // MoveBack returns false.
                    if (_commandHistory._Count > 0)
                    {
                        if (_commandHistoryEnumerator == null)
                        {
                            _commandHistoryEnumerator = _commandHistory.GetFrontEnumerator(false);
                            _commandLineTextEditor.text = _commandHistoryEnumerator._Current;
                            _commandLineTextEditor.MoveTextEnd();
                        }
                        else
                        {
                            if (_commandHistoryEnumerator.MoveBack())
                            {
                                _commandLineTextEditor.text = _commandHistoryEnumerator._Current;
                                _commandLineTextEditor.MoveTextEnd();
                            }
                        }
                        currentEvent.Use();
                        return;
                    }
                    break;
                case KeyCode.DownArrow:
                    if (_commandHistoryEnumerator != null)
                    {
                        // Down steps with MoveFront; when it can go no further, browsing ends and
                        // the line is cleared.
                        if (_commandHistoryEnumerator.MoveFront())
                        {
                            _commandLineTextEditor.text = _commandHistoryEnumerator._Current;
                            _commandLineTextEditor.MoveTextEnd();
                        }
                        else
                        {
                            _commandHistoryEnumerator = null;
                            _commandLineTextEditor.text = string.Empty;
                        }
                        currentEvent.Use();
                        return;
                    }
                    break;
                case KeyCode.Escape:
                    // Escape leaves history browsing and clears the line; outside browsing the
                    // event is not consumed.
                    if (_commandHistoryEnumerator != null)
                    {
                        _commandHistoryEnumerator = null;
                        _commandLineTextEditor.text = string.Empty;
                        currentEvent.Use();
                        return;
                    }
                    break;
                case KeyCode.Return:
                case KeyCode.KeypadEnter:
                    // The text is read and cleared before emitting; an empty line is still echoed
                    // and executed but is not added to history.
                    string commandInput = _commandLineTextEditor.text;
                    _commandLineTextEditor.text = string.Empty;

                    EmitCommand(commandInput);
                    currentEvent.Use();
                    break;
            }
        }

        #endregion


        #region Console Commands

        /// <summary>
        /// Exposed as console commands named Alpha, Width and Height; each setter clamps its value
        /// to 0..1, so for example Width 1.4 becomes 1.
        /// </summary>
        [DevConsoleCommand(Name = "Alpha")]
        public float Alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        [DevConsoleCommand(Name = "Width")]
        public float ConsoleRelativeWidth
        {
            get { return _consoleRelativeSize.x; }
            set { _consoleRelativeSize = new Vector2(Mathf.Clamp01(value), _consoleRelativeSize.y); }
        }
        [DevConsoleCommand(Name = "Height")]
        public float ConsoleRelativeHeight
        {
            get { return _consoleRelativeSize.y; }
            set { _consoleRelativeSize = new Vector2(_consoleRelativeSize.x, Mathf.Clamp01(value)); }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Subscriptions pass straight to the manager's event, so handlers receive the parsed
        /// tokens of input that matched no command.
        /// </summary>
        public event Action<string[]> CommandEmitted
        {
            add
            {
                _commandsManager.CommandEmitted += value;
            }
            remove
            {
                _commandsManager.CommandEmitted -= value;
            }
        }

        public void EmitCommand(string command)
        {
            if (_Inited)
            {
                // Runs as a coroutine so the command executes on a later frame than the echo is
                // appended.
                StartCoroutine(EmitCommand_Coroutine(command));
            }
            else
            {
                TPDebug.LogError("Init the console before using it");
            }
        }

        protected IEnumerator EmitCommand_Coroutine(string command)
        {
            if (!string.IsNullOrEmpty(command))
            {
                // Submitting a non-empty line ends any history browsing and records the line.
                _commandHistoryEnumerator = null;
                _commandHistory.Add(command);
            }

            AppendText("> " + command + "\n");
            // Execution waits one frame, so the echoed line is in the log before the command's own
            // output or side effects.
            yield return null;

            AppendText(_commandsManager.Execute(command));
        }

        #endregion



        #region Log

        public void AppendText(string text)
        {
            // Text is appended raw; callers add their own newlines, as Log, LogWarning and
            // LogError do.
            _log.Append(text);

            // Forces the next draw to scroll to the bottom; the scroll view clamps the oversized
            // value.
            _scrollbarPosition.y = float.MaxValue;
        }

        public void Log(string text)
        {
            AppendText(text + "\n");
        }

        public void LogWarning(string text)
        {
            // The tags are Unity rich-text markup, rendered by the log's text area style.
            AppendText("<color=yellow>Warning:</color> " + text + "\n");
        }

        public void LogError(string text)
        {
            AppendText("<color=red><b>Error:</b></color> " + text + "\n");
        }

        public void Clear()
        {
            // Replaces the whole log with an empty builder; the scroll position is left as it is.
            _log = new StringBuilder();
        }

        #endregion



        #region Autocompletion

        /// <summary>
        /// Autocomplete counts as active exactly while a candidate list exists; StopAutoComplete
        /// sets it back to null.
        /// </summary>
        private bool _AutoCompleting
        {
            get
            {
                return _autoCompleteTexts != null;
            }
        }

        private void StartAutoComplete()
        {
            // Asks the manager for candidates that fit the token under the cursor.
            CircularList<string> autoCompleteTexts = new CircularList<string>(_commandsManager.GetAutoCompleteTexts(_commandLineTextEditor.text, _commandLineTextEditor.cursorIndex), 0);

            // With no candidates, nothing changes and autocomplete does not start.
            if (autoCompleteTexts._Count > 0)
            {
                _autoCompleteTexts = autoCompleteTexts;
                // The enumerator's current item is the selected candidate, and it is written into
                // the line immediately.
                _autoCompleteTextsEnumerator = _autoCompleteTexts.GetBackEnumerator(true);

                // Measures from index 0 forward; when every candidate fits, the displayed range is
                // set to the whole list.
                RefreshAutoCompleteTextsFitting(0, true);
                if (_autoCompleteTextsFitInBox)
                {
                    _displayedAutoCompleteTextsIndexRange = new Vector2Int(0, _autoCompleteTexts._Count - 1);
                }

                // Kept so that cancelling restores exactly what was typed before autocomplete
                // started.
                _autoCompleteCommandBackup = _commandLineTextEditor.text;

                int newCursorIndex;
                _commandLineTextEditor.text = _commandsManager.AutoComplete(_commandLineTextEditor.text, _commandLineTextEditor.cursorIndex, _autoCompleteTextsEnumerator._Current, out newCursorIndex);
                // Only selectIndex moves, so the span between the cursor and the end of the
                // inserted candidate appears selected.
                _commandLineTextEditor.selectIndex = newCursorIndex;
            }
        }

        private void StopAutoComplete(bool apply)
        {
            // Applying writes the selected candidate and collapses the selection to its end;
            // otherwise the backup text returns and the selection is cleared.
            if (apply && _autoCompleteTextsEnumerator != null && _autoCompleteTextsEnumerator._Valid)
            {
                _commandLineTextEditor.text = _commandsManager.AutoComplete(_commandLineTextEditor.text, _commandLineTextEditor.cursorIndex, _autoCompleteTextsEnumerator._Current, out int newCursorIndex);
                _commandLineTextEditor.cursorIndex = newCursorIndex;
                _commandLineTextEditor.selectIndex = newCursorIndex;
            }
            else
            {
                _commandLineTextEditor.text = _autoCompleteCommandBackup;
                _commandLineTextEditor.selectIndex = _commandLineTextEditor.cursorIndex;
            }

            _autoCompleteTexts = null;
            _autoCompleteTextsEnumerator = null;

            // Resets the strip alignment for the next autocomplete session.
            _autoCompleteAlignLeft = true;
        }

        private void MoveToNextAutoCompleteText()
        {
            // The previous index decides whether the displayed window must scroll.
            int oldCurrentIndex = _autoCompleteTextsEnumerator._CurrentIndex;

            _autoCompleteTextsEnumerator.MoveFront();
            _commandLineTextEditor.text = _commandsManager.AutoComplete(_commandLineTextEditor.text, _commandLineTextEditor.cursorIndex, _autoCompleteTextsEnumerator._Current, out int newCursorIndex);
            _commandLineTextEditor.selectIndex = newCursorIndex;

            if (_autoCompleteTextsFitInBox == false)
            {
                // Wrapping back to index 0 rebuilds the window forward from 0 and aligns it left.
                if (_autoCompleteTextsEnumerator._CurrentIndex == 0)
                {
                    RefreshAutoCompleteTextsFitting(_autoCompleteTextsEnumerator._CurrentIndex, true);
                    _autoCompleteAlignLeft = true;
                }

                // Stepping past the last shown candidate rebuilds the window backward from the new
                // index, so the new selection sits at the right edge; for example with 0..3 shown,
                // moving from 3 to 4 gives a window ending at 4.
                if (oldCurrentIndex == _displayedAutoCompleteTextsIndexRange.y)
                {
                    RefreshAutoCompleteTextsFitting(_autoCompleteTextsEnumerator._CurrentIndex, false);
                    _autoCompleteAlignLeft = false;
                }
            }
        }

        private void MoveToPreviousAutoCompleteText()
        {
            int oldCurrentIndex = _autoCompleteTextsEnumerator._CurrentIndex;

            _autoCompleteTextsEnumerator.MoveBack();
            _commandLineTextEditor.text = _commandsManager.AutoComplete(_commandLineTextEditor.text, _commandLineTextEditor.cursorIndex, _autoCompleteTextsEnumerator._Current, out int newCursorIndex);
            _commandLineTextEditor.selectIndex = newCursorIndex;

            if (_autoCompleteTextsFitInBox == false)
            {
                // Wrapping from index 0 to the end rebuilds the window backward from the new last
                // candidate and aligns it right.
                if (oldCurrentIndex == 0)
                {
                    RefreshAutoCompleteTextsFitting(_autoCompleteTextsEnumerator._CurrentIndex, false);
                    _autoCompleteAlignLeft = false;
                    return;
                }

                // Stepping before the first shown candidate rebuilds the window forward from the
                // new index and aligns it left.
                if (oldCurrentIndex == _displayedAutoCompleteTextsIndexRange.x)
                {
                    RefreshAutoCompleteTextsFitting(_autoCompleteTextsEnumerator._CurrentIndex, true);
                    _autoCompleteAlignLeft = true;
                }
            }
        }

        private void RefreshAutoCompleteTextsFitting(int startIndex, bool moveFront)
        {
            CircularList<string>.Enumerator enumerator = new CircularList<string>.Enumerator(_autoCompleteTexts, startIndex, true);

            GUIStyle labelStyle = _skin.GetStyle(__AutoCompleteLabelStyle);
            RectOffset borderSize = _skin.GetStyle(__AutoCompleteBoxBackgroundStyle).padding;

            // fitZone.x is the width left when both arrow labels are drawn, after padding, margins
            // and the arrows; fitZone.y is the width with no arrows.
            Vector2 fitZone = new Vector2(_consoleRelativeSize.x * Screen.width        - Mathf.Max(borderSize.left, _skin.label.margin.left)  - Mathf.Max(borderSize.right, _skin.label.margin.right) 
                                                                                       - _skin.label.CalcSize(new GUIContent(__LeftArrow)).x  - _skin.label.CalcSize(new GUIContent(__RightArrow)).x
                                                                                       - Mathf.Max(_skin.label.margin.right, labelStyle.margin.left) - Mathf.Max(_skin.label.margin.left, labelStyle.margin.right),
                                          _consoleRelativeSize.x * Screen.width        - Mathf.Max(borderSize.left, labelStyle.margin.left)   - Mathf.Max(borderSize.right, labelStyle.margin.right));

            float labelOffset = Mathf.Max(labelStyle.margin.left, labelStyle.margin.right) + labelStyle.padding.right + labelStyle.padding.left;
            // Starting at minus one spacing means the first label adds no spacing.
            float labelsWidth = -labelOffset;
            _autoCompleteTextsFitInBox = true;
            // For example, with spacing 4, widths 50, 60 and 70, and fitZone (120, 200): the
            // running total is 50, then 114, both within 120, so the range ends at the second
            // label; the total then reaches 188, which is over 120 but under 200, so the walk
            // continues, wraps to the start and the list counts as fitting.
            do
            {
                labelsWidth += labelOffset + labelStyle.CalcSize(new GUIContent(enumerator._Current)).x;

                if (labelsWidth <= fitZone.x)
                {
                    _displayedAutoCompleteTextsIndexRange = moveFront ? new Vector2Int(startIndex, enumerator._CurrentIndex) : new Vector2Int(enumerator._CurrentIndex, startIndex);
                }

                // Going past the width with no arrows means arrows are needed, so the walk stops
                // and the range keeps the last label that fitted with arrows.
                if (labelsWidth > fitZone.y)
                {
                    _autoCompleteTextsFitInBox = false;
                    break;
                }

                if (moveFront)
                {
                    enumerator.MoveFront();
                }
                else
                {
                    enumerator.MoveBack();
                }

            }
            while (enumerator._CurrentIndex != startIndex);
        }

        #endregion


        /// <summary>
        /// Handles built-in words arriving as unmatched input: Clear empties the log, Hide closes
        /// the console, and Help prints the hotkeys; Help --all adds every command's help, and Help
        /// with a name prints that command's help, or an empty line if the name is unknown.
        /// </summary>
        private void OnCommandEmitted(string[] arguments)
        {
            if (arguments.Length == 1 && arguments[0] == "Clear")
            {
                Clear();
                return;
            }

            if(arguments.Length == 1 && arguments[0] == "Hide")
            {
                Visible = false;
                return;
            }

            if (arguments.Length <= 2 && arguments[0] == "Help")
            {
                if(arguments.Length == 1)
                {
                    AppendText(_commandsManager.GetHelp(false) + "\n");
                    return;
                }
                else
                {
                    if(arguments[1] == "--all")
                    {
                        AppendText(_commandsManager.GetHelp(true) + "\n");
                        return;
                    }
                    else
                    {
                        AppendText(_commandsManager.GetHelp(arguments[1]) + "\n");
                        return;
                    }
                }
            }
        }

        private void OnDisplayed(bool visible)
        {
            // Only sets a flag; the focus change happens in OnGUI, because GUI calls are only
            // valid inside it.
            _visibilitySwitched = true;
        }



        #region Variables

        /// <summary>
        /// Serialized default; changes through the Alpha command are clamped by its setter.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float _alpha = 1f;
        [SerializeField]
        private int _commandHistoryMaxCount = 100;

        [SerializeField]
        [Tooltip("the size is relative to the screen size")]
        private Vector2 _consoleRelativeSize = new Vector2(.75f, .50f);
        [SerializeField]
        private GUISkin _skin;

        /// <summary>
        /// Null until the input field first gets focus in OnGUI.
        /// </summary>
        private TextEditor _commandLineTextEditor;

        private Vector2 _scrollbarPosition;

        private bool _visible;
        private bool _visibilitySwitched;


        private DevConsoleCommandsManager _commandsManager = new DevConsoleCommandsManager();
        private CircularList<string> _commandHistory;
        private CircularList<string>.Enumerator _commandHistoryEnumerator;


        private const string __CommandInputFieldName = "CommandInputField";

        private const string __LogTextAreaStyle = "label";
        private const string __LogBackgroundStyle = "background";

        private const string __CommandLineBackgroundStyle = "background";

        private const string __HelpBoxBackgroundStyle = "background";

        /// <summary>
        /// The heights are measured on the previous Repaint and used to place areas on later
        /// events; they are 0 until first measured.
        /// </summary>
        private float _commandLineHeight;
        private float _helpBoxHeight;

        private const string __AutoCompleteBoxBackgroundStyle = "background";
        private const string __SelectedAutoCompleteLabelStyle = "selectedautocompletelabel";
        private const string __AutoCompleteLabelStyle = "autocompletelabel";
        private const string __LeftArrow = "<color=#FFB300><b><=</b></color>";
        private const string __RightArrow = "<color=#FFB300><b>=></b></color>";

        private StringBuilder _log = new StringBuilder();

        private string _autoCompleteCommandBackup;
        private CircularList<string> _autoCompleteTexts;
        private CircularList<string>.Enumerator _autoCompleteTextsEnumerator;
        private float _autoCompleteBoxHeight;
        private bool _autoCompleteTextsFitInBox;
        /// <summary>
        /// Inclusive indices of the first and last candidate shown in the strip.
        /// </summary>
        private Vector2Int _displayedAutoCompleteTextsIndexRange;
        /// <summary>
        /// True places the labels at the left edge, next to the left arrow.
        /// </summary>
        private bool _autoCompleteAlignLeft = true;

        #endregion
    }
}
