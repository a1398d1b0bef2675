namespace SpaceBuilder.VCards.Items
{
	/// <summary>
	/// VCard 地址类型
	/// </summary>
	public enum AddressType{
		/// <summary>
		/// Values start at 100, so they are never 0.
		/// </summary>
		Work=100,
		Home=101,
		Domestic=102,
		International=103,
		Postal=104,
		Parcel=105
	}
}
