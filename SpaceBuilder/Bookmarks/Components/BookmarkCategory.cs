namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// ЪЕМўРраЭ
	/// </summary>
	public enum BookmarkCategory
	{
		/// <summary>
		/// --ШЋВП--
		/// </summary>
		All = -1,
		/// <summary>
		/// зїеОЪеВа
		/// </summary>
		Site = 11,
		/// <summary>
		/// ЮФеТ
		/// </summary>
		Article = 21,
		/// <summary>
		/// ЭМЦЌ
		/// </summary>
		Photo = 22,
		/// <summary>
		/// гА/ЮФМў
		/// </summary>
		Video = 23,
		/// <summary>
		/// МАЬ§пњСЊМЖ
		/// </summary>
		Audio = 24,
		/// <summary>
		/// FlashеЂгАМУЬх
		/// </summary>
		Flash = 25,
		/// <summary>
		/// гЮПЊ
		/// </summary>
		Game = 51,
		/// <summary>
		/// ЕчзгЪщ
		/// </summary>
		EBook = 61,
		/// <summary>
		/// Product is the only member without a summary; its value 71 keeps the decade grouping,
		/// where sites, media, games, ebooks and products each start a new tens range.
		/// </summary>
		Product = 71
	}
}
