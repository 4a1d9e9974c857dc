// Stand-in for Unity's AudioClip, AudioSource and AudioListener (UnityEngine): silent clips with a
// length; a source "plays" a clip for its length in real time (scaled by pitch) or loops.
namespace UnityEngine
{
	/// <summary>A silent sound of a name and a length.</summary>
	public class AudioClip : Object
	{
		[SerializeField]
		int m_Samples;
		[SerializeField]
		int m_Frequency;

		AudioClip()
		{
		}

		/// <summary>Length in seconds (samples / frequency).</summary>
		public float length
		{
			get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0.0f; }
		}

		/// <summary>A silent clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
		}
	}

	/// <summary>Plays a clip (silently: only its timing is kept).</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField]
		AudioClip m_Clip;
		[SerializeField]
		float m_Volume = 1.0f;
		[SerializeField]
		float m_Pitch = 1.0f;
		[SerializeField]
		bool m_Loop;
		[SerializeField]
		bool m_PlayOnAwake = true;

		bool m_playing;
		float m_since;    // Time.realtimeSinceStartup at Play()

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		float played
		{
			get { return (Time.realtimeSinceStartup - m_since) * Mathf.Abs(m_Pitch); }
		}

		/// <summary>From Play() until the clip's length has passed (always while looping).</summary>
		public bool isPlaying
		{
			get { return m_playing && m_Clip != null && (m_Loop || played < m_Clip.length); }
		}

		public void Play()
		{
			m_playing = true;
			m_since = Time.realtimeSinceStartup;
		}
	}

	/// <summary>The listener: the master volume.</summary>
	public class AudioListener : Behaviour
	{
		/// <summary>Master volume 0..1.</summary>
		public static float volume { get; set; } = 1.0f;
	}
}
