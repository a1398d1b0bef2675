namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// жЇГжЗДжЇРраЭ
	/// </summary>
	public enum VoteType
	{
		/// <summary>
		/// --ШЋВП--
		/// </summary>
		All = -1,
		/// <summary>
		/// жЇГж
		/// </summary>
		Backer = 1,
		/// <summary>
		/// ЗДжЇ
		/// </summary>
		Dissenter = 2
	}
}
