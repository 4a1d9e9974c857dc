// Stand-in for NGUI's UITweener: the base of the tweens that change a value over a duration.
using UnityEngine;

/// <summary>
/// Runs a tween over `duration` seconds of real time (so it runs during a pause), in a straight line,
/// and switches itself off at the end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>Length of the tween in seconds.</summary>
	public float duration = 1f;

	[SerializeField] float m_elapsed;

	/// <summary>How far along the tween is, 0 to 1.</summary>
	float tweenFactor { get { return duration > 0f ? Mathf.Clamp01(m_elapsed / duration) : 1f; } }

	/// <summary>Gets or adds the tween of type T on go and starts it from its beginning.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.m_elapsed = 0f;
		tween.enabled = true;
		return tween;
	}

	/// <summary>Sets the tweened value for a factor from 0 (start) to 1 (end).</summary>
	protected abstract void OnUpdate(float factor);

	protected void Update()
	{
		m_elapsed += Time.unscaledDeltaTime;
		float f = tweenFactor;
		OnUpdate(f);
		if (f >= 1f)
			enabled = false;
	}
}
