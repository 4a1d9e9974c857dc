// Stand-in for the Facebook SDK's AccessToken (Facebook.Unity): the signed-in user's token.
using System;

namespace Facebook.Unity
{
	/// <summary>The session's token; CurrentAccessToken is null while logged out.</summary>
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }

		internal AccessToken(string tokenString, string userId, DateTime expirationTime)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
		}
	}
}
