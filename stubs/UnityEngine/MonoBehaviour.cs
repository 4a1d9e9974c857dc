// Stand-in for Unity's MonoBehaviour (UnityEngine): a script with life-cycle messages, Invoke and coroutines.
using System.Collections;

namespace UnityEngine
{
	/// <summary>Base class of scripts. The engine calls Awake, OnEnable, Start, Update, LateUpdate,
	/// OnGUI, OnDisable and OnDestroy by name (see Engine).</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake;         // Awake has run
		internal bool m_awake_queued;  // waiting for the end of a scene build
		internal bool m_enabled_state; // OnEnable has run (and OnDisable not since)
		internal bool m_started;       // Start has run

		/// <summary>Calls the named method after time seconds (scaled time).</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		/// <summary>Runs the routine up to its first yield now, then on from frame to frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}
}
