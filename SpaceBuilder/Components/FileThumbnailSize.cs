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
        FullSize
    }
}
