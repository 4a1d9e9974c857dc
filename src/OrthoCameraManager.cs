/*
 * Recomputes the camera's projection whenever the screen size changes, either by setting the
 * orthographic size from the screen's height-to-width ratio or by stretching the projection
 * horizontally toward a target aspect.
 */
using UnityEngine;

public class OrthoCameraManager : MonoBehaviour
{
	public enum OrthoCameraType
	{
		OCT_SCALE,
		OCT_ASPECT
	}
	public Camera m_camera;
	public OrthoCameraType m_type = OrthoCameraType.OCT_SCALE;
	/// <summary>
	/// A null limit means no clamp on that side.
	/// </summary>
	public float? m_max_orthographic_size;
	public float? m_min_orthographic_size = 4.3f;
	public float m_target_scale = 258.0f / 100.0f;
	public float m_target_aspect = 0.6f;
	
	int m_screen_width = 0;
	int m_screen_height = 0;
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The cached size starts at 0, so the first Update always applies the camera settings.
		if( m_screen_width != Screen.width
		 || m_screen_height != Screen.height )
		{
			m_screen_width = Screen.width;
			m_screen_height = Screen.height;
		
			Camera inst_camera = m_camera;
			// Falls back to the main camera when none is assigned.
			if( ! inst_camera )
				inst_camera = Camera.main;
	
			
			if( m_type == OrthoCameraType.OCT_SCALE ) // horizontal scale
			{
				// Size is scale times height over width: 1080x1920 gives about 4.59, kept above
				// the 4.3 minimum, while 1920x1080 gives about 1.45 and is raised to 4.3.
				float size = m_target_scale / Screen.width * Screen.height;
				
				if( m_min_orthographic_size != null )
					size = Mathf.Max(m_min_orthographic_size.Value, size);
				if( m_max_orthographic_size != null )
					size = Mathf.Min(m_max_orthographic_size.Value, size);
				inst_camera.orthographicSize = size;
			}
			else if( m_type == OrthoCameraType.OCT_ASPECT )
			{
				float cur_aspect = (float)Screen.width / (float)Screen.height;
				// For 1080x1920 the x scale is 0.5625 / 0.6 = 0.9375.
				Matrix4x4 m = Matrix4x4.Scale(new Vector3(cur_aspect/m_target_aspect, 1.0f, 1.0f));
				// Resetting first keeps the scale from compounding over repeated size changes.
				inst_camera.ResetProjectionMatrix();
				inst_camera.projectionMatrix = m * inst_camera.projectionMatrix;
			}
		}
	}
}
