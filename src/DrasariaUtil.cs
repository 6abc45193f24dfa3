/*
 * Every constant's value is the same text as its own name, so callers pass keys by identifier and
 * a misspelt key fails to compile instead of failing at lookup. The two static classes only group
 * keys; they hold no state and run no code.
 */
namespace DrasariaUtil
{
	/// <summary>
	/// String keys of the POPUPS string table.
	/// </summary>
	public static class PKEY
	{
		public const string DECORATION_RECENT = "DECORATION_RECENT";
		public const string DECORATION_ITEM = "DECORATION_ITEM";
		public const string DECORATION_PET = "DECORATION_PET";
		public const string DECORATION_FOOD = "DECORATION_FOOD";
		public const string DECORATION_GIFT = "DECORATION_GIFT";
		public const string RESTRICT_OK = "RESTRICT_OK";
		public const string TO_ALL = "TO_ALL";
		public const string NEED_FB_SIGNIN = "NEED_FB_SIGNIN";
		public const string FB_SIGNIN_CONTENT = "FB_SIGNIN_CONTENT";
		public const string FB_SIGNIN_WARNING = "FB_SIGNIN_WARNING";
		public const string EXIT_DESC = "EXIT_DESC";
		public const string EXIT_BTN = "EXIT_BTN";
		public const string EXIT_CANCEL = "EXIT_CANCEL";
	}

	/// <summary>
	/// String keys of the NOTIFICATION string table.
	/// </summary>
	public static class NKEY
	{
		/// <summary>
		/// Renaming one of these constants leaves the key text it stands for unchanged, because the
		/// value is a separate literal.
		/// </summary>
		public const string NO_COIN_TO_BUY = "NO_COIN_TO_BUY";
		public const string CONFIRM_BUY_DECO = "CONFIRM_BUY_DECO";
		public const string CONFIRM_BUY_DECO_TO_FRIEND = "CONFIRM_BUY_DECO_TO_FRIEND";
	}
}
