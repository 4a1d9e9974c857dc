// Stand-in for Unity's Camera (UnityEngine): an orthographic camera at its transform, with Unity's
// world / viewport / screen conversions (the screen is Screen.width x Screen.height).
namespace UnityEngine
{
	/// <summary>A camera. Conversions treat it as orthographic, through its projection matrix.</summary>
	public class Camera : Behaviour
	{
		[SerializeField]
		int m_CullingMask = -1;
		[SerializeField]
		bool m_Orthographic = true;
		[SerializeField]
		float m_OrthographicSize = 5.0f;
		[SerializeField]
		float m_NearClipPlane = 0.3f;
		[SerializeField]
		float m_FarClipPlane = 1000.0f;
		[SerializeField]
		float m_Aspect = -1.0f;
		[SerializeField]
		bool m_CustomProjection;
		[SerializeField]
		Matrix4x4 m_Projection;

		/// <summary>The first active, enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.s_objects)
					if (go.tag == "MainCamera" && Engine.InScene(go))
						foreach (Component c in go.m_components)
							if (c is Camera cam && cam.enabled)
								return cam;
				return null;
			}
		}

		/// <summary>Layers drawn (a bit per layer).</summary>
		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		/// <summary>Half the visible height in world units.</summary>
		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		/// <summary>Width over height (the screen's unless set).</summary>
		public float aspect
		{
			get { return m_Aspect > 0 ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		/// <summary>The projection: the orthographic one of size and aspect unless one was set.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_CustomProjection)
					return m_Projection;
				float h = m_OrthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
			}
			set
			{
				m_Projection = value;
				m_CustomProjection = true;
			}
		}

		/// <summary>Goes back to the projection of size and aspect.</summary>
		public void ResetProjectionMatrix()
		{
			m_CustomProjection = false;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Matrix4x4 m = projectionMatrix;
			Vector3 ndc = m.MultiplyPoint(new Vector3(local.x, local.y, -local.z));
			return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Matrix4x4 m = projectionMatrix;
			float vz = -v.z;
			float x = (v.x * 2.0f - 1.0f - m.m03 - m.m02 * vz) / m.m00;
			float y = (v.y * 2.0f - 1.0f - m.m13 - m.m12 * vz) / m.m11;
			return transform.position + transform.rotation * new Vector3(x, y, v.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(p));
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(s));
		}
	}
}
