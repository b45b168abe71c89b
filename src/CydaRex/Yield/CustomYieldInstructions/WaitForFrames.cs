/*
 * Coroutine yield that waits a set number of frames by counting down each time Unity polls
 * keepWaiting.
 */
using UnityEngine;

namespace CydaRex.Yield.CustomYieldInstructions
{
	public class WaitForFrames : CustomYieldInstruction
	{
		private	int _nbFrames;

		public WaitForFrames(int nbFrames = 1)
		{
			_nbFrames				= nbFrames;
		}

		public override bool keepWaiting
		{
			get
			{
				return _nbFrames-- > 0;
			}
		}
	}
}
