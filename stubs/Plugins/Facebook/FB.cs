// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no Facebook service is reached. It
// signs in one stand-in user and answers the Graph calls for that user ("/me", with the friends who
// do not play as its "invitable_friends") and its friends ("/me/friends") from what it holds;
// friends' picture addresses point at the server stand-in (CAPSA_SERVER_URL). App requests (invites, gifts) succeed with a new request id; ShareLink succeeds.
// Callbacks are called at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
	/// <summary>
	/// Every call answers at once from the fixed users above and never shows a dialog, where the
	/// SDK shows login, request and share dialogs.
	/// </summary>
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	/// <summary>
	/// This IResult has only Error and RawResult, without the SDK's Cancelled and ResultDictionary
	/// members.
	/// </summary>
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}
	}

	public static class FB
	{
		// The stand-in user and its friends: id, first name, last name, gender.
		static readonly string[] me = { "1000000000000001", "Stand", "User", "male" };
		static readonly string[][] friends =
		{
			new[] { "1000000000000002", "Ayu", "Lestari", "female" },
			new[] { "1000000000000003", "Budi", "Santoso", "male" },
			new[] { "1000000000000004", "Citra", "Wijaya", "female" },
		};
		// Friends who do not play yet, whom the game may invite ("invitable_friends" of "/me").
		static readonly string[][] invitable =
		{
			new[] { "1000000000000005", "Dian", "Pratama", "female" },
			new[] { "1000000000000006", "Eko", "Saputra", "male" },
			new[] { "1000000000000007", "Fitri", "Handayani", "female" },
		};
		static int requestCount;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		public static string GraphApiVersion { get { return "v3.1"; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken.CurrentAccessToken = new AccessToken("standin-token-" + me[0], me[0]);
			Call(callback, null, new Dictionary<string, object> { { "access_token", AccessToken.CurrentAccessToken.TokenString }, { "user_id", me[0] } });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (!IsLoggedIn)
			{
				Call(callback, "Not logged in", null);
				return;
			}
			// Only the path counts: the method, the form data and any fields after '?' are
			// ignored, so the whole fixed field set comes back, while the Graph API returns only
			// the fields asked for.
			string path = query.Split('?')[0].Trim('/');
			if (path == "me")
				Call(callback, null, new Dictionary<string, object>
				{
					{ "id", me[0] }, { "first_name", me[1] }, { "last_name", me[2] }, { "gender", me[3] },
					{ "email", "standin.user@example.com" }, { "token_for_business", "standin-business-" + me[0] },
					{ "invitable_friends", new Dictionary<string, object> { { "data", invitable.Select(Friend).ToList<object>() } } },
				});
			else if (path == "me/friends")
				Call(callback, null, new Dictionary<string, object>
				{
					{ "data", friends.Select(Friend).ToList<object>() },
					{ "summary", new Dictionary<string, object> { { "total_count", friends.Length } } },
				});
			else
				Call(callback, "Unsupported Graph path: " + path, null);
		}

		static object Friend(string[] f)
		{
			string server = Environment.GetEnvironmentVariable("CAPSA_SERVER_URL") ?? "http://127.0.0.1:18080/";
			return new Dictionary<string, object>
			{
				{ "id", f[0] }, { "name", f[1] + " " + f[2] }, { "last_name", f[2] }, { "gender", f[3] },
				{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "is_silhouette", false }, { "url", server.TrimEnd('/') + "/fb/picture/" + f[0] } } } } },
			};
		}

		/// <summary>
		/// The message, filters, exclusions, maximum, data and title are all ignored.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Call(callback, "Not logged in", null);
				return;
			}
			requestCount++;
			Call(callback, null, new Dictionary<string, object> { { "request", "9000000000" + requestCount }, { "to", string.Join(",", to ?? new string[0]) } });
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Call(callback, null, new Dictionary<string, object> { { "postId", me[0] + "_" + (++requestCount) } });
		}

		static void Call<T>(FacebookDelegate<T> callback, string error, Dictionary<string, object> raw) where T : IResult
		{
			if (callback == null)
				return;
			var r = new Result { Error = error, RawResult = raw == null ? "{\"error\":" + Json.Serialize(error) + "}" : Json.Serialize(raw) };
			callback((T)(IResult)r);
		}
	}
}
