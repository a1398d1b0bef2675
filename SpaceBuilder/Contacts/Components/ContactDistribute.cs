namespace SpaceBuilder.Contacts.Components
{
	/// <summary>
	/// 联系人所属范畴定义
	/// </summary>
	public enum ContactDistribute
	{
		/// <summary>
		/// 所有联系人
		/// </summary>
		All = 0,
		
		/// <summary>
		/// 注册联系人
		/// </summary>
		Inside = 1,
		
		/// <summary>
		/// 非注册联系人
		/// </summary>
		Outside = 2
		
	}//enum ContactDistribute
}//namespace
