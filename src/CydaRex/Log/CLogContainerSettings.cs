/*
 * Serializable pair holding a log level and whether logs should also print in Unity.
 */
using System;


namespace CydaRex.Log
{
	[Serializable]
	public struct CLogContainerSettings
	{
		public CLogContainerSettings(CLogLevel logLevel, bool toPrintInUnity)
		{
			LogLevel = logLevel;
			ToPrintInUnity = toPrintInUnity;
		}

		public CLogLevel LogLevel;

		public bool ToPrintInUnity;
	}
}
