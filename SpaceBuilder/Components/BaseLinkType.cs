namespace SpaceBuilder.Components
{
    /// <summary>
    /// 链接的类型：文字或图像
    /// What a link shows: text or a picture.
    /// </summary>
    public enum BaseLinkType
    {
        /// <summary>文字链接 A text link</summary>
        Text = 0,
        /// <summary>图像链接 A picture link</summary>
        Image = 1,
        ImageLink = Image,
        Picture = Image
    }
}
