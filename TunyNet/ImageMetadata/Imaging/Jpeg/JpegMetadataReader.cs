using System;
using System.IO;
using TunyNet.ImageMetadata.Exif;
using Extractor = MetadataExtractor;

namespace TunyNet.ImageMetadata.Imaging.Jpeg
{
    /// <summary>
    /// 读取 JPEG 图片的元数据（由 MetadataExtractor 包读取），读完后流回到原来的位置
    /// Reads a JPEG image's metadata through the MetadataExtractor package; the stream is put back
    /// where it was.
    /// </summary>
    public static class JpegMetadataReader
    {
        public static Metadata ReadMetadata(Stream stream)
        {
            long position = stream.Position;
            try
            {
                Metadata metadata = new Metadata();
                foreach (Extractor.Directory directory in Extractor.Formats.Jpeg.JpegMetadataReader.ReadMetadata(stream))
                {
                    // IFD0 和 Exif 子IFD 的标签放入 Exif 目录 The tags of IFD0 and the Exif sub-IFD go to the Exif directory
                    if (directory is Extractor.Formats.Exif.ExifIfd0Directory || directory is Extractor.Formats.Exif.ExifSubIfdDirectory)
                    {
                        Directory exif = metadata.GetDirectory(typeof(ExifDirectory));
                        foreach (Extractor.Tag tag in directory.Tags)
                            exif.SetDescription(tag.Type, tag.Name, tag.Description);
                    }
                }
                return metadata;
            }
            finally
            {
                stream.Position = position;
            }
        }
    }
}
