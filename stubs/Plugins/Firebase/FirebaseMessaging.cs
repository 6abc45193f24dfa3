// Stand-in for Firebase Cloud Messaging (Firebase.Messaging), as on a device without Google's push
// service: no token is ever received; topic subscriptions are kept in a set.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }

		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}
	}

	public static class FirebaseMessaging
	{
		static readonly HashSet<string> topics = new HashSet<string>();

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		public static Task Subscribe(string topic)
		{
			topics.Add(topic);
			return Task.CompletedTask;
		}

		public static Task Unsubscribe(string topic)
		{
			topics.Remove(topic);
			return Task.CompletedTask;
		}
	}
}
