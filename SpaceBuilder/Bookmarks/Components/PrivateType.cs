namespace SpaceBuilder.Bookmarks.Components
{
	/// <summary>
	/// ИНВиРраЭ
	/// </summary>
	public enum PrivateType
	{
		/// <summary>
		/// --ШЋВП--
		/// </summary>
		All = -1,
		/// <summary>
		/// ЙЋПЊ
		/// </summary>
		Public = 0,
		/// <summary>
		/// Private is 1 and Public 0; All (-1) serves only as a filter value, never as a stored
		/// setting.
		/// </summary>
		Private = 1
	}
}
