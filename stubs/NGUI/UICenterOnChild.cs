// Stand-in for NGUI's UICenterOnChild: scrolls a grid's view so one child sits in the middle.
using UnityEngine;

/// <summary>
/// Put on a grid: CenterOn springs the enclosing UIScrollView (or the grid itself when there is none)
/// so that the child sits where the view's origin started, and reports the child through onCenter.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Called with the child that has been centred on.</summary>
	public delegate void OnCenterCallback(GameObject centeredObject);

	/// <summary>Strength of the spring that moves the view.</summary>
	public float springStrength = 8f;

	/// <summary>Called by CenterOn with the centred child.</summary>
	public OnCenterCallback onCenter;

	/// <summary>
	/// Reports the target through onCenter (which may lay the grid out again), then springs the view
	/// so the target is at the view's start position.
	/// </summary>
	public void CenterOn(Transform target)
	{
		if (target == null)
			return;
		if (onCenter != null)
			onCenter(target.gameObject);
		if (target == null)
			return;

		UIScrollView view = GetComponentInParent<UIScrollView>();
		Transform moved = (view != null) ? view.transform : transform;
		Vector3 origin = (view != null) ? view.startPosition : Vector3.zero;

		// The target's offset from the moved object, in the moved object's parent's units.
		Vector3 offset = target.localPosition;
		for (Transform t = target.parent; t != null && t != moved; t = t.parent)
			offset = Vector3.Scale(offset, t.localScale) + t.localPosition;
		offset = Vector3.Scale(offset, moved.localScale);

		SpringPosition.Begin(moved.gameObject, origin - offset, springStrength);
	}
}
