namespace SpaceBuilder.Friends.Components
{
	/// <summary>
	/// 亲密度。
	/// </summary>
	/// <remarks>
	/// 用户对这个人的亲密度；用于排序和搜索（筛选）。
	/// 
	/// 亲密度可以按用户手动设定，没设定则是NotSet（FriendNotSet）；
	/// 用户也可以设定一个“只认识”（FriendAcquaintance）；
	/// 其他亲密度程度则通过与数据库中的进出入记录等数据库统计结果自动判断（区间数值表示）。
	/// 
	/// 通过自动判断可以全部都成为数值，然后其排序可按数值顺序；
	/// 没有每过一个档次后产生一个细小变化，直到下一个档次为止而影响排序。
	/// 
	/// 同时可以通过划分区间来减少影响，两次每次10分的访问可按互动方便相隔宜远，很容易影响符合条件的（密友）数值累计内容。
	/// 
	/// 自动判断会在下次操作后自动生效；设定了以后亲密度不再自动判断。
	/// </remarks>
	public enum Friendliness
	{
		/// <summary>
		/// 自动判断
		/// </summary>
		NotSet=-1,
		
		/// <summary>
		/// 密友
		/// </summary>
		BosomFriend=0,
		
		/// <summary>
		/// 好友
		/// </summary>
		GoodFriend=1,
		
		/// <summary>
		/// 朋友
		/// </summary>
		Friend=2,
		
		/// <summary>
		/// 熟人
		/// </summary>
		Acquaintance=4,

		/// <summary>
		/// 只认识
		/// </summary>
		WithoutMeet=8,
		
		/// <summary>
		/// 第一层
		/// </summary>
		Degree1=10,
		
		/// <summary>
		/// 第二层
		/// </summary>
		Degree2=20,
		
		/// <summary>
		/// 第三层
		/// </summary>
		Degree3=30,
		
		/// <summary>
		/// 第三层亚层
		/// </summary>
		Degree31=31,
		
		/// <summary>
		/// 第四层
		/// </summary>
		Degree4=40,
		
		/// <summary>
		/// 第五层
		/// </summary>
		Degree5=50,

		/// <summary>
		/// 第六层
		/// </summary>
		Degree6=60,
		
		/// <summary>
		/// 第六层亚层
		/// </summary>
		Degree61=61,

		/// <summary>
		/// 自己一个人
		/// </summary>
		Yourself=-2,

		/// <summary>
		/// 所有亲密度
		/// </summary>
		All=99
		
	}//enum Friendliness
}//namespace
