namespace SpaceBuilder.Contacts
{
	/// <summary>
	/// CSV类型。
	/// </summary>
	public enum CSVType
	{
		/// <summary>
		/// Outlook CSV
		/// </summary>
		Outlook_CN = 11,
		/// <summary>
		/// OutlookExpress CSV
		/// </summary>
		OutlookExpress_CN = 21
	}
}
