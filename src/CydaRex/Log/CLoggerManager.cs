/*
 * Formats log entries and writes them to disk. EnrichedLog snapshots a message with time, source,
 * level and a filtered stack trace, and CLoggerManager owns one StreamWriter per level plus a
 * combined file. Start rotates old files, opens the writers and hooks Unity's threaded log
 * callback, so it must run before Unity messages are written. Level files cascade: an entry goes
 * to its own level's file and to every lower level's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace CydaRex.Log
{
    public struct EnrichedLog
    {
        public object Log;

        public DateTime Timestamp;
        public string StackTrace;

        public LogType LogType;

        public string SourceLogger;

        public CLogLevel LogLevel;

        /// <summary>
        /// Skips frames whose method is declared in this namespace, hiding the logger's own calls,
        /// and indents each kept frame two spaces more than the one before.
        /// </summary>
        public EnrichedLog(object log, DateTime timestamp, StackTrace st, LogType logType, string sourceLogger, CLogLevel logLevel)
        {
            Log = log;
            LogLevel = logLevel;
            LogType = logType;
            SourceLogger = sourceLogger;

            string tabs = string.Empty;

            StackTrace = $"\n=== STACK TRACE ===\n";
            for (int index = 0; index < st.FrameCount; ++index)
            {
                var sf = st.GetFrame(index);
                var namespaceOfFrame = sf.GetMethod().DeclaringType.Namespace;
                if (namespaceOfFrame == typeof(CLoggerManager).Namespace) continue;

                StackTrace += string.Format("{0}{1} (at {2}:{3})\n", tabs,
                    sf.GetMethod(),
                    sf.GetFileName(),
                    sf.GetFileLineNumber());

                tabs += "  ";
            }

            Timestamp = timestamp;
        }
    }

    public static class CLoggerManager
    {
        private static string logFileName = "game_log";
        private static string logFileSuffix = "log";

        /// <summary>
        /// Keyed by every CLogLevel value including NB_OF_LOGLEVELS, whose writer is the combined
        /// file fed from Unity's callback.
        /// </summary>
        private static Dictionary<CLogLevel, StreamWriter> logWriters = new Dictionary<CLogLevel, StreamWriter>();

        public static float LogBatchingFrequency { get; private set; } = 0f;

        /// <summary>
        /// Read at index (int)CLogLevel everywhere, so each container must sit at its level's enum
        /// value.
        /// </summary>
        public static CLogsContainer[] LogsContainers = new CLogsContainer[]
        {
            new CLogsContainer(CLogLevel.DETAILED),
            new CLogsContainer(CLogLevel.NORMAL),
            new CLogsContainer(CLogLevel.MAJOR)
        };

        public static int LogsToKeepInMemory = 20;

        /// <summary>
        /// Rotate runs before the writers open because FileMode.Create truncates the current files;
        /// a logsToKeep of 0 makes Rotate throw before any file is opened.
        /// </summary>
        public static void Start(string gameName, float logBatchingFrequency = 0f, byte logsToKeep = 10)
        {
            logFileName = gameName;

            LogBatchingFrequency = logBatchingFrequency;

            Rotate(logsToKeep);

            DirectoryInfo dl = Directory.CreateDirectory(Path.Combine($"{Path.GetDirectoryName(Application.consoleLogPath)}/Logs"));
            foreach (CLogLevel logLevel in (CLogLevel[])Enum.GetValues(typeof(CLogLevel)))
            {
                logWriters[logLevel] = new StreamWriter(new FileStream(Path.Combine(dl.FullName, GetLogFileName(0, logLevel)), FileMode.Create), Encoding.UTF8);
            }

            // The callback can arrive from any thread, which is why each writer below is used
            // under a lock.
            Application.logMessageReceivedThreaded += Write;
        }

        public static void Log(object message,
            LogType unityLogType = LogType.Log,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            string sourceLogger = "StaticLog",
            bool printStackTrace = false)
        {
            EnrichedLog enrichedLog = EnrichLog(unityLogType, message, sourceLogger, logLevel);
            LogsContainers[(int)logLevel].Log(enrichedLog, forcePrintInUnity, printStackTrace);

        }

        public static void Log(object message,
            UnityEngine.Object context,
            LogType unityLogType = LogType.Log,
            CLogLevel logLevel = CLogLevel.NORMAL,
            bool forcePrintInUnity = true,
            string sourceLogger = "StaticLog",
            bool printStackTrace = false)
        {
            EnrichedLog enrichedLog = EnrichLog(unityLogType, message, sourceLogger, logLevel);
            LogsContainers[(int)logLevel].LogContext(enrichedLog, context, forcePrintInUnity, printStackTrace);

        }

        /// <summary>
        /// Unity messages not shaped like this logger's styled output (source tag, bold timestamp,
        /// level name) are copied into every level file as MAJOR entries from UnityDebugLogs; every
        /// message, matched or not, then goes to the combined file. Throws KeyNotFoundException if
        /// Start has not created the combined writer.
        /// </summary>
        public static void Write(string condition, string stackTrace, LogType type)
        {
            string pattern = @"^#\S+#\s+\[<b>\d{2}\/\d{2}\/\d{4} \d{2}:\d{2}:\d{2}\.\d{3}<\/b>\]\s+(?:DETAILED|NORMAL|MAJOR)\s*.*";

            if (!Regex.IsMatch(condition, pattern))
            {
                Write(GetFormattedLog(EnrichLog(type, condition + "\n" + stackTrace, "UnityDebugLogs", CLogLevel.MAJOR), CLogLevel.MAJOR), CLogLevel.MAJOR);
            }

            lock (logWriters[CLogLevel.NB_OF_LOGLEVELS])
            {
                logWriters[CLogLevel.NB_OF_LOGLEVELS].WriteLine(type.ToString() + ": " + condition + "\n" + stackTrace);
                logWriters[CLogLevel.NB_OF_LOGLEVELS].Flush();
            }
        }

        /// <summary>
        /// A NORMAL entry is written to the DETAILED and NORMAL files, a MAJOR one to all three;
        /// levels without a writer are skipped, so calls before Start write nothing.
        /// </summary>
        public static void Write(string log, CLogLevel logLevel)
        {
            for (CLogLevel ll = CLogLevel.DETAILED; ll <= logLevel; ll++)
            {
                if (logWriters.ContainsKey(ll))
                {
                    lock (logWriters[ll])
                    {
                        logWriters[ll].WriteLine(log + "\n");
                        logWriters[ll].Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Drains each container's batched text into the files up to its level and clears it; an
        /// empty builder still writes a blank line.
        /// </summary>
        public static void WriteBatches()
        {
            for (CLogLevel ll = CLogLevel.DETAILED; ll < CLogLevel.NB_OF_LOGLEVELS; ll++)
            {
                Write(LogsContainers[(int)ll].LogsBuilder.ToString(), LogsContainers[(int)ll].LogLevel);
                LogsContainers[(int)ll].LogsBuilder.Clear();
            }
        }

        /// <summary>
        /// Produces "#Source#  [timestamp]  LEVEL  message" plus either the stored stack trace or
        /// one newline; the level shown is the logLevel argument, not the entry's. With applyStyle
        /// the timestamp gets the bold tags Write's pattern expects.
        /// </summary>
        public static string GetFormattedLog(EnrichedLog enrichedLog,
            CLogLevel logLevel = CLogLevel.DETAILED,
            bool applyStyle = false,
            bool printStackTrace = false)
        {
            string ts = applyStyle ?
                $"<b>{enrichedLog.Timestamp.ToString("dd/MM/yyyy HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture)}</b>"
                : enrichedLog.Timestamp.ToString("dd/MM/yyyy HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
            object log = applyStyle ?
                ApplyStyle(enrichedLog) :
                enrichedLog.Log;

            string st = printStackTrace ? enrichedLog.StackTrace : "\n";

            return $"#{enrichedLog.SourceLogger}#  [{ts}]  {logLevel}  {log}{st}";
        }

        /// <summary>
        /// Works on a copy because EnrichedLog is a struct, so the caller's entry keeps its raw
        /// message; only errors and warnings get colour and size tags.
        /// </summary>
        public static object ApplyStyle(EnrichedLog enrichedLog)
        {
            switch (enrichedLog.LogType)
            {
                case LogType.Error:
                    enrichedLog.Log = $"<b><size={14}><color=red>{enrichedLog.LogType}</color> {enrichedLog.Log}</size></b>";
                    break;
                case LogType.Warning:
                    enrichedLog.Log = $"<size={13}><color=yellow>{enrichedLog.LogType}</color> {enrichedLog.Log}</size>";
                    break;
            }

            return enrichedLog.Log;
        }

        public static EnrichedLog EnrichLog(LogType logType, object log, string sourceLogger, CLogLevel logLevel)
        {
            return new EnrichedLog(
                    log,
                    DateTime.Now,
                    new StackTrace(true),
                    logType,
                    sourceLogger,
                    logLevel
                    );
        }

        /// <summary>
        /// With game name "Demo": NB_OF_LOGLEVELS gives "Demo.log", NORMAL at index 0
        /// "Demo_NORMAL.log", NORMAL at index 2 "Demo_NORMAL.2.log".
        /// </summary>
        private static string GetLogFileName(byte rotationIndex, CLogLevel logLevel)
        {
            if (logLevel == CLogLevel.NB_OF_LOGLEVELS)
            {
                return $"{logFileName}.{logFileSuffix}";
            }

            if (rotationIndex == 0)
            {
                return $"{logFileName}_{logLevel.ToString()}.{logFileSuffix}";
            }
            else
            {
                return $"{logFileName}_{logLevel.ToString()}.{rotationIndex}.{logFileSuffix}";
            }
        }

        /// <summary>
        /// For each level except the combined file, deletes the copy at index logsToKeep and shifts
        /// the rest up one, moving the current file into Old as index 1. With 3: .3 is deleted, .2
        /// becomes .3, .1 becomes .2, current becomes .1. Going from high to low frees each target
        /// before it is reused.
        /// </summary>
        private static void Rotate(byte logsToKeep = 10)
        {
            if (logsToKeep <= 0)
            {
                throw new Exception($"Invalid number of logs to keep ({logsToKeep} ??) given to the disk logger");
            }

            DirectoryInfo dl = Directory.CreateDirectory(Path.Combine($"{Path.GetDirectoryName(Application.consoleLogPath)}/Logs"));
            DirectoryInfo old = Directory.CreateDirectory(Path.Combine($"{dl.FullName}/Old"));

            foreach (CLogLevel logLevel in (CLogLevel[])Enum.GetValues(typeof(CLogLevel)))
            {
                if (logLevel == CLogLevel.NB_OF_LOGLEVELS)
                    continue;

                string oldest_log = Path.Combine(old.FullName, GetLogFileName(logsToKeep, logLevel));

                if (File.Exists(oldest_log))
                {
                    File.Delete(oldest_log);
                }

                for (int i = logsToKeep - 1; i >= 0; i--)
                {
                    string source_rotation = Path.Combine((i == 0) ? dl.FullName : old.FullName, GetLogFileName((byte)(i), logLevel));
                    if (File.Exists(source_rotation))
                    {
                        File.Move(source_rotation, Path.Combine(old.FullName, GetLogFileName((byte)(i + 1), logLevel)));
                    }
                }
            }
        }
    }
}
