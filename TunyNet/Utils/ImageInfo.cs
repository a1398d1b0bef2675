using System;
using System.Collections.Generic;
using System.IO;
using MetadataExtractor;
using MetadataExtractor.Formats.Bmp;
using MetadataExtractor.Formats.Gif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Png;
using MetadataExtractor.Util;
using Directory = MetadataExtractor.Directory;

namespace TunyNet.Utils
{
    /// <summary>
    /// 从图片内容识别格式、MIME 类型和尺寸（JPEG、GIF、PNG、BMP），由 MetadataExtractor 包读取
    /// Tells an image's format, MIME type and size (JPEG, GIF, PNG, BMP) from its content, read
    /// through the MetadataExtractor package.
    /// </summary>
    public class ImageInfo
    {
        public const int FORMAT_JPEG = 0;
        public const int FORMAT_GIF = 1;
        public const int FORMAT_PNG = 2;
        public const int FORMAT_BMP = 3;

        private static readonly string[] MimeTypes = { "image/jpeg", "image/gif", "image/png", "image/bmp" };

        private Stream stream;
        private int format = -1;
        private int width = 0;
        private int height = 0;
        private bool collectComments = true;
        private List<string> comments = null;

        public ImageInfo(Stream stream)
        {
            this.stream = stream;
        }

        #region 属性 Properties

        /// <summary>
        /// 是否收集 JPEG 图片中的注释
        /// Whether the comments of a JPEG image are collected.
        /// </summary>
        public bool CollectComments
        {
            get { return collectComments; }
            set { collectComments = value; }
        }

        /// <summary>
        /// 图片中的注释，没有收集时为null
        /// The image's comments; null when none were collected.
        /// </summary>
        public string[] Comments
        {
            get { return comments == null ? null : comments.ToArray(); }
        }

        /// <summary>
        /// 格式（FORMAT_JPEG 等），Check 之前为 -1
        /// The format (FORMAT_JPEG and so on); -1 before Check.
        /// </summary>
        public int Format
        {
            get { return format; }
        }

        public string MimeType
        {
            get { return format >= 0 ? MimeTypes[format] : null; }
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        #endregion

        /// <summary>
        /// 读取图片，是支持的格式并且读出了尺寸时返回true
        /// Reads the image; true when it is of a format supported here and its size was read.
        /// </summary>
        public bool Check()
        {
            if (stream == null || !stream.CanSeek)
                return false;
            try
            {
                switch (FileTypeDetector.DetectFileType(stream))
                {
                    case FileType.Jpeg: format = FORMAT_JPEG; break;
                    case FileType.Gif: format = FORMAT_GIF; break;
                    case FileType.Png: format = FORMAT_PNG; break;
                    case FileType.Bmp: format = FORMAT_BMP; break;
                    default: return false;
                }

                foreach (Directory directory in ImageMetadataReader.ReadMetadata(stream))
                {
                    if (directory is JpegDirectory || directory is GifHeaderDirectory || directory is BmpHeaderDirectory
                        || (directory is PngDirectory && ((PngDirectory)directory).GetPngChunkType().Equals(PngChunkType.IHDR)))
                        ReadSize(directory);
                    else if (directory is JpegCommentDirectory && collectComments)
                    {
                        if (comments == null)
                            comments = new List<string>();
                        comments.Add(directory.GetDescription(JpegCommentDirectory.TagComment));
                    }
                }
                return width > 0 && height > 0;
            }
            catch
            {
                return false;
            }
        }

        private void ReadSize(Directory directory)
        {
            // 各格式的宽和高的标签编号不同 Each format numbers its width and height tags its own way
            int widthTag = directory is JpegDirectory ? JpegDirectory.TagImageWidth
                : directory is GifHeaderDirectory ? GifHeaderDirectory.TagImageWidth
                : directory is BmpHeaderDirectory ? BmpHeaderDirectory.TagImageWidth : PngDirectory.TagImageWidth;
            int heightTag = directory is JpegDirectory ? JpegDirectory.TagImageHeight
                : directory is GifHeaderDirectory ? GifHeaderDirectory.TagImageHeight
                : directory is BmpHeaderDirectory ? BmpHeaderDirectory.TagImageHeight : PngDirectory.TagImageHeight;
            directory.TryGetInt32(widthTag, out width);
            directory.TryGetInt32(heightTag, out height);
        }
    }
}
