namespace SpaceBuilder.Contacts
{
	/// <summary>
	/// 针对重复联系人的处理方式。
	/// </summary>
	public enum ProcessTypeForContactRepeated
	{
		/// <summary>
		/// 允许重复
		/// </summary>
		AllowRepeat = 1,
		
		/// <summary>
		/// 不保存重复值
		/// </summary>
		NoImportRepeat = 2,
		
		/// <summary>
		/// 更新数据
		/// </summary>
		UpdateRepeat = 3
	}
}
