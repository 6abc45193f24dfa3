// Stand-in for the native Android soft keyboard plugin that the chat inputs read (ChatPopup,
// ChattingView). Open shows an empty keyboard; the Player's `type keyboard TEXT` (through
// EngineHost.Keyboard) types the text into the open keyboard and presses done. Text is cut to the
// maximum length.
using UnityEngine;

public static class AndroidKeyboard
{
	private static string _text = string.Empty;
	private static int _maxLength;
	private static bool _isOpen;

	static AndroidKeyboard()
	{
		EngineHost.Keyboard = Typed;
	}

	public static string Text
	{
		get { return _text; }
		set
		{
			_text = value ?? string.Empty;
			if (_maxLength > 0 && _text.Length > _maxLength)
			{
				_text = _text.Substring(0, _maxLength);
			}
		}
	}

	public static bool IsDone { get; private set; }

	public static bool IsCanceled { get; private set; }

	public static void Open()
	{
		_isOpen = true;
		_text = string.Empty;
		IsDone = false;
		IsCanceled = false;
	}

	public static void Close()
	{
		_isOpen = false;
	}

	/// <summary>
	/// The limit comes as text, e.g. "72".
	/// </summary>
	public static void SetMaxLength(string maxLength)
	{
		_maxLength = int.Parse(maxLength);
		Text = _text;
	}

	static bool Typed(string text)
	{
		if (!_isOpen)
		{
			return false;
		}
		Text = text;
		IsDone = true;
		return true;
	}
}
