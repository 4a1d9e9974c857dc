// Stand-in for Unity's script attributes (UnityEngine): SerializeField, AddComponentMenu.
// Only SerializeField changes anything here (Instantiate copies such fields).
using System;

namespace UnityEngine
{
	/// <summary>A private field Instantiate copies like a public one.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Places a script in the editor's component menu (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
