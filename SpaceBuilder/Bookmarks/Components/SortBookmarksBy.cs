namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// РЉеЙЪеВиЪ§ОнРраЭ
	/// </summary>
	public enum SortBookmarksBy
	{
		/// <summary>
		/// Ъ§ОнПтЕФЕкЖўСаЪЙгУ IDENTITY ПЩздЖЏдіМгЕФжЕЃЈЩ§РЬЫГађЃЉ
		/// </summary>
		CreateDate = 1
		,
		/// <summary>
		/// ЪеВиШЫЪ§
		/// </summary>
		UserCount = 11,
		/// <summary>
		/// ЕуЛїДЮЪ§
		/// </summary>
		HitTimes = 21,
		/// <summary>
		/// ЕуЛїДЮЪ§(НќШеДПРлМЦЕуЛїДЮЪ§)
		/// </summary>
		DayHitTimes = 22,
		/// <summary>
		/// ЕуЛїДЮЪ§(НќжмДПРлМЦЕуЛїДЮЪ§)
		/// </summary>
		WeekHitTimes = 23,
		/// <summary>
		/// ЦРТлЪ§
		/// </summary>
		CommentCount = 31,
		/// <summary>
		/// жЇГжШЫЪ§
		/// </summary>
		BackerCount = 41
	}
}
