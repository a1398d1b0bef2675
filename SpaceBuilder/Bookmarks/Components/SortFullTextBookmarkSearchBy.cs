namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// ШЋЮФМьЫїЕФЪеВиЪ§ОнРраЭ
	/// </summary>
	public enum SortFullTextBookmarkSearchBy
	{
		/// <summary>
		/// ЪеВиГѕДДНЈФЊ
		/// </summary>
		CreateDate = 1
		,
		/// <summary>
		/// ИДКЯЖШДМђ
		/// </summary>
		RELEVANCE = 2
	}
}
