/*
 * Numeric codes for vCard phone number kinds, starting at 100 and increasing by one.
 */
namespace SpaceBuilder.VCards.Items
{
	/// <summary>
	/// VCard 电话号码类型
	/// </summary>
	public enum PhoneNumberType{
		Work=100,
		Home=101,
		Fax=102,
		Pager=103,
		Voice=104,
		BBS=105,
		MODEM=106,
		ISDN=107,
		Cellular=108,
		Messaging=109,
		Video=110,
		Car=111,
		PCS=112
	}
}
