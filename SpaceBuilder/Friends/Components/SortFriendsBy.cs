namespace SpaceBuilder.Friends.Components
{
	/// <summary>
	/// 好友列表排序方式。
	/// </summary>
	public enum SortFriendsBy
	{
		/// <summary>
		/// 添加时间。
		/// </summary>
		CreateDate = 21,
		
		/// <summary>
		/// 亲密度。
		/// </summary>
		Friendliness = 31
	}
}//namespace
