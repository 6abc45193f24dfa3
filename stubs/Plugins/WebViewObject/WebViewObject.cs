// Stand-in for the unity-webview plugin's WebViewObject, in the project's build (the "don't show
// today" toggle: ShowTodayToggle and the label argument of Init). Nothing is drawn or fetched: it
// keeps the address, reports it loaded on the next frame, and passes on what the page would send to
// the game (CallFromJS); a tap on the shown today toggle sends "dontshowtoday".
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> onJS, onError, onLoaded;
	string pendingLoad;

	public string Url { get; private set; }
	public string TodayLabel { get; private set; }
	public bool Visible { get; private set; }
	public bool TodayToggleShown { get; private set; }
	public string LastJavaScript { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string todayLabel = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
	{
		onJS = cb;
		onError = err;
		onLoaded = ld;
		TodayLabel = todayLabel;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
	}

	public void ShowTodayToggle(bool show)
	{
		TodayToggleShown = show;
	}

	public void LoadURL(string url)
	{
		Url = url;
		pendingLoad = url;
	}

	public void EvaluateJS(string js)
	{
		LastJavaScript = js;
	}

	/// <summary>A message the page sends to the game.</summary>
	public void CallFromJS(string message)
	{
		if (onJS != null)
			onJS(message);
	}

	public void ClickTodayToggle()
	{
		if (TodayToggleShown)
			CallFromJS("dontshowtoday");
	}

	void Update()
	{
		if (pendingLoad == null)
			return;
		string url = pendingLoad;
		pendingLoad = null;
		if (onLoaded != null)
			onLoaded(url);
	}
}
