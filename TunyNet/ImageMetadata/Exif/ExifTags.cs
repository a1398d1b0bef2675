namespace TunyNet.ImageMetadata.Exif
{
    /// <summary>
    /// Exif 标签的类型（编号）
    /// The types (numbers) of Exif tags.
    /// </summary>
    public enum ExifTags
    {
        Model = 0x0110,
        ExposureTime = 0x829A,
        DateTimeOriginal = 0x9003,
        ApertureValue = 0x9202,
        Flash = 0x9209,
        FocalLength = 0x920A
    }
}
