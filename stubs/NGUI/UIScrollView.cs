// Stand-in for NGUI's UIScrollView: a panel whose contents can be scrolled.
using UnityEngine;

/// <summary>
/// A scrollable view: scrolling (or centring a child) moves this object; ResetPosition puts it back
/// where it started.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	[SerializeField] Vector3 m_start_position;
	[SerializeField] bool m_has_start_position;

	/// <summary>The local position the view started at (its unscrolled place).</summary>
	internal Vector3 startPosition
	{
		get
		{
			RecordStart();
			return m_start_position;
		}
	}

	void Awake()
	{
		RecordStart();
	}

	void RecordStart()
	{
		if (!m_has_start_position)
		{
			m_start_position = transform.localPosition;
			m_has_start_position = true;
		}
	}

	/// <summary>Scrolls back to the start: stops any spring on the view and puts it at its start position.</summary>
	public void ResetPosition()
	{
		SpringPosition spring = GetComponent<SpringPosition>();
		if (spring != null)
			spring.enabled = false;
		transform.localPosition = startPosition;
	}
}
