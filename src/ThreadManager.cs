/*
 * Lets any thread queue a callback that runs on Unity's main thread from Update on a persistent
 * GameObject. Enqueue and dequeue share one lock. Update invokes each callback inside its own try,
 * so one that throws is logged and the rest still run. Also offers a one-shot timer that queues a
 * callback after a delay, and coroutines that yield each frame until a thread ends.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

public class ThreadManager : MonoBehaviour
{
	private static readonly GameObject m_go = new GameObject("ThreadManager");
	private static readonly ThreadManager m_instance = m_go.AddComponent<ThreadManager>();
	public static ThreadManager Instance { get { return m_instance; } }
	private ThreadManager() { }
	void Awake() { DontDestroyOnLoad( m_go ); }
	
	private static Queue<ThreadStart> c_callback_queue = new Queue<ThreadStart>();
	private static readonly object c_queue_lock = new object();
	
	public static void InvokeCallback( ThreadStart _callback )
	{
		lock( c_queue_lock )
			c_callback_queue.Enqueue( _callback );
	}
	
	/// <summary>
	/// _time is in milliseconds, and a period of -1 makes the timer fire once; KeepAlive keeps the
	/// timer referenced until it has fired.
	/// </summary>
	public static void DelayCallback( float _time, ThreadStart _callback )
	{
		Timer timer = null;
		timer = new Timer(
			(_p) => { GC.KeepAlive(timer); InvokeCallback(_callback); },
			null, TimeSpan.FromMilliseconds(_time), TimeSpan.FromMilliseconds(-1)
		);
	}
	
	public static Thread StartThread(ThreadStart _delegate)
	{
		Thread t = new Thread(_delegate);
		t.Start();
		return t;
	}
	
	public static IEnumerator WaitForThread(Thread _t)
	{
		while( _t.IsAlive ) yield return null;
	}
	public static IEnumerator StartAndWaitForThread(ThreadStart _delegate)
	{
		Thread t = StartThread(_delegate);
		while( t.IsAlive ) yield return null;
	}
	
	void Update()
	{
		// Callbacks queued while draining are run in the same frame.
		while( c_callback_queue.Count > 0 )
		{
			try
			{
				ThreadStart cb;
				lock( c_queue_lock )
					cb = c_callback_queue.Dequeue();
				// A null callback is logged and skipped rather than stopping the drain.
				if( cb == null )
				{
					DebugManager.Log("ThreadManager-CallbackNULL");
				}
				else
				{
					cb.Invoke();
				}
			}
			catch (Exception e)
			{
				DebugManager.Error("ThreadManager-Update", e);
			}
		}
	}
}
