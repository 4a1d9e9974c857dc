// Stand-in for NGUI's NGUITools: helpers to add, show, remove UI objects and measure a camera's view.
using UnityEngine;

/// <summary>Helpers for UI objects.</summary>
public static class NGUITools
{
	/// <summary>Adds a clone of prefab under parent, at the parent's origin, unrotated, unscaled, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, parent != null ? parent.transform : null);
		Place(parent, go);
		return go;
	}

	static void Place(GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if (parent != null)
			go.layer = parent.layer;
	}

	/// <summary>Shows or hides the object.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	/// <summary>
	/// Destroys the object at the end of the frame; a game object leaves its parent at once, so a grid
	/// laid out in the same frame no longer counts it.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
			return;
		GameObject go = obj as GameObject;
		if (go != null)
			go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>
	/// The world corners of an orthographic camera's view, at the camera's depth: bottom-left, top-left,
	/// top-right, bottom-right.
	/// </summary>
	public static Vector3[] GetWorldCorners(Camera cam)
	{
		return new Vector3[]
		{
			cam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(1f, 0f, 0f)),
		};
	}

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max)
			return min;
		return Random.Range(min, max + 1);
	}
}
