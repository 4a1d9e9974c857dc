// Stand-in for Unity's YieldInstruction, Coroutine, WaitForSeconds and AsyncOperation (UnityEngine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the things a coroutine may yield.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine (a stack of routines: a yielded IEnumerator runs nested).</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;        // what the top routine yielded
		internal float m_wait_until;   // for WaitForSeconds (scaled time)
		internal int m_last_frame;     // the frame it last ran in
		internal bool m_done;

		internal Coroutine()
		{
		}
	}

	/// <summary>Suspends a coroutine for some seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	/// <summary>A scene load in progress (done at the start of the next frame).</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
