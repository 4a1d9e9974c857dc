// Stand-in for NGUI's TweenPosition: moves an object's local position over a duration.
using UnityEngine;

/// <summary>Moves localPosition from `from` to `to` over the duration.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>Tweens go from where it is now to pos (local) over duration seconds.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		if (duration <= 0f)
		{
			go.transform.localPosition = pos;
			tween.enabled = false;
		}
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
