// Stand-in for Firebase's FirebaseApp (Firebase) and FirebaseEditorExtensions (Firebase.Unity.Editor):
// the app object; the database URL is only kept, nothing is reached over the network.

namespace Firebase
{
	/// <summary>The app; one default instance.</summary>
	public class FirebaseApp
	{
		public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

		/// <summary>The URL given by SetEditorDatabaseUrl (kept only).</summary>
		public string DatabaseUrl { get; internal set; }
	}
}

namespace Firebase.Unity.Editor
{
	/// <summary>Editor settings of an app.</summary>
	public static class FirebaseEditorExtensions
	{
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
		{
			app.DatabaseUrl = url;
		}
	}
}
