// Stand-in for Unity's TextMesh, Collider and BoxCollider (UnityEngine): text in the world, and a
// collider that can be switched off.
namespace UnityEngine
{
	/// <summary>3D text.</summary>
	public class TextMesh : Component
	{
		[SerializeField]
		string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	/// <summary>A collider (shape only in name).</summary>
	public class Collider : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	/// <summary>A box collider.</summary>
	public class BoxCollider : Collider
	{
	}
}
