// Stand-in for NGUI's SpringPosition: eases an object's local position toward a target over frames.
using UnityEngine;

/// <summary>
/// Moves localPosition toward target each frame (a spring of the given strength, on real time so it
/// runs during a pause) and switches itself off once there.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	/// <summary>Local position to reach.</summary>
	public Vector3 target = Vector3.zero;

	/// <summary>Higher is faster: each second the remaining distance shrinks by a factor e^strength.</summary>
	public float strength = 10f;

	/// <summary>Starts (or redirects) the object's spring toward pos and returns it.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
			sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 p = transform.localPosition;
		float k = 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime);
		p = Vector3.Lerp(p, target, k);
		if ((p - target).magnitude < 0.01f)
		{
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}
