using UnityEngine;

/// <summary>
/// Spin the sprite in designated increments
/// </summary>
public class NGUIRotateStep : MonoBehaviour
{
	public Vector3 step = new Vector3(0.0f, 0.0f, 0.0f);
	public float duration;
	private float last_update;
	
	void Update()
	{
		last_update += Time.deltaTime;

		// check duration since last update
		while (duration > 0f && last_update >= duration)
		{
			gameObject.transform.Rotate(step);
			last_update -= duration;
		}
	}
}
