// Stand-in for Unity's UI Text (UnityEngine.UI): a script holding a string.
namespace UnityEngine.UI
{
	/// <summary>A UI text label.</summary>
	public class Text : MonoBehaviour
	{
		[SerializeField]
		string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}
}
