/*
 * Keeps one "Audio_Manager" GameObject that survives scene loads and pools AudioSources as its
 * children, keyed by clip name. Music gets one reusable source per name, reconfigured on every
 * load. Effects keep a list per name and reuse an idle source or add a new one, so overlapping
 * plays of one clip each get their own source. PlayMusic remembers the current music source so it
 * can crossfade away from it, and can schedule a callback near the clip's end through
 * ThreadManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	#region global
	static private readonly GameObject m_go;
	static private readonly AudioManager m_instance;
	static private Dictionary<string, AudioSource> c_music;
	static private Dictionary<string, List<AudioSource>> c_effects;

	
	//---------- Music
	static private AudioSource m_music_current;



	private AudioManager()
	{
	}

	/// <summary>
	/// Runs once, on first use of the class; AddComponent wakes the new instance, whose Awake keeps
	/// the object alive across scene loads.
	/// </summary>
	static AudioManager()
	{
		m_go = new GameObject("Audio_Manager");
		m_instance = m_go.AddComponent<AudioManager>();

		c_music = new Dictionary<string, AudioSource>();
		c_effects = new Dictionary<string, List<AudioSource>>();
	}
	public static AudioManager Instance
	{
		get
		{
			return m_instance;
		}
	}
	void Awake(){
		GameObject.DontDestroyOnLoad (m_go);
	}

	private void Update()
	{
	}
	#endregion
	
	public static AudioSource PlayMusic(AudioClip _clip, float _crossfade = 3.0f, bool loop = true, float _volume = 1.0f, float _pitch = 1.0f, System.Threading.ThreadStart _onend = null)
	{
		AudioSource music = AudioManager.LoadMusic(_clip, loop, _volume, _pitch);
		if(!music.enabled){
			music.enabled = true;
		}
		// With _crossfade 3, the old source fades to 0 over 3 s while the new one starts at 0.1
		// and rises to _volume. With 0, the old source is muted, not stopped.
		if(AudioManager.m_music_current != null && AudioManager.m_music_current.isPlaying){
			if(_crossfade > 0.0f){
				TweenVolume.Begin(AudioManager.m_music_current.gameObject, _crossfade, 0.0f);
				music.volume = 0.1f;
				TweenVolume.Begin(music.gameObject, _crossfade, _volume);
			}
			else{
				music.volume = _volume;
				AudioManager.m_music_current.volume = 0.0f;
			}
		}
		
		if(!music.isPlaying){
			music.Play ();
		}
		AudioManager.m_music_current = music;

		if(_onend != null){
			// Delay in milliseconds: a 120 s clip with a 3 s crossfade gives 120000 − 3000 =
			// 117000 ms. It uses the clip length regardless of pitch or looping.
			ThreadManager.DelayCallback(AudioManager.m_music_current.clip.length * 1000.0f - _crossfade * 1000.0f, _onend);
		}
		return music;
	}

	public static AudioSource PlayEffect(AudioClip _clip, bool _loop = false, float _volume = 1.0f, float _pitch = 1.0f)
	{
		AudioSource effect = AudioManager.LoadEffect(_clip, _loop, _volume, _pitch);
		if(!effect.isPlaying){
			effect.Play ();
		}
		return effect;
	}


	public static AudioSource LoadMusic(AudioClip _clip, bool _loop = false, float _volume = 1.0f, float _pitch = 1.0f){
		AudioSource music;
		
		// Keyed by clip name, so two clips with the same name share one source, and the clip set
		// on creation stays assigned.
		if(AudioManager.c_music.ContainsKey(_clip.name))
		{
			music = AudioManager.c_music[_clip.name];
		}
		else
		{
			GameObject go = new GameObject(_clip.name);
			go.transform.parent = AudioManager.m_go.transform;
			music = go.AddComponent<AudioSource>();
			
			AudioManager.c_music.Add(_clip.name, music);
			music.playOnAwake = false;
			music.clip = _clip;
			
		}

		// Loop, volume and pitch are overwritten on every load, even on a source that is already
		// playing.
		music.loop 		= _loop;
		music.volume 	= _volume;
		music.pitch 	= _pitch;
		
		return music;
	}

	public static AudioSource LoadEffect(AudioClip _clip, bool _loop = false, float _volume = 1.0f, float _pitch = 1.0f){
		AudioSource effect =  null;
		if(AudioManager.c_effects.ContainsKey(_clip.name)
			&& AudioManager.c_effects[_clip.name] != null)
		{
			// Takes the first idle source. If all are busy, effect stays null and a new source is
			// added below, so the pool grows and never shrinks.
			foreach(AudioSource source in AudioManager.c_effects[_clip.name])
			{
				if(!source.isPlaying)
				{
					effect = source;
					break;
				}
			}
		}
		else
		{
			AudioManager.c_effects.Add(_clip.name, new List<AudioSource>());
		}
		
		// Uses Unity's object truth test, which is false for null or for a destroyed component.
		if(!effect)
		{
			GameObject go = new GameObject(_clip.name);
			go.transform.parent = AudioManager.m_go.transform;
			effect = go.AddComponent<AudioSource>();
			effect.playOnAwake = false;
			effect.clip = _clip;
			
			AudioManager.c_effects[_clip.name].Add(effect);
		}

		effect.loop 	= _loop;
		effect.volume 	= _volume;
		effect.pitch 	= _pitch;

		return effect;
	}
}
