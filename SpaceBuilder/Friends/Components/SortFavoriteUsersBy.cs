namespace SpaceBuilder.Friends.Components
{
	/// <summary>
	/// 关注用户排序方式。
	/// </summary>
	public enum SortFavoriteUsersBy
	{
		/// <summary>
		/// 添加时间
		/// </summary>
		CreateDate = 21
	}
}//namespace
