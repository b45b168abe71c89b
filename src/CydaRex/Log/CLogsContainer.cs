/*
 * Routes enriched log entries to the Unity console and to CLoggerManager's writer at this
 * container's LogLevel. Each of the four Log methods can print to Unity, picking Debug.LogError,
 * LogWarning, Log or LogException by LogType; the context and args variants pass those only to the
 * Unity copy. Then, when CLoggerManager.LogBatchingFrequency is zero, the formatted entry is
 * written at once; otherwise it is appended to LogsBuilder. GetFormattedLog gets true for the
 * Unity copy and false for the written copy, so the two texts can differ.
 */
using System;
using System.Text;
using UnityEngine;

namespace CydaRex.Log
{
	public class CLogsContainer
	{
		/// <summary>
		/// Defaults to DETAILED; this level is passed to every formatting and write call.
		/// </summary>
		public CLogsContainer(CLogLevel logLevel = CLogLevel.DETAILED)
		{
			LogLevel = logLevel;
			LogsBuilder = new StringBuilder();
		}

		public StringBuilder LogsBuilder { get; private set; }

		/// <summary>
		/// Appends the object's string form and returns the builder's total length in characters.
		/// For example, registering "abc" and then "de" returns 3 and then 5. A null builder is
		/// recreated first.
		/// </summary>
		public int Register(object log)
		{
			if (LogsBuilder == null)
			{
				LogsBuilder = new StringBuilder();
			}
			LogsBuilder.Append(log);
			return LogsBuilder.Length;
		}

		public void Log(EnrichedLog enrichedLog, bool printInUnity = false, bool printStackTrace = false)
		{
			if (printInUnity)
			{
				switch (enrichedLog.LogType)
				{
					case LogType.Error:
						Debug.LogError(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace));
						break;
					case LogType.Warning:
						Debug.LogWarning(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace));
						break;
					case LogType.Log:
						Debug.Log(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace));
						break;
					// Exception entries print the exception object itself rather than formatted
					// text, so their Log must hold an Exception or the cast throws.
					case LogType.Exception:
						Debug.LogException((Exception)enrichedLog.Log);
						break;
				}
			}
			// An exact zero turns off buffering: the entry is written immediately and never added
			// to LogsBuilder.
			if (CLoggerManager.LogBatchingFrequency == 0f)
			{
				CLoggerManager.Write(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace), LogLevel);
				return;
			}
			Register(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace));
		}

		public void LogContext(EnrichedLog enrichedLog, UnityEngine.Object context, bool printInUnity = false, bool printStackTrace = false)
		{
			if (printInUnity)
			{
				switch (enrichedLog.LogType)
				{
					case LogType.Error:
						Debug.LogError(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), context);
						break;
					case LogType.Warning:
						Debug.LogWarning(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), context);
						break;
					case LogType.Log:
						Debug.Log(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), context);
						break;
					case LogType.Exception:
						Debug.LogException((Exception)enrichedLog.Log, context);
						break;
				}
			}
			if (CLoggerManager.LogBatchingFrequency == 0f)
			{
				CLoggerManager.Write(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace), LogLevel);
				return;
			}
			Register(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace));
		}

		/// <summary>
		/// The args fill in only the Unity copy; the written or buffered copy is the unfilled
		/// formatted template.
		/// </summary>
		public void LogFormat(EnrichedLog enrichedLog, bool printInUnity = false, bool printStackTrace = false, params object[] args)
		{
			if (printInUnity)
			{
				switch (enrichedLog.LogType)
				{
					case LogType.Error:
						Debug.LogErrorFormat(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), args);
						break;
					case LogType.Warning:
						Debug.LogWarningFormat(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), args);
						break;
					case LogType.Log:
						Debug.LogFormat(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), args);
						break;
					case LogType.Exception:
						Debug.LogException((Exception)enrichedLog.Log);
						break;
				}
			}
			if (CLoggerManager.LogBatchingFrequency == 0f)
			{
				CLoggerManager.Write(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace), LogLevel);
				return;
			}
			Register(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace));
		}

		/// <summary>
		/// Same as LogFormat, except the context is attached to the Unity message; Debug's Format
		/// overloads take the context as their first argument.
		/// </summary>
		public void LogContextFormat(EnrichedLog enrichedLog, UnityEngine.Object context, bool printInUnity = false, bool printStackTrace = false, params object[] args)
		{
			if (printInUnity)
			{
				switch (enrichedLog.LogType)
				{
					case LogType.Error:
						Debug.LogErrorFormat(context, CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), args);
						break;
					case LogType.Warning:
						Debug.LogWarningFormat(context, CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), args);
						break;
					case LogType.Log:
						Debug.LogFormat(context, CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, true, printStackTrace), args);
						break;
					case LogType.Exception:
						Debug.LogException((Exception)enrichedLog.Log);
						break;
				}
			}
			if (CLoggerManager.LogBatchingFrequency == 0f)
			{
				CLoggerManager.Write(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace), LogLevel);
				return;
			}
			Register(CLoggerManager.GetFormattedLog(enrichedLog, LogLevel, false, printStackTrace));
		}

		/// <summary>
		/// Public and mutable; a change applies to entries logged after it, while text already in
		/// LogsBuilder stays as it was formatted.
		/// </summary>
		public CLogLevel LogLevel;
	}
}
