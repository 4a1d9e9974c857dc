// Stand-in for NGUI's TweenVolume: fades an object's AudioSource volume over a duration.
using UnityEngine;

/// <summary>Fades the AudioSource on the same object from `from` to `to` over the duration.</summary>
public class TweenVolume : UITweener
{
	public float from;
	public float to = 1f;

	/// <summary>Fades go's AudioSource from its current volume to targetVolume over duration seconds.</summary>
	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume tween = Begin<TweenVolume>(go, duration);
		AudioSource source = go.GetComponent<AudioSource>();
		tween.from = (source != null) ? source.volume : 0f;
		tween.to = targetVolume;
		if (duration <= 0f)
		{
			if (source != null)
				source.volume = targetVolume;
			tween.enabled = false;
		}
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.volume = Mathf.Lerp(from, to, factor);
	}
}
