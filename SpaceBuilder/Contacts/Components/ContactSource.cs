namespace SpaceBuilder.Contacts.Components
{
	/// <summary>
	/// 联系人来源
	/// </summary>
	public enum ContactSource
	{
		/// <summary>单独创建</summary>
		SingleCreate = 0,
		
		/// <summary>从VCard导入</summary>
		ImportFromVCard = 1,
		
		/// <summary>从CSV导入</summary>
		ImportFromCSV = 2
	}//enum ContactSource
}//namespace
