namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// 控制活动信息呈现模式：Home; Member
    /// </summary>
    public enum EventShowMode
    {
        /// <summary>
        /// 展现主页
        /// </summary>
        Home = 1,
        
        /// <summary>
        /// 展现成员
        /// </summary>
        Member = 2,
        
        /// <summary>
        /// 展现相册
        /// </summary>
        Photo = 3,

        ////*****以下方式与成员Member属于平行关系***///
        /// <summary>
        /// 留言
        /// </summary>
        PostFeedback = 11,

        /// <summary>
        /// 报名
        /// </summary>
        SignUp = 12,

        /// <summary>
        /// 上传图片
        /// </summary>
        UploadPhoto = 13
    }

}
