// Stand-in for NGUI's UIButton: a pressable widget that can be disabled.
using UnityEngine;

/// <summary>
/// Marks its object as a button. A disabled button takes no press: the player checks isEnabled, and
/// disabling also turns off the object's collider when it has one.
/// </summary>
public class UIButton : MonoBehaviour
{
	[SerializeField] bool m_is_enabled = true;

	/// <summary>Whether the button can be pressed.</summary>
	public bool isEnabled
	{
		get { return m_is_enabled; }
		set
		{
			m_is_enabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null)
				c.enabled = value;
		}
	}
}
