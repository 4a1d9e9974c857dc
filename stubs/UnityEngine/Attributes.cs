// Stand-in for Unity's script attributes (UnityEngine): SerializeField, HideInInspector, AddComponentMenu,
// RequireComponent, ExecuteInEditMode. Only SerializeField changes anything here (Instantiate copies such fields).
using System;

namespace UnityEngine
{
	/// <summary>A private field Instantiate copies like a public one.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Hides a field from the inspector (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Places a script in the editor's component menu (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}

		public AddComponentMenu(string menuName, int order)
		{
		}
	}

	/// <summary>Names components a script needs (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}

		public RequireComponent(Type type, Type type2)
		{
		}
	}

	/// <summary>Runs a script in the editor (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
