/// <summary>
/// The CapsaUtilities number and time formats written as extension methods.
/// </summary>
public static class NumberExtensions
{
	public static string ConvertDisplayNumber(this int number)
	{
		return CapsaUtilities.ConvertDisplayNumber(number);
	}

	public static string ConvertDisplayNumberForComma(this int number)
	{
		return CapsaUtilities.ConvertDisplayNumberForComma(number);
	}

	public static string ConvertDisplayNumberForComma(this long number)
	{
		return CapsaUtilities.ConvertDisplayNumberForComma(number);
	}

	public static string TimeLeftToString(this long timeLeft)
	{
		return CapsaUtilities.TimeLeftToString(timeLeft);
	}
}
