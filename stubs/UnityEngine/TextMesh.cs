// Stand-in for Unity's TextMesh, Collider and BoxCollider (UnityEngine): text in the world, and a
// collider that can be switched off.
namespace UnityEngine
{
	/// <summary>3D text.</summary>
	public class TextMesh : Component
	{
		[SerializeField]
		string m_Text = "";
		[SerializeField]
		Color m_Color = Color.white;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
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
		[SerializeField]
		Vector3 m_Size = Vector3.one;
		[SerializeField]
		Vector3 m_Center = Vector3.zero;

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}
	}
}
