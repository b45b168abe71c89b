/*
 * Generic singleton base for per-system loggers. Each call wraps the message through
 * CLoggerManager.EnrichLog, keeps it in a bounded in-memory queue and hands it to the manager's
 * shared container for its level. The console flag passed on is the level's ToPrintInUnity setting
 * OR the caller's forcePrintInUnity. Plain logs default to not forcing it, while warnings, errors
 * and exceptions force it, and errors and exceptions also ask for a stack trace by default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Sirenix.OdinInspector;
using CydaRex;
using UnityEngine;
using UnityEngine.Diagnostics;

namespace CydaRex.Log
{
    public abstract class CLogger<T> : TPSingleton<T> where T : SerializedMonoBehaviour
    {
        /// <summary>
        /// Source name written into every entry: the simple type name of T, without namespace.
        /// </summary>
        public static string LoggerId => typeof(T).Name;
        /// <summary>
        /// Non-generic queue of EnrichedLog values, oldest first; Register trims it so that after
        /// each call it holds no more than logsToKeepInMemory entries.
        /// </summary>
        private Queue lastLogs = new Queue();

        /// <summary>
        /// Taken from CLoggerManager.LogsToKeepInMemory at construction and again in Awake unless
        /// overrideLogsToKeepInMemory is set, so an inspector value only survives with that flag
        /// on.
        /// </summary>
        [SerializeField]
        private int logsToKeepInMemory = CLoggerManager.LogsToKeepInMemory;
        [SerializeField]
        private bool overrideLogsToKeepInMemory = false;

        /// <summary>
        /// One settings entry per level, read at index (int)logLevel by every logging method, so an
        /// entry's position must equal its level's enum value; OnValidate keeps the size and labels
        /// in line.
        /// </summary>
        public CLogContainerSettings[] CLogContainersSettings = new CLogContainerSettings[]
        {
            new CLogContainerSettings(CLogLevel.DETAILED, false),
            new CLogContainerSettings(CLogLevel.NORMAL, false),
            new CLogContainerSettings(CLogLevel.MAJOR, true)
        };

        /// <summary>
        /// The manager's static value is read once here, so assigning
        /// CLoggerManager.LogsToKeepInMemory after this logger wakes does not change its buffer
        /// size.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (!overrideLogsToKeepInMemory)
                logsToKeepInMemory = CLoggerManager.LogsToKeepInMemory;
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Keeps the settings array exactly NB_OF_LOGLEVELS long and relabels each entry with the
        /// level of its index, so every entry's LogLevel matches the index it is read from.
        /// </summary>
        private void OnValidate()
        {
            if (CLogContainersSettings.Length != (int)CLogLevel.NB_OF_LOGLEVELS)
            {
                Array.Resize(ref CLogContainersSettings, (int)CLogLevel.NB_OF_LOGLEVELS);
            }

            for (CLogLevel ll = CLogLevel.DETAILED; ll < CLogLevel.NB_OF_LOGLEVELS; ll++)
            {
                CLogContainersSettings[(int)ll].LogLevel = ll;
            }
        }

        /// <summary>
        /// Enqueues, then drops at most one oldest entry: with a limit of 20 the 21st log evicts
        /// the first. A limit of zero or less leaves the queue empty after each call.
        /// </summary>
        private void Register(EnrichedLog log)
        {
            lastLogs.Enqueue(log);
            if (lastLogs.Count > logsToKeepInMemory)
            {
                lastLogs.Dequeue();
            }
        }

        /// <summary>
        /// Replays the buffered entries oldest first to the Unity console with styling, each
        /// labelled with its own level, choosing the Debug call by LogType; entries of any other
        /// LogType are skipped.
        /// </summary>
        [ContextMenu("Print Last Logs")]
        public void PrintLastLogs()
        {
            foreach (EnrichedLog log in lastLogs)
            {
                switch (log.LogType)
                {
                    case LogType.Log:
                        UnityEngine.Debug.Log(CLoggerManager.GetFormattedLog(log, log.LogLevel, true));
                        break;
                    case LogType.Warning:
                        UnityEngine.Debug.LogWarning(CLoggerManager.GetFormattedLog(log, log.LogLevel, true));
                        break;
                    case LogType.Error:
                        UnityEngine.Debug.LogError(CLoggerManager.GetFormattedLog(log, log.LogLevel, true));
                        break;
                    case LogType.Exception:
                        // Only LogException creates Exception entries, and it stores the Exception
                        // itself as Log, so the cast holds for entries made by this class.
                        UnityEngine.Debug.LogException((Exception)log.Log);
                        break;
                }
            }
        }

        /// <summary>
        /// Every overload takes the same three steps: enrich with this logger's id, buffer through
        /// Register, then pass to the container at index (int)logLevel; a level outside the arrays'
        /// range throws IndexOutOfRangeException.
        /// </summary>
        public void Log(object message,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = false,
            bool printStackTrace = false)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Log, message, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].Log(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        /// <summary>
        /// Same as the plain Log, but calls the container's LogContext with the given Unity object.
        /// </summary>
        public void Log(object message,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = false,
            bool printStackTrace = false)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Log, message, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContext(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        /// <summary>
        /// The format string itself is enriched and buffered; args reach only the container, so
        /// PrintLastLogs replays the unformatted template.
        /// </summary>
        public void LogFormat(object format,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = false,
            bool printStackTrace = false,
            params object[] args)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Log, format, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogFormat(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace,
                args);
        }

        public void LogFormat(object format,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = false,
            bool printStackTrace = false,
            params object[] args)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Log, format, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContextFormat(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace,
                args);
        }

        /// <summary>
        /// Warnings force console output by default, so passing false only silences them when the
        /// level's own ToPrintInUnity is also off.
        /// </summary>
        public void LogWarning(object message,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = false)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Warning, message, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].Log(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        public void LogWarning(object message,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = false)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Warning, message, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContext(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        public void LogWarningFormat(string format,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = false,
            params object[] args)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Warning, format, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogFormat(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace,
                args);
        }

        public void LogWarningFormat(string format,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = false,
            params object[] args)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Warning, format, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContextFormat(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace, args);
        }

        /// <summary>
        /// The stack trace is captured in EnrichLog on every call; printStackTrace only decides
        /// whether the container is asked to use it.
        /// </summary>
        public void LogError(object message,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = true)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Error, message, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].Log(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        public void LogError(object message,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = true)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Error, message, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContext(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        public void LogErrorFormat(string format,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = true,
            params object[] args)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Error, format, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogFormat(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace,
                args);
        }

        public void LogErrorFormat(string format,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = true,
            params object[] args)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Error, format, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContextFormat(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace, args);
        }

        /// <summary>
        /// The Exception object is stored as the entry's Log, which PrintLastLogs relies on to
        /// re-log it with Debug.LogException.
        /// </summary>
        public void LogException(Exception exception,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = true)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Exception, exception, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].Log(enrichedLog,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }

        public void LogException(Exception exception,
            UnityEngine.Object context,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            bool printStackTrace = true)
        {
            EnrichedLog enrichedLog = CLoggerManager.EnrichLog(LogType.Exception, exception, LoggerId, logLevel);
            Register(enrichedLog);
            CLoggerManager.LogsContainers[(int)logLevel].LogContext(enrichedLog, context,
                CLogContainersSettings[(int)logLevel].ToPrintInUnity || forcePrintInUnity,
                printStackTrace);
        }
    }
}
