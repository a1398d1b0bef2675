namespace SpaceBuilder.Contacts
{
	/// <summary>
	/// 系统中联系人字段映射CSV的枚举。
	/// </summary>
	public enum ContactItemMappedCSV
	{
		/// <summary>
		/// 姓名-新规则（姓）
		/// </summary>
		New_DisplayName_Lastname = 11,
		
		/// <summary>
		/// 姓名-新规则（名）
		/// </summary>
		New_DisplayName_Firstname = 12,
		
		/// <summary>
		/// 昵称
		/// </summary>
		Nickname = 13,
		
		/// <summary>
		/// 生日
		/// </summary>
		Birthday = 14,
		
		/// <summary>
		/// 性别
		/// </summary>
		Gender = 15,
		
		/// <summary>
		/// 常用电邮
		/// </summary>
		PersonEmail = 21,
		
		/// <summary>
		/// 移动电话
		/// </summary>
		Mobile = 31,
		
		/// <summary>
		/// 家庭电话
		/// </summary>
		HomeTel = 32,
		
		/// <summary>
		/// 家庭传真
		/// </summary>
		HomeFax = 33,
		
		
		/// <summary>
		/// 地区-新规则（国家）
		/// </summary>
		New_PersonArea_Country = 41,
		
		/// <summary>
		/// 地区-新规则（省份）
		/// </summary>
		New_PersonArea_Province = 42,
		
		/// <summary>
		/// 地区-新规则（城市）
		/// </summary>
		New_PersonArea_City = 43,
		
		/// <summary>
		/// 家庭地址
		/// </summary>
		PersonAddress = 44,
		
		/// <summary>
		/// 家庭邮编
		/// </summary>
		PersonPostcode = 45,
		
		/// <summary>
		/// 个人网页
		/// </summary>
		PersonWebAddress = 51,
		
		/// <summary>
		/// 职位
		/// </summary>
		Title = 111,
		
		/// <summary>
		/// 公司
		/// </summary>
		CompanyName = 112,
		
		/// <summary>
		/// 办公电话
		/// </summary>
		WorkTel = 121,
		
		/// <summary>
		/// 公司传真
		/// </summary>
		CompanyFax = 122,
		
		/// <summary>
		/// 工作地区-新规则（国家）
		/// </summary>
		New_CompanyArea_Country = 131,
		
		/// <summary>
		/// 工作地区-新规则（省份）
		/// </summary>
		New_CompanyArea_Province = 132,
		
		/// <summary>
		/// 工作地区-新规则（城市）
		/// </summary>
		New_CompanyArea_City = 133,
		
		/// <summary>
		/// 工作地址
		/// </summary>
		CompanyAddress = 134,
		
		/// <summary>
		/// 工作邮编
		/// </summary>
		CompanyPostcode = 135,
		
		/// <summary>
		/// 公司网页
		/// </summary>
		CompanyWebAddress = 141,
		
		/// <summary>
		/// 其他-备注
		/// </summary>
		Remark = 211
	}
}
