// Stand-in for UniWebView 2 (a native web view component): nothing is drawn or fetched. It keeps the
// address it shows (for an HTML string, the first absolute address in it, the page that HTML opens),
// reports the load as complete on the next frame, and passes on the messages the page would send
// ("uniwebview://path?key=value", given to ReceiveMessageFromPage).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public struct UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }

	public UniWebViewMessage(string rawMessage) : this()
	{
		this.rawMessage = rawMessage;
		args = new Dictionary<string, string>();
		int s = rawMessage.IndexOf("://", StringComparison.Ordinal);
		scheme = s < 0 ? string.Empty : rawMessage.Substring(0, s);
		string rest = s < 0 ? rawMessage : rawMessage.Substring(s + 3);
		int q = rest.IndexOf('?');
		path = Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q));
		if (q >= 0)
			foreach (var pair in rest.Substring(q + 1).Split('&'))
			{
				int e = pair.IndexOf('=');
				if (e > 0)
					args[Uri.UnescapeDataString(pair.Substring(0, e))] = Uri.UnescapeDataString(pair.Substring(e + 1));
			}
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event ReceivedMessageDelegate OnReceivedMessage;
	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string currentUrl { get; private set; }
	public bool Shown { get; private set; }
	public UniWebViewEdgeInsets insets { get; private set; }
	public string LastJavaScript { get; private set; }
	bool loading;

	public void SetShowSpinnerWhenLoading(bool show)
	{
	}

	/// <summary>
	/// Empty in this stub, unlike UniWebView, which clears the web view's cache.
	/// </summary>
	public void CleanCache()
	{
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		var m = Regex.Match(htmlString ?? string.Empty, @"https?://[^\s""'<>]+");
		currentUrl = m.Success ? m.Value : baseUrl;
		loading = true;
	}

	public void Show()
	{
		Shown = true;
		// Always asks for the landscape insets, whereas UniWebView passes the current screen
		// orientation.
		if (InsetsForScreenOreitation != null)
			insets = InsetsForScreenOreitation(this, UniWebViewOrientation.LandScape);
	}

	public void Hide()
	{
		Shown = false;
	}

	/// <summary>
	/// This stub only records the script, while UniWebView runs it in the page.
	/// </summary>
	public void EvaluatingJavaScript(string javaScript)
	{
		LastJavaScript = javaScript;
	}

	/// <summary>A message the page sends, e.g. "uniwebview://close".</summary>
	public void ReceiveMessageFromPage(string rawMessage)
	{
		if (OnReceivedMessage != null)
			OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
	}

	/// <summary>
	/// Always reports success, whereas UniWebView reports a failed load with its error message.
	/// </summary>
	void Update()
	{
		if (!loading)
			return;
		loading = false;
		if (OnLoadComplete != null)
			OnLoadComplete(this, true, null);
	}
}
