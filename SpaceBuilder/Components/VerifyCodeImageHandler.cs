/*
 * Serves a PNG image of a random code and sets the same code in a response cookie, so the image
 * and the cookie always come from one request. Query values for length and font size are parsed
 * and clamped, and the image size follows from them. Noise dots are painted, then the text, then
 * an optional border. The image is encoded into memory and written out with no-cache headers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 画验证码图片，并把验证码保存到Cookie中（Globals.GetVerifyCodeFromCookie 读取）
    /// Draws the verify code image and keeps its code in a cookie, which
    /// Globals.GetVerifyCodeFromCookie reads. Query string: Length, FontSize, Border, Noise.
    /// </summary>
    public class VerifyCodeImageHandler : IHttpHandler
    {
        // 去掉了容易混淆的字符 Characters that are easy to confuse are left out
        private static readonly string CodeCharacters = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        /// <summary>
        /// Random is not thread-safe, and IsReusable returning true lets one handler instance serve
        /// concurrent requests, so every use below locks it.
        /// </summary>
        private static readonly Random random = new Random();

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            // A missing or non-numeric Length gives 4, then the value is clamped to 1..10, so
            // Length=25 gives 10.
            int length = Math.Min(Math.Max(GetInt(request["Length"], 4), 1), 10);
            int fontSize = Math.Min(Math.Max(GetInt(request["FontSize"], 15), 8), 40);
            bool hasBorder = string.Equals(request["Border"], "true", StringComparison.OrdinalIgnoreCase);
            bool hasNoise = string.Equals(request["Noise"], "true", StringComparison.OrdinalIgnoreCase);

            char[] code = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    code[i] = CodeCharacters[random.Next(CodeCharacters.Length)];
            }
            string verifyCode = new string(code);
            context.Response.Cookies.Add(new HttpCookie(Globals.VerifyCodeCookieName, verifyCode));

            // Width is one font size per character plus a 10-pixel margin, so 4 characters at 15
            // px give a 70 by 30 image.
            int width = length * fontSize + 10;
            int height = fontSize * 2;
            using (Bitmap image = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                if (hasNoise)
                {
                    lock (random)
                    {
                        // The noise is a twentieth of the pixel area, so 70×30 gives 105 silver
                        // dots, painted before the text so the text stays on top.
                        for (int i = 0; i < width * height / 20; i++)
                            image.SetPixel(random.Next(width), random.Next(height), Color.Silver);
                    }
                }
                g.DrawString(verifyCode, font, Brushes.DarkBlue, 5, fontSize / 2);
                if (hasBorder)
                    g.DrawRectangle(Pens.Gray, 0, 0, width - 1, height - 1);

                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Png);
                    // No-cache keeps a browser from showing an earlier image whose code no longer
                    // matches the cookie set by this response.
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    context.Response.ContentType = "image/png";
                    context.Response.BinaryWrite(stream.ToArray());
                }
            }
        }

        private static int GetInt(string value, int defaultValue)
        {
            int result;
            // Null, non-numeric or out-of-range input fails TryParse and yields defaultValue.
            return int.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
