// Stand-in for Unity's Renderer, MeshRenderer and Material (UnityEngine): a material with a main
// texture, a colour and named float properties; a renderer hands out its own copy of its material.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A material: main texture, colour and float properties (a property exists once set).</summary>
	public class Material : Object
	{
		Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Texture mainTexture { get; set; }

		public Color color { get; set; } = Color.white;

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
			m_floats = new Dictionary<string, float>(source.m_floats);
		}

		/// <summary>A blank material (the player declares float properties with SetFloat).</summary>
		public Material()
		{
			name = "";
		}

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || m_floats.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value)
		{
			m_floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float v;
			return m_floats.TryGetValue(propertyName, out v) ? v : 0.0f;
		}

		internal override Object CloneAsset()
		{
			return new Material(this) { name = name + "(Clone)" };
		}
	}

	/// <summary>Draws an object with a material.</summary>
	public class Renderer : Component
	{
		[SerializeField]
		Material m_Material;

		bool m_own_material; // m_Material is this renderer's own copy

		/// <summary>The renderer's own material (copied from the shared one on first use, as Unity does).</summary>
		public Material material
		{
			get
			{
				if (!m_own_material && m_Material != null)
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_own_material = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_own_material = false;
			}
		}
	}

	/// <summary>Renders a mesh.</summary>
	public class MeshRenderer : Renderer
	{
	}
}
