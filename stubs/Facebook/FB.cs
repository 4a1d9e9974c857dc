// Stand-in for the Facebook SDK's FB (Facebook.Unity): sign-in, Graph API, app requests and app events,
// answered from a local test account instead of the network. As the SDK does, each answer comes later
// (on the next frame), never inside the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// The SDK's entry point. Logging in reads the test account from TestAccountFile; with no file,
	/// login answers an error and the user stays logged out.
	/// </summary>
	public static class FB
	{
		/// <summary>
		/// Setting: path of the signed-in test account, a JSON file
		/// {"id":..,"name":..,"token":..,"friends":[{"id":..,"name":..}]}. Read at each login.
		/// </summary>
		public static string TestAccountFile;

		/// <summary>The logged-in account: id, name, token and friends (id, name).</summary>
		class Account
		{
			public string Id, Name, Token;
			public List<KeyValuePair<string, string>> Friends = new List<KeyValuePair<string, string>>();
		}

		static Account s_account;
		static int s_request_count;
		static readonly Queue<KeyValuePair<int, Action>> s_answers = new Queue<KeyValuePair<int, Action>>();
		static GameObject s_host;

		/// <summary>Queues an answer for the next frame.</summary>
		static void Answer(Action _answer)
		{
			if (s_host == null)
			{
				s_host = new GameObject("Facebook");
				UnityEngine.Object.DontDestroyOnLoad(s_host);
				s_host.AddComponent<FacebookAnswers>();
			}
			s_answers.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, _answer));
		}

		/// <summary>Gives the answers queued before this frame.</summary>
		class FacebookAnswers : MonoBehaviour
		{
			void Update()
			{
				while (s_answers.Count > 0 && s_answers.Peek().Key < Time.frameCount)
				{
					s_answers.Dequeue().Value();
				}
			}
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			Answer(() => { if (onInitComplete != null) onInitComplete(); });
		}

		/// <summary>Logs the test account in; the token expires 60 days from now.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Result result;
			string error = "FB.Init has not been called";
			Account account = IsInitialized ? LoadAccount(out error) : null;
			if (account == null)
			{
				result = Result.Failure(error);
			}
			else
			{
				s_account = account;
				AccessToken.CurrentAccessToken = new AccessToken(account.Token, account.Id, DateTime.UtcNow.AddDays(60));
				result = Result.Success(JsonSerializer.Serialize(new Dictionary<string, object> {
					{ "user_id", account.Id },
					{ "access_token", account.Token },
					{ "granted_permissions", permissions == null ? new List<string>() : permissions.ToList() }
				}));
			}
			Answer(() => { if (callback != null) callback(result); });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			s_account = null;
		}

		/// <summary>
		/// Answers "/me" (or "/USERID") with {"id","name","friends":{"data":[{"id","name"}..]}} and
		/// "/ID/picture?..&amp;width=W&amp;height=H" with a blank W x H texture (50 x 50 by default).
		/// Anything else, or a request while logged out, answers an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Result result;
			string[] parts = (query ?? "").Split('?');
			string[] path = parts[0].Trim('/').Split('/');
			Dictionary<string, string> arguments = new Dictionary<string, string>();
			if (parts.Length > 1)
			{
				foreach (string pair in parts[1].Split('&'))
				{
					string[] kv = pair.Split('=');
					arguments[kv[0]] = kv.Length > 1 ? kv[1] : "";
				}
			}

			if (!IsLoggedIn)
			{
				result = Result.Failure("not logged in");
			}
			else if (method == HttpMethod.GET && path.Length == 1 && (path[0] == "me" || path[0] == s_account.Id))
			{
				result = Result.Success(JsonSerializer.Serialize(new Dictionary<string, object> {
					{ "id", s_account.Id },
					{ "name", s_account.Name },
					{ "friends", new Dictionary<string, object> { { "data", s_account.Friends.Select(f => new Dictionary<string, string> { { "id", f.Key }, { "name", f.Value } }).ToList() } } }
				}));
			}
			else if (method == HttpMethod.GET && path.Length == 2 && path[1] == "picture")
			{
				int width = arguments.ContainsKey("width") ? int.Parse(arguments["width"], CultureInfo.InvariantCulture) : 50;
				int height = arguments.ContainsKey("height") ? int.Parse(arguments["height"], CultureInfo.InvariantCulture) : 50;
				string id = path[0] == "me" ? s_account.Id : path[0];
				result = Result.Success(JsonSerializer.Serialize(new Dictionary<string, object> { { "id", id }, { "width", width }, { "height", height } }));
				result.Texture = new Texture2D(width, height);
			}
			else
			{
				result = Result.Failure("unknown Graph API request: " + method + " " + query);
			}

			Answer(() => { if (callback != null) callback(result); });
		}

		/// <summary>
		/// Sends an app request to the ids in to, or, when to is null, to all the account's friends
		/// (the other arguments are not used). Answers the request's id and who was asked.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			Result result;
			if (!IsLoggedIn)
			{
				result = Result.Failure("not logged in");
			}
			else
			{
				List<string> asked = to != null ? to.ToList() : s_account.Friends.Select(f => f.Key).ToList();
				string id = (++s_request_count).ToString(CultureInfo.InvariantCulture);
				result = Result.Success(JsonSerializer.Serialize(new Dictionary<string, object> { { "request", id }, { "to", asked } }));
				Console.WriteLine("Facebook: app request \"" + message + "\" sent to " + asked.Count + " (" + string.Join(", ", asked) + ")");
			}
			Answer(() => { if (callback != null) callback(result); });
		}

		/// <summary>Prints the event as one line.</summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string line = "Facebook: app event " + logEvent;
			if (valueToSum.HasValue)
			{
				line += " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
			}
			if (parameters != null)
			{
				line += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			}
			Console.WriteLine(line.Replace("\r", "").Replace("\n", " | "));
		}

		/// <summary>Reads TestAccountFile; null (and the reason in error) when it is unset, missing or malformed.</summary>
		static Account LoadAccount(out string error)
		{
			error = null;
			if (string.IsNullOrEmpty(TestAccountFile) || !File.Exists(TestAccountFile))
			{
				error = "no Facebook test account (FB.TestAccountFile " + (TestAccountFile == null ? "not set" : "missing: " + TestAccountFile) + ")";
				return null;
			}
			Dictionary<string, object> json = Json.Deserialize(File.ReadAllText(TestAccountFile)) as Dictionary<string, object>;
			if (json == null || Text(json, "id") == null || Text(json, "name") == null)
			{
				error = "Facebook test account file has no id or name: " + TestAccountFile;
				return null;
			}
			Account account = new Account { Id = Text(json, "id"), Name = Text(json, "name"), Token = Text(json, "token") ?? "" };
			object friends;
			if (json.TryGetValue("friends", out friends) && friends is List<object>)
			{
				foreach (Dictionary<string, object> friend in ((List<object>)friends).OfType<Dictionary<string, object>>())
				{
					account.Friends.Add(new KeyValuePair<string, string>(Text(friend, "id"), Text(friend, "name")));
				}
			}
			return account;
		}

		/// <summary>The value under key as text (numbers too), or null.</summary>
		static string Text(Dictionary<string, object> json, string key)
		{
			object value;
			return json.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}
	}
}
