using System;
using System.Collections;
using System.Reflection;

using CydaRex.Debugging.Console;

using UnityEngine;

namespace CydaRex.Debugging
{
    /// <summary>
    /// Central debug switches; the static properties and events go through Get(), so they require
    /// or create the singleton instance.
    /// </summary>
    public class DebugManager : TPSingleton<DebugManager>
    {
        #region Variables

        [DevConsoleCommand(Options = DevConsoleCommandOptions.ForceStatic |
                                     DevConsoleCommandOptions.CanRead | 
                                     DevConsoleCommandOptions.CanWrite)]
        public bool ForwardAllLogsToDevConsole
        {
            get { return _forwardAllLogsToDevConsole; }
            set { _forwardAllLogsToDevConsole = value; }
        }

        #endregion


        #region Events

        /// <summary>
        /// Adding a handler goes through Get(); removal checks Exist() first so that unsubscribing
        /// during shutdown does not touch a destroyed instance.
        /// </summary>
        public static event Action<bool> DebugModeChanged
        {
            add { Get()._debugModeChangedInternal += value; }
            remove
            {
                if (Exist())
                {
                    Get()._debugModeChangedInternal -= value;
                }
            }
        }

        public static event Action<bool> DevConsoleDisplayed
        {
            // Forwards straight to the console's event, so _devConsole must be assigned before
            // anyone subscribes.
            add { Get()._devConsole.Displayed += value; }
            remove
            {
                if (Exist())
                {
                    Get()._devConsole.Displayed -= value;
                }
            }
        }

        /// <summary>
        /// Unlike the static version, removal here has no Exist() guard and no null check on the
        /// console.
        /// </summary>
        public event Action<bool> ConsoleDisplayed
        {
            add { _devConsole.Displayed += value; }
            remove { _devConsole.Displayed -= value; }
        }
        

        public static event Action<bool> InputsEnabledChanged
        {
            add { Get()._inputsEnabledChangedInternal += value; }
            remove
            {
                if (Exist())
                {
                    Get()._inputsEnabledChangedInternal -= value;
                }
            }
        }
        private event Action<bool>  _inputsEnabledChangedInternal;

        public static event Action InputsExecuting
        {
            add { Get()._inputsExecutingInternal += value; }
            remove
            {
                if (Exist())
                {
                    Get()._inputsExecutingInternal -= value;
                }
            }
        }
        private event Action        _inputsExecutingInternal;

        /// <summary>
        /// Plain static event, so its subscribers outlive the instance and must unsubscribe
        /// themselves.
        /// </summary>
        public static event Action<bool>    FpsEnabledChanged;

        #endregion


        #region Inspector

        [Header("Dev Console")]
        [SerializeField]
        private DevConsole  _devConsole;
        [SerializeField, Tooltip("If false, only the error logs will (automatically) be forwarded to the DevConsole")]
        protected bool      _forwardAllLogsToDevConsole = false;

        #endregion


        #region Fields

#pragma warning disable 0414
        [Space(10f)]
        public DebugManagerDebug    DbgDataDebugManager = null;
#pragma warning restore 0414

        private bool                _debugMode      = false;
        private bool                _inputsEnabled  = false;
        private bool                _fpsEnabled     = false;

        #endregion

        protected UnityEngine.Coroutine    _validateDebugPasswordCoroutine = null;

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();
            // Unsubscribed in OnDestroy so the static forwarding delegate does not keep a
            // destroyed manager alive.
            TPDebug.LogForwarding += ForwardLogsToDevConsole;
        }

        protected void Start()
        {
            Init();
        }

        protected void Update()
        {
            if (!DebugMode)
            {
                // Any key press starts a single password attempt; while one is running, further
                // presses are handled inside it rather than starting another.
                if (Input.anyKeyDown && _validateDebugPasswordCoroutine == null)
                    _validateDebugPasswordCoroutine = StartCoroutine(ValidateDebugModePassword(_DebugModePassword.ToCharArray(), _DebugModePasswordTimer));

                return;
            }

            // When the disable key is pressed, the console toggle and inputs for that frame are
            // skipped.
            if (Input.GetKeyDown(_disableDebugModeKey))
            {
                DebugMode = false;
                return;
            }

            // Toggle Dev console
            if (Input.GetKeyUp(_ConsoleKey))
                ToggleConsole();

            // Inputs execution
            if (InputsEnabled)
                OnInputsExecuting();
        }

        protected void OnDestroy()
        {
            TPDebug.LogForwarding -= ForwardLogsToDevConsole;
        }

        #endregion


        #region Functions

        public void Init()
        {
            // Each setter raises its change event, so subscribers get the startup values.
#if UNITY_EDITOR
            DebugMode       = _debugModeOnStart;
#else
            // Debug mode is always off on startup in builds.
            DebugMode       = false;
#endif
            InputsEnabled   = _inputsOnStart;
            FpsEnabled      = _fpsOnStart;

            InitDevConsole();
        }

        public void RegisterAssemblyCommands()
        {
            // GetCallingAssembly registers the commands of whichever assembly calls this, not the
            // one holding DebugManager.
            _devConsole.RegisterAssemblyCommands(Assembly.GetCallingAssembly());
        }

        #endregion


        #region Debug Mode

        [Header("Init")]
        [SerializeField, Tooltip("Debug Mode enabled on startup?\n/!\\ Always false in builds")] 
        protected bool      _debugModeOnStart   = true;
        [SerializeField, Tooltip("Inputs enabled on startup?")]                                 
        protected bool      _inputsOnStart      = true;
        [SerializeField, Tooltip("FPS enabled on startup?")]
        protected bool      _fpsOnStart      = true;

        [Header("Debug Mode")]
        [SerializeField, Tooltip("Password needed to enable the debug mode")]
        protected string    _debugModePassword          = "debug";
        [SerializeField, Tooltip("Max delay (in s) after the first keystroke to finish typing the password")]
        protected int       _debugModePasswordTimer     = 5;
        [SerializeField]
        protected KeyCode   _disableDebugModeKey        = KeyCode.End;

        /// <summary>
        /// Every assignment raises DebugModeChanged, even when the value does not change.
        /// </summary>
        public static bool DebugMode
        {
            get { return Get()._debugMode; }
            set {
                Get()._debugMode = value;
                Get().OnDebugModeChanged(value);
            }
        }

        private event Action<bool> _debugModeChangedInternal;
        protected void OnDebugModeChanged(bool param)
        {
            _debugModeChangedInternal?.Invoke(param);
        }

        public string _DebugModePassword
        {
            get { return _debugModePassword; }
        }

        public int _DebugModePasswordTimer
        {
            get { return _debugModePasswordTimer; }
        }

        /// <summary>
        /// Each key press must match the next password character, or the attempt ends immediately.
        /// Example: with "debug" and 5 s, all five letters must be typed in order within 5 s of the
        /// first key, counted in frames via deltaTime. The first key starts the attempt and is also
        /// compared on that same frame.
        /// </summary>
        private IEnumerator ValidateDebugModePassword(char[] keyword, float timer)
        {
            if (keyword != null && keyword.Length > 0)
            {
                float remTimer = timer;
                int index = 0;
                while (remTimer > 0.0f)
                {
                    if (Input.anyKeyDown)
                    {
                        // GetKeyDown(string) expects Unity key names, so only characters whose
                        // names match a key can be typed.
                        if (!Input.GetKeyDown(keyword[index].ToString()))
                            break;

                        if (++index == keyword.Length)
                        {
                            DebugMode = true;
                            break;
                        }
                    }

                    remTimer -= Time.deltaTime;
                    yield return null;
                }
            }

            // Cleared on every exit path so that the next key press can start a new attempt; one
            // frame later, since an attempt ended by its first key runs wholly inside StartCoroutine
            // and Update would then store the finished coroutine over the cleared field.
            yield return null;
            _validateDebugPasswordCoroutine = null;
        }

        #endregion


        #region DevConsole

        [SerializeField]
        [Tooltip("Hotkey to toggle the console.\nNB: 'BackQuote' is the equivalent of ² key from AZERTY on QWERTY keyboards")]
        protected KeyCode _consoleKey = KeyCode.BackQuote;
        [SerializeField]
        [Tooltip("Hotkey to toggle the console.\nNB: 'Quote' is actually the ² key! (on AZERTY keyboards)")]
        protected KeyCode _frenchConsoleKey = KeyCode.Quote;

        public KeyCode _ConsoleKey { get; protected set; }

        /// <summary>
        /// Null-safe, unlike ConsoleVisible, which throws when no console is assigned.
        /// </summary>
        public bool _ConsoleEnabled => _devConsole != null && _devConsole.Visible;
        public bool ConsoleVisible
        {
            get { return _devConsole.Visible; }
            set { _devConsole.Visible = value; }
        }

        private void InitDevConsole()
        {
            // Based on the language, choose the corresponding console key
            if (Application.systemLanguage == SystemLanguage.French)
                _ConsoleKey = _frenchConsoleKey;
            else
                _ConsoleKey = _consoleKey;
             
            if(_devConsole != null)
                _devConsole.CloseKey = _ConsoleKey;
        }

        private void ForwardLogsToDevConsole(LogType logType, object message)
        {
            // Errors are always forwarded, and so are unlisted types such as Exception and Assert;
            // warnings and plain logs are forwarded only when _forwardAllLogsToDevConsole is set.
            switch (logType)
            {
                case LogType.Error:
                    LogDevConsoleError(message);
                    break;

                case LogType.Warning:
                    if (_forwardAllLogsToDevConsole)
                        LogDevConsoleWarning(message);
                    break;
                
                case LogType.Log:
                    if (_forwardAllLogsToDevConsole)
                        LogDevConsole(message);
                    break;

                default:
                    LogDevConsole(message);
                    break;
            }
        }

        public void ToggleConsole()
        {
            if (_devConsole != null)
                ConsoleVisible = !ConsoleVisible;
        }

        public void LogDevConsole(object message)
        {
            // A null message throws on ToString.
            if (_devConsole != null)
                _devConsole.Log(message.ToString());
        }

        public void LogDevConsoleWarning(object message)
        {
            if (_devConsole != null)
                _devConsole.LogWarning(message.ToString());
        }

        public void LogDevConsoleError(object message)
        {
            if (_devConsole != null)
                _devConsole.LogError(message.ToString());
        }

        public void AppendTextDevConsole(string text)
        {
            if (_devConsole != null)
                _devConsole.AppendText(text);
        }

        #endregion


        #region Inputs

        public static bool InputsEnabled
        {
            get { return Get()._inputsEnabled; }
            set
            {
                Get()._inputsEnabled = value;
                Get().OnInputsEnabledChanged(value);
            }
        }

        protected void OnInputsEnabledChanged(bool param)
        {
            _inputsEnabledChangedInternal?.Invoke(param);
        }

        protected void OnInputsExecuting()
        {
            _inputsExecutingInternal?.Invoke();
        }

        #endregion


        #region Fps

        public static bool FpsEnabled
        {
            get { return Get()._fpsEnabled; }
            set
            {
                Get()._fpsEnabled = value;
                Get().OnFpsEnabledChanged(value);
            }
        }

        protected void OnFpsEnabledChanged(bool param)
        {
            FpsEnabledChanged?.Invoke(param);
        }

        #endregion


        #region Enums & Structs

        [Serializable]
        public class DebugManagerDebug { }

        #endregion
    }
}
