/// <summary>
/// Wrapper of the native Android soft keyboard used by the chat input. Stands in for the native
/// keyboard plugin, which this build does not have: opening it shows nothing, so it never reports
/// done or canceled, and Text keeps the last text (cut to the maximum length).
/// </summary>
public static class AndroidKeyboard
{
	private static string _text = string.Empty;
	private static int _maxLength;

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
		IsDone = false;
		IsCanceled = false;
	}

	public static void Close()
	{
	}

	/// <summary>
	/// The limit comes as text, e.g. "72".
	/// </summary>
	public static void SetMaxLength(string maxLength)
	{
		_maxLength = int.Parse(maxLength);
		Text = _text;
	}
}
