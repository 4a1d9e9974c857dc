// Stand-in for LeanTween: starts tweens of game objects and runs them every frame.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts tweens. They run on a hidden object ("~LeanTween", kept across scenes, made on first use)
/// whose Update advances each one by the frame's game time (or real time with setUseEstimatedTime).
/// A tween whose object is destroyed ends without its completion callback.
/// </summary>
public static class LeanTween
{
	static readonly List<LTDescr> s_tweens = new List<LTDescr>();
	static LeanTweenRunner s_runner;

	/// <summary>Moves go's world position to `to` over time seconds.</summary>
	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		return Add(go, LTDescr.Kind.Move, to, time);
	}

	/// <summary>Moves go's world y to `to` over time seconds.</summary>
	public static LTDescr moveY(GameObject go, float to, float time)
	{
		return Add(go, LTDescr.Kind.MoveY, new Vector3(0f, to, 0f), time);
	}

	/// <summary>Moves go's local position to `to` over time seconds.</summary>
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		return Add(go, LTDescr.Kind.MoveLocal, to, time);
	}

	/// <summary>Moves go's local y to `to` over time seconds.</summary>
	public static LTDescr moveLocalY(GameObject go, float to, float time)
	{
		return Add(go, LTDescr.Kind.MoveLocalY, new Vector3(0f, to, 0f), time);
	}

	/// <summary>Turns go's local Euler angles to `to` (degrees) over time seconds.</summary>
	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
	{
		return Add(go, LTDescr.Kind.RotateLocal, to, time);
	}

	/// <summary>Scales go's local scale to `to` over time seconds.</summary>
	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		return Add(go, LTDescr.Kind.Scale, to, time);
	}

	/// <summary>Stops every tween of go where it is (no completion callbacks).</summary>
	public static void cancel(GameObject go)
	{
		if (go == null)
			return;
		foreach (LTDescr tween in s_tweens)
			if (ReferenceEquals(tween.gameObject, go))
				tween.done = true;
	}

	static LTDescr Add(GameObject go, LTDescr.Kind kind, Vector3 to, float time)
	{
		if (s_runner == null)
		{
			GameObject runner = new GameObject("~LeanTween");
			Object.DontDestroyOnLoad(runner);
			s_runner = runner.AddComponent<LeanTweenRunner>();
		}
		LTDescr tween = new LTDescr(go, kind, to, time, Time.frameCount);
		s_tweens.Add(tween);
		return tween;
	}

	/// <summary>Advances every tween by one frame (started tweens wait for the next frame).</summary>
	internal static void Update()
	{
		foreach (LTDescr tween in s_tweens.ToArray())
		{
			if (tween.done || tween.createdFrame == Time.frameCount)
				continue;
			if (tween.gameObject == null)
			{
				tween.done = true;
				continue;
			}
			if (tween.Step(tween.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime))
			{
				tween.done = true;
				tween.Complete();
			}
		}
		s_tweens.RemoveAll(tween => tween.done);
	}
}

/// <summary>The hidden script that runs LeanTween's tweens each frame.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Update();
	}
}
