namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// РЉеЙЕубкЧЉЖЉетРраЭ
	/// </summary>
	public enum SortBookmarkCommentsBy
	{
		/// <summary>
		/// Ъ§ОнПтЕФЕкЖўСаЪЙгУ IDENTITY ПЩздЖЏдіМгЕФжЕЃЈЩ§РЬЫГађЃЉ
		/// </summary>
		CreateDate = 1
		,
		/// <summary>
		/// жЇГжШЫЪ§
		/// </summary>
		BackerCount = 11
	}
}
