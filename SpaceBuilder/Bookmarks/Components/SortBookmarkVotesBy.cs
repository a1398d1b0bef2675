namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// РЉеЙжЇГжМђЗДжЇШЫЪ§ОнРраЭ
	/// </summary>
	public enum SortBookmarkVotesBy
	{
		/// <summary>
		/// Ъ§ОнПтЕФЕкЖўСаЪЙгУ IDENTITY ПЩздЖЏдіМгЕФжЕЃЈЩ§РЬЫГађЃЉ
		/// </summary>
		CreateDate = 1
	}
}
