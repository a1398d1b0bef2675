/*
 * Gives a file name's MIME type by its extension, matched without regard to case, so ".JPG" finds
 * ".jpg"; unknown or missing extensions give application/octet-stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TunyNet.Utils
{
    /// <summary>
    /// 文件扩展名到 MIME 类型的映射
    /// The MIME type of a file name, by its extension.
    /// </summary>
    public static class MimeMap
    {
        private static readonly Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".gif", "image/gif" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" },
            { ".bmp", "image/bmp" }, { ".txt", "text/plain" }, { ".htm", "text/html" }, { ".html", "text/html" },
            { ".pdf", "application/pdf" }, { ".zip", "application/zip" }, { ".doc", "application/msword" },
            { ".xls", "application/vnd.ms-excel" }, { ".mp3", "audio/mpeg" }, { ".swf", "application/x-shockwave-flash" }
        };

        public static string GetMapping(string fileName)
        {
            string mapping;
            // Path.GetExtension keeps the dot and takes only the last extension, so "a.tar.zip"
            // looks up ".zip"; a null name counts as empty, has no extension and gets the
            // fallback.
            return map.TryGetValue(Path.GetExtension(fileName ?? string.Empty), out mapping) ? mapping : "application/octet-stream";
        }
    }
}
