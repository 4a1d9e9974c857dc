// Stand-in for NGUI's UIRect: the four edge anchors of a UI rectangle.
using System;
using UnityEngine;

/// <summary>
/// Base of UI rectangles: four anchors tie the rectangle's edges to another object's rectangle
/// (a widget's size, or the screen for anything else, e.g. an NGUI camera).
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One edge's anchor: the edge sits at `relative` of the target's rectangle (0 = its left or bottom
	/// edge, 1 = its right or top edge) plus `absolute` units.
	/// </summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public float absolute;

		public AnchorPoint() {}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}

		/// <summary>Position of the edge along one axis, measured from the target's centre.</summary>
		internal float Edge(float target_size)
		{
			return -0.5f * target_size + relative * target_size + absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	// Widgets found on the anchor targets (left, right, bottom, top), looked up again after ResetAnchors.
	UIWidget[] m_target_widgets;

	/// <summary>True when any edge has a target.</summary>
	bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
	}

	/// <summary>Anchors all four edges to the target's edges (stretch to fill it) and applies them.</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
		ResetAnchors();
		UpdateAnchors();
	}

	/// <summary>Looks the anchor targets up again (call after changing targets).</summary>
	public void ResetAnchors()
	{
		m_target_widgets = null;
	}

	/// <summary>Applies the anchors now (they are also applied every frame).</summary>
	public void UpdateAnchors()
	{
		if (m_target_widgets == null)
		{
			AnchorPoint[] anchors = { leftAnchor, rightAnchor, bottomAnchor, topAnchor };
			m_target_widgets = new UIWidget[4];
			for (int i = 0; i < 4; ++i)
				m_target_widgets[i] = anchors[i].target ? anchors[i].target.GetComponent<UIWidget>() : null;
		}
		if (leftAnchor.target && rightAnchor.target)
		{
			float left = leftAnchor.Edge(TargetSize(0, leftAnchor.target).x);
			float right = rightAnchor.Edge(TargetSize(1, rightAnchor.target).x);
			OnAnchor(true, left, right, leftAnchor.target == transform.parent && rightAnchor.target == transform.parent);
		}
		if (bottomAnchor.target && topAnchor.target)
		{
			float bottom = bottomAnchor.Edge(TargetSize(2, bottomAnchor.target).y);
			float top = topAnchor.Edge(TargetSize(3, topAnchor.target).y);
			OnAnchor(false, bottom, top, bottomAnchor.target == transform.parent && topAnchor.target == transform.parent);
		}
	}

	/// <summary>
	/// Fits the rectangle between two edges on one axis (x when horizontal), given from the target's centre;
	/// moves it there too when the target is its parent.
	/// </summary>
	protected abstract void OnAnchor(bool horizontal, float low, float high, bool target_is_parent);

	protected virtual void Update()
	{
		if (isAnchored)
			UpdateAnchors();
	}

	Vector2 TargetSize(int index, Transform target)
	{
		UIWidget w = m_target_widgets[index];
		if (w == null || w.transform != target)
			w = m_target_widgets[index] = target.GetComponent<UIWidget>();
		if (w != null)
			return new Vector2(w.width, w.height);
		return new Vector2(Screen.width, Screen.height);
	}
}
