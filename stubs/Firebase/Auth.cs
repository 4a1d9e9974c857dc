// Stand-in for Firebase Authentication (Firebase.Auth): signs in with a Facebook access token, locally.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
	/// <summary>A sign-in credential: a provider and its access token.</summary>
	public class Credential
	{
		internal string Provider;
		internal string Token;
	}

	/// <summary>Makes credentials from Facebook access tokens.</summary>
	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential { Provider = "facebook.com", Token = accessToken };
		}
	}

	/// <summary>A signed-in user.</summary>
	public class FirebaseUser
	{
		/// <summary>28 characters derived from the credential's token, so a token always gets the same id.</summary>
		public string UserId { get; private set; }

		internal FirebaseUser(string userId)
		{
			UserId = userId;
		}
	}

	/// <summary>Signs users in; any non-empty token is accepted.</summary>
	public class FirebaseAuth
	{
		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

		/// <summary>Completes at once: with the user, or faulted when the credential has no token.</summary>
		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			if (credential == null || string.IsNullOrEmpty(credential.Token))
			{
				return Task.FromException<FirebaseUser>(new ArgumentException("Firebase sign-in failed: the credential has no access token"));
			}
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.Provider + ":" + credential.Token));
			return Task.FromResult(new FirebaseUser(Convert.ToHexString(hash).Substring(0, 28).ToLowerInvariant()));
		}
	}
}
