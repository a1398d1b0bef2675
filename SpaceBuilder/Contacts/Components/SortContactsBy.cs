namespace SpaceBuilder.Contacts.Components
{
	/// <summary>
	/// 联系人排序方式。
	/// </summary>
	public enum  SortContactsBy
	{
		/// <summary>
		/// 联系人姓名。
		/// </summary>
		DisplayName = 11,
		
		/// <summary>
		/// 注册时间。
		/// </summary>
		CreateDate = 21,
		
		/// <summary>
		/// 亲密度。
		/// </summary>
		Friendliness = 31
		
	}//enum SortContactsBy
}//namespace
