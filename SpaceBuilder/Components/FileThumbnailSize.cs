namespace SpaceBuilder.Components
{
    /// <summary>
    /// 附件预览图的大小
    /// The size of an attachment's preview image.
    /// </summary>
    public enum FileThumbnailSize
    {
        Small,
        Medium,
        FullSize,

        /// <summary>
        /// 100像素见方的预览图
        /// A preview of 100 pixels square.
        /// </summary>
        Size_100px
    }
}
