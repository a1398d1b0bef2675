using System;

namespace TunyNet.ImageMetadata.Exif
{
    /// <summary>
    /// Exif 目录：相机写入的拍摄信息（IFD0 和 Exif 子IFD 的标签）
    /// The Exif directory: what the camera wrote about the shot (the tags of IFD0 and the Exif
    /// sub-IFD).
    /// </summary>
    [Serializable]
    public class ExifDirectory : Directory
    {
        public override string Name
        {
            get { return "Exif"; }
        }
    }
}
