/*
 * Keeps a static string-keyed dictionary of game state, stored encrypted under the persistent data
 * path, plus helpers to save and load textures as PNG files. The static instance's constructor
 * calls LoadState, so the dictionary is loaded when the class's static fields are initialized,
 * before any method here reads it. Set and Remove calls change only memory until SaveState runs.
 * SaveState writes the working file first and then copies it over the main file. LoadState reads
 * the main file and falls back to the working file, then to empty state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StateManager
{
	#region "FIELDS & PROPERTIES"
	
	private static readonly StateManager m_instance = new StateManager();
	public static StateManager Instance { get { return m_instance; } }
	private StateManager()
	{
		LoadState();
	}
	
	private const string m_filename    = "bin",
	                     m_workingfile = "dat";

	[SerializeField]
	private static Dictionary<string, object> c_state_data;
		
	#endregion // FIELDS & PROPERTIES

	#region "SAVING TEXTURES"

	public static string GetPath()
	{
		return Application.persistentDataPath + "/";
	}
	
	/// <summary>
	/// Creates or overwrites the file with the texture's PNG bytes; errors are logged, not thrown.
	/// </summary>
	public static void SaveTexture( string _filename, Texture2D _texture )
	{
		try {
			using(FileStream fs = new FileStream(GetPath() + _filename, FileMode.Create, FileAccess.Write))
			using(BinaryWriter bw = new BinaryWriter(fs)) {
				bw.Write( _texture.EncodeToPNG() );
			}
		} catch(System.Exception e) {
			DebugManager.Error("SaveTexture", e);
		}
	}
	
	public static Texture2D LoadTexture( string _filename )
	{
		Texture2D texture = null;
		
		try {
			using(FileStream fs = new FileStream(GetPath() + _filename, FileMode.Open, FileAccess.Read))
			{
				// The whole file is read into one buffer sized from the stream length.
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, (int)fs.Length);
				
				// The 1x1 texture is a placeholder that LoadImage resizes to the decoded image; a
				// file that cannot be opened leaves the result null.
				texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
				texture.LoadImage(buffer);
			}
		} catch(System.Exception e) {
			DebugManager.Log("EXCEPTION LOADING TEXTURE: " + e.Message);
		}
				
		return texture;
	}
	
	#endregion // SAVING TEXTURES
	
	#region "STATE MANAGEMENT"
	
	public static void SaveState()
	{
		try {
			// If encryption throws, the main file is left as it was and only the error is logged.
			EncryptionManager.EncryptFile( GetPath() + m_workingfile, c_state_data );
						
			File.Delete( GetPath() + m_filename );
			File.Copy( GetPath() + m_workingfile, GetPath() + m_filename ); // only save on success
		} catch(System.Exception e) {
			DebugManager.Error("SaveState", e);
		}
	}
	
	/// <summary>
	/// Replaces all state with an empty dictionary and persists it at once.
	/// </summary>
	public static void WipeState()
	{
		c_state_data = new Dictionary<string, object>();
		SaveState();
	}
	
	public static void LoadState()
	{
		try {
			// A missing main file, or one that fails to decrypt or cast, falls back to the working
			// file, then to empty state.
			if( File.Exists( GetPath() + m_filename ) ) {
				c_state_data = (Dictionary<string, object>)EncryptionManager.DecryptFile( GetPath() + m_filename );
			} else if( File.Exists( GetPath() + m_workingfile ) ) {
				c_state_data = (Dictionary<string, object>)EncryptionManager.DecryptFile( GetPath() + m_workingfile );
			} else {
				c_state_data = new Dictionary<string, object>();
			}
		} catch(System.Exception e) {

			DebugManager.Error("LoadState", e);
			
			// The second attempt uses only the working file, and any failure there ends in empty
			// state.
			try {
				if( File.Exists( GetPath() + m_workingfile ) ) {
					c_state_data = (Dictionary<string, object>)EncryptionManager.DecryptFile( GetPath() + m_workingfile );
				} else {
					c_state_data = new Dictionary<string, object>();
				}
			} catch(Exception)
			{
				c_state_data = new Dictionary<string, object>();
			}
		}
	}

	#endregion // STATE MANAGEMENT
	
	#region "GET/SET DATA"
	
	[System.Serializable]
	internal class StateDataEqualityComparer : System.Collections.IEqualityComparer
	{
		public bool Equals(object x, object y)
		{
			// A null x makes this throw.
			return x.Equals(y);
		}
		
		public int GetHashCode(object obj)
		{
			return obj.GetHashCode();
		}
	}
			
	public static bool ContainsKey( string _key )
	{
		return c_state_data.ContainsKey( _key );
	}
	
	/// <summary>
	/// A missing key returns null, the same as a key stored with a null value.
	/// </summary>
	public static object Get( string _key )
	{
		object result = null;
		
		try {
			if( c_state_data.ContainsKey(_key) ) {
				result = c_state_data[_key];
			}
		} catch(System.Exception e) {
			DebugManager.Error("StateManager-Get", e);
		}
	
		return result;
	}
	
	/// <summary>
	/// The change is lost unless SaveState or SetAndSave runs before exit.
	/// </summary>
	public static void SetWithoutSaving( string _key, object _value )
	{
		c_state_data[_key] = _value;
	}
	
	public static void SetAndSave( string _key, object _value )
	{
		c_state_data[_key] = _value;
		SaveState();
	}
	
	/// <summary>
	/// Returns true whether or not the key was present.
	/// </summary>
	public static bool RemoveWithoutSaving( string _key )
	{
		c_state_data.Remove(_key);
		return true;
	}
	
	#endregion // GET/SET
}
