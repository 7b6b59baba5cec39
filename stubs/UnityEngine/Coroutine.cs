// Stand-ins for Unity's coroutine handle and yield instructions. EngineLoop runs them: a coroutine runs to its
// first yield at once, then resumes after the next frame's Update (null), once its scaled wait has passed
// (WaitForSeconds), at the end of the frame (WaitForEndOfFrame), or when a nested one or a scene load
// (AsyncOperation) has finished.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
