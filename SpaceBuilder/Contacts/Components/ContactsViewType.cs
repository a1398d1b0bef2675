namespace SpaceBuilder.Contacts.Components
{
	/// <summary>
	/// 联系人浏览方式
	/// </summary>
	public enum ContactsViewType
	{
		/// <summary>常规列表</summary>
		CommonList = 1
		
	}//enum ContactsViewType
}//namespace
