// Stand-in for the Firebase Realtime Database (Firebase.Database): one JSON tree kept in a local file
// (or in memory), read and written at once; no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
	/// <summary>
	/// The database: one JSON tree. With DatabaseFile set, every read loads the file and every write
	/// saves it, so separate runs share the data; unset, the tree lives in memory. Thread-safe.
	/// </summary>
	public class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		/// <summary>Setting: path of the JSON file that holds the whole tree; null keeps it in memory.</summary>
		public static string DatabaseFile;

		static readonly object s_lock = new object();
		/// <summary>The tree's text while DatabaseFile is null.</summary>
		static string s_memory = "{}";

		/// <summary>The location at path ("a/b/c"); "" or null is the root.</summary>
		public DatabaseReference GetReference(string path)
		{
			return new DatabaseReference(new string[0]).Child(path);
		}

		/// <summary>A copy of the node at path, or null when there is none.</summary>
		internal static JsonElement? Read(string[] path)
		{
			lock (s_lock)
			{
				JsonNode node = Load();
				foreach (string key in path)
				{
					node = node is JsonObject ? node[key] : null;
				}
				return node == null ? (JsonElement?)null : JsonSerializer.SerializeToElement(node);
			}
		}

		/// <summary>Puts value at path (making the branches on the way); null removes it and the branches it leaves empty.</summary>
		internal static void Write(string[] path, JsonNode value)
		{
			lock (s_lock)
			{
				JsonObject root = Load();
				if (path.Length == 0)
				{
					root = value == null ? new JsonObject() : (JsonObject)value;
				}
				else
				{
					// branches[i] holds path[i]; made where missing, or where a leaf stands.
					List<JsonObject> branches = new List<JsonObject> { root };
					for (int i = 0; i < path.Length - 1; i++)
					{
						JsonObject next = branches[i][path[i]] as JsonObject;
						if (next == null)
						{
							next = new JsonObject();
							branches[i][path[i]] = next;
						}
						branches.Add(next);
					}
					if (value != null)
					{
						branches[path.Length - 1][path[path.Length - 1]] = value;
					}
					else
					{
						branches[path.Length - 1].Remove(path[path.Length - 1]);
						for (int i = path.Length - 1; i > 0 && branches[i].Count == 0; i--)
						{
							branches[i - 1].Remove(path[i - 1]);
						}
					}
				}
				string text = root.ToJsonString(new JsonSerializerOptions { WriteIndented = true });
				if (DatabaseFile == null)
				{
					s_memory = text;
				}
				else
				{
					string folder = Path.GetDirectoryName(Path.GetFullPath(DatabaseFile));
					Directory.CreateDirectory(folder);
					File.WriteAllText(DatabaseFile, text);
				}
			}
		}

		static JsonObject Load()
		{
			string text = DatabaseFile == null ? s_memory : File.Exists(DatabaseFile) ? File.ReadAllText(DatabaseFile) : "{}";
			return (JsonObject)JsonNode.Parse(text);
		}
	}

	/// <summary>A location in the tree.</summary>
	public class DatabaseReference
	{
		readonly string[] m_path;

		internal DatabaseReference(string[] path)
		{
			m_path = path;
		}

		/// <summary>The last name of the path; null for the root.</summary>
		public string Key { get { return m_path.Length == 0 ? null : m_path[m_path.Length - 1]; } }

		/// <summary>The location at path ("a/b") below this one.</summary>
		public DatabaseReference Child(string path)
		{
			return new DatabaseReference(m_path.Concat((path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());
		}

		/// <summary>
		/// Stores value (a number, string, bool, or a dictionary of such; null or an empty dictionary
		/// removes the location). Completes at once; faulted when the value can't be stored.
		/// </summary>
		public Task SetValueAsync(object value)
		{
			try
			{
				JsonNode node = value == null ? null : JsonSerializer.SerializeToNode(value);
				if (node is JsonObject && ((JsonObject)node).Count == 0)
				{
					node = null;
				}
				FirebaseDatabase.Write(m_path, node);
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(e);
			}
		}

		/// <summary>Completes at once with a snapshot of the location (Exists false when it is empty).</summary>
		public Task<DataSnapshot> GetValueAsync()
		{
			try
			{
				return Task.FromResult(new DataSnapshot(Key, FirebaseDatabase.Read(m_path)));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}
	}

	/// <summary>A copy of one location's data at the time it was read.</summary>
	public class DataSnapshot
	{
		readonly JsonElement? m_data;

		internal DataSnapshot(string key, JsonElement? data)
		{
			Key = key;
			m_data = data;
		}

		public string Key { get; private set; }

		/// <summary>
		/// Null when empty; a leaf's long, double, string or bool; a branch's Dictionary&lt;string, object&gt;
		/// of the same (the shapes of Facebook.MiniJSON, whose parser this reuses).
		/// </summary>
		public object Value { get { return m_data.HasValue ? Facebook.MiniJSON.Json.Deserialize(m_data.Value.GetRawText()) : null; } }

		public bool HasChildren { get { return Children.Any(); } }

		/// <summary>A snapshot for each child of a branch, in stored order; none for a leaf.</summary>
		public IEnumerable<DataSnapshot> Children
		{
			get
			{
				if (!m_data.HasValue || m_data.Value.ValueKind != JsonValueKind.Object)
				{
					return Enumerable.Empty<DataSnapshot>();
				}
				return m_data.Value.EnumerateObject().Select(p => new DataSnapshot(p.Name, p.Value)).ToList();
			}
		}
	}
}
