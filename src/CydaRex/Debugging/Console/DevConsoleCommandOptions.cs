/*
 * Flags for read access, write access, and calls without an instance.
 */
using System;

namespace CydaRex.Debugging.Console
{
	[Flags]
	public enum DevConsoleCommandOptions : int
	{
		None					= 0,
		CanRead					= 1 << 0,
		CanWrite				= 1 << 1,
		ForceStatic				= 1 << 2,
		CanReadWrite			= CanRead | CanWrite,
	}
}
