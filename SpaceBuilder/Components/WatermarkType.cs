namespace SpaceBuilder.Components
{
    /// <summary>
    /// 水印的类型
    /// The kind of watermark put on uploaded images.
    /// </summary>
    public enum WatermarkType
    {
        None,
        Text,
        Image
    }
}
