namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// ЛсдБЪеВиЪ§ОнТЫЧЉД§DIGGРраЭ
	/// </summary>
	public enum SortUserBookmarksBy
	{
		/// <summary>
		/// Ъ§ОнПтЕФЕкЖўСаЪЙгУ IDENTITY ПЩздЖЏдіМгЕФжЕЃЈЩ§РЬЫГађЃЉ
		/// </summary>
		CreateDate = 1
		,
		/// <summary>
		/// ЛсдБЦРЗж
		/// </summary>
		Rate = 11
	}
}
