// Stand-in for Unity's TextAsset and JsonUtility (UnityEngine): a text file asset, and JSON into
// fields (handed on to System.Text.Json).
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>A text file asset.</summary>
	public class TextAsset : Object
	{
		readonly string m_text;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			name = "";
			m_text = text ?? "";
		}

		public string text
		{
			get { return m_text; }
		}

		public override string ToString()
		{
			return m_text;
		}
	}

	/// <summary>JSON into objects' public (and [SerializeField]) fields.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, s_options);
		}
	}
}
