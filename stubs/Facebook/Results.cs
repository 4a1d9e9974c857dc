// Stand-in for the Facebook SDK's result types (Facebook.Unity): IResult and the graph, login and app
// request results, HttpMethod and the callback delegates.
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>Called when FB.Init is done.</summary>
	public delegate void InitDelegate();

	/// <summary>Called with the result of a request.</summary>
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>The HTTP method of a Graph API request.</summary>
	public enum HttpMethod
	{
		GET
	}

	/// <summary>
	/// The answer to a request: Error is null on success; RawResult is the answer's JSON text and
	/// ResultDictionary the same parsed.
	/// </summary>
	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	/// <summary>The answer to FB.API; a picture request carries the picture in Texture.</summary>
	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	/// <summary>The answer to FB.LogInWithReadPermissions.</summary>
	public interface ILoginResult : IResult
	{
	}

	/// <summary>The answer to FB.AppRequest.</summary>
	public interface IAppRequestResult : IResult
	{
	}

	/// <summary>One class for every result kind; the stand-in never cancels.</summary>
	class Result : IGraphResult, ILoginResult, IAppRequestResult
	{
		public bool Cancelled { get { return false; } }
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get { return Json.Deserialize(RawResult) as Dictionary<string, object>; } }
		public Texture2D Texture { get; set; }

		/// <summary>A success answering raw (JSON text).</summary>
		public static Result Success(string raw)
		{
			return new Result { RawResult = raw };
		}

		/// <summary>A failure; its RawResult is {"error": message}.</summary>
		public static Result Failure(string error)
		{
			return new Result { Error = error, RawResult = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "error", error } }) };
		}
	}
}
