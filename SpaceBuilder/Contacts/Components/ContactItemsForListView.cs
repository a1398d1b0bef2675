namespace SpaceBuilder.Contacts.Components
{
	/// <summary>
	/// 联系人显示在公共联系人列表中的项目
	/// </summary>
	public enum ContactItemsForListView
	{
		/// <summary>姓名</summary>
		DisplayName=11,
		
		/// <summary>昵称</summary>
		Nickname=13,
		
		/// <summary>性别</summary>
		Gender=15,
		
		
		/// <summary>常用电邮</summary>
		PersonEmail=21,
		
		
		/// <summary>移动电话</summary>
		Mobile=31,

		/// <summary>家庭电话</summary>
		HomeTel=32,

		
		/// <summary>即时消息</summary>
		IM=41,
		
		/// <summary>職位</summary>
		Title=111,
		
		/// <summary>公司</summary>
		CompanyName=112,
		
		/// <summary>办公电话</summary>
		WorkTel=121,
		
		
		/// <summary>标签</summary>
		Tag=211
	}//enum ContactItemsForListView
}//namespace
