// Stand-in for LeanTween's LTDescr: one running tween, configured by chained set* calls.
using System;
using UnityEngine;

/// <summary>
/// One tween of a game object's position, rotation or scale. The set* calls return the tween so they
/// chain. It starts after its delay (taking the current value as its start), runs for its time, and
/// may repeat (each pass from the start again) or ping-pong (each pass reverses).
/// </summary>
public class LTDescr
{
	/// <summary>What the tween changes.</summary>
	internal enum Kind
	{
		Move,
		MoveY,
		MoveLocal,
		MoveLocalY,
		RotateLocal,
		Scale,
	}

	internal readonly GameObject gameObject;
	internal readonly int createdFrame;
	internal bool done;

	readonly Kind m_kind;
	readonly Vector3 m_to;
	readonly float m_time;
	Vector3 m_from;
	bool m_started;
	float m_elapsed;
	float m_delay;
	int m_passes_left = 1; // -1: forever
	bool m_ping_pong;
	bool m_backwards;
	LeanTweenType m_ease = LeanTweenType.linear;
	Action m_on_complete;

	/// <summary>Whether the tween runs on real time (unscaled) rather than game time.</summary>
	internal bool useEstimatedTime { get; private set; }

	internal LTDescr(GameObject go, Kind kind, Vector3 to, float time, int frame)
	{
		gameObject = go;
		m_kind = kind;
		m_to = to;
		m_time = time;
		createdFrame = frame;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		m_ease = easeType;
		return this;
	}

	/// <summary>Waits this many seconds before starting.</summary>
	public LTDescr setDelay(float delay)
	{
		m_delay = delay;
		return this;
	}

	/// <summary>Runs the tween this many times in all (-1: forever).</summary>
	public LTDescr setRepeat(int repeat)
	{
		m_passes_left = repeat;
		return this;
	}

	/// <summary>Goes back and forth: each pass reverses the last; forever unless setRepeat set a count.</summary>
	public LTDescr setLoopPingPong()
	{
		m_ping_pong = true;
		if (m_passes_left == 1)
			m_passes_left = -1;
		return this;
	}

	/// <summary>True: runs on real time, so it keeps going while Time.timeScale is 0.</summary>
	public LTDescr setUseEstimatedTime(bool useEstimatedTime)
	{
		this.useEstimatedTime = useEstimatedTime;
		return this;
	}

	/// <summary>Called once when the tween ends (not when it is cancelled).</summary>
	public LTDescr setOnComplete(Action onComplete)
	{
		m_on_complete = onComplete;
		return this;
	}

	/// <summary>Stops the tween where it is.</summary>
	public void cancel()
	{
		done = true;
	}

	/// <summary>Advances the tween by dt seconds; returns true when it has just ended.</summary>
	internal bool Step(float dt)
	{
		if (m_delay > 0f)
		{
			m_delay -= dt;
			if (m_delay > 0f)
				return false;
			dt = -m_delay;
			m_delay = 0f;
		}
		if (!m_started)
		{
			m_from = Read();
			m_started = true;
		}
		m_elapsed += dt;
		float t = (m_time > 0f) ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		float e = Ease(t);
		Write(m_backwards ? Vector3.Lerp(m_to, m_from, e) : Vector3.Lerp(m_from, m_to, e));
		if (t < 1f)
			return false;

		if (m_passes_left > 0)
			--m_passes_left;
		if (m_passes_left == 0)
			return true;
		m_elapsed = (m_time > 0f) ? m_elapsed - m_time : 0f;
		if (m_ping_pong)
			m_backwards = !m_backwards;
		return false;
	}

	/// <summary>Runs the completion callback.</summary>
	internal void Complete()
	{
		if (m_on_complete != null)
			m_on_complete();
	}

	float Ease(float t)
	{
		if (m_ease == LeanTweenType.easeShake)
			return (t < 0.5f) ? 2f * t : 2f - 2f * t;
		return t;
	}

	Vector3 Read()
	{
		Transform t = gameObject.transform;
		switch (m_kind)
		{
		case Kind.Move:
		case Kind.MoveY:
			return t.position;
		case Kind.MoveLocal:
		case Kind.MoveLocalY:
			return t.localPosition;
		case Kind.RotateLocal:
			return t.localEulerAngles;
		default:
			return t.localScale;
		}
	}

	void Write(Vector3 v)
	{
		Transform t = gameObject.transform;
		switch (m_kind)
		{
		case Kind.Move:
			t.position = v;
			break;
		case Kind.MoveY:
			t.position = new Vector3(t.position.x, v.y, t.position.z);
			break;
		case Kind.MoveLocal:
			t.localPosition = v;
			break;
		case Kind.MoveLocalY:
			t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z);
			break;
		case Kind.RotateLocal:
			t.localRotation = Quaternion.Euler(v);
			break;
		default:
			t.localScale = v;
			break;
		}
	}
}
