// Stand-in for Unity's coroutine types (the engine is not here): what a coroutine may yield; the Engine's frame loop resumes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running routine: a stack of nested enumerators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal bool atEndOfFrame;      // waits for the end of frame endFrame
		internal int endFrame;
		internal int readyFrame;         // otherwise resumes after the Updates of a frame >= readyFrame
		internal double readyTime;       // ... whose time is >= readyTime
		internal Coroutine waitFor;      // ... once this one is done

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}
}
