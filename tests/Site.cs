using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace SpaceBuilder.Tests
{
    /// <summary>
    /// A browser's part over HTTP against the started site (start.sh): cookies, redirects, and the
    /// postbacks of Web Forms pages.
    /// </summary>
    public class Site
    {
        public static readonly string BaseUrl = "http://127.0.0.1:" + File.ReadAllLines(Path.Combine(Root, "site.conf"))
            .First(l => l.StartsWith("HTTP_PORT=")).Substring("HTTP_PORT=".Length) + "/";

        public static string Root
        {
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..")); }
        }

        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient client;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
        }

        public HttpStatusCode Status { get; private set; }
        public Uri Url { get; private set; }
        public string Html { get; private set; }

        public string Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(BaseUrl), path)));
        }

        /// <summary>
        /// Posts the current page's form back: the fields a browser posts, the given values (by the
        /// end of each field's name) and the button or link button that was pressed.
        /// </summary>
        public string PostBack(string button, params string[] values)
        {
            Dictionary<string, string> form = Form(values);
            if (Regex.IsMatch(Html, "name=\"[^\"]*\\$" + Regex.Escape(button) + "\""))
            {
                string buttonName = FieldName(button);
                form[buttonName] = "";
                // an image button posts where it was clicked
                if (Regex.IsMatch(Html, "<input[^>]*type=\"image\"[^>]*name=\"" + Regex.Escape(buttonName) + "\""))
                    form[buttonName + ".x"] = form[buttonName + ".y"] = "1";
            }
            else
                form["__EVENTTARGET"] = Target(button);
            return Post(form);
        }

        /// <summary>
        /// Posts the current page's form back as a browser does for a link button, a pager or a
        /// list that posts back when changed: the control whose name ends with $target raises its
        /// event with the argument.
        /// </summary>
        public string PostBackEvent(string target, string argument, params string[] values)
        {
            Dictionary<string, string> form = Form(values);
            form["__EVENTTARGET"] = Target(target);
            form["__EVENTARGUMENT"] = argument;
            return Post(form);
        }

        /// <summary>
        /// The fields a browser posts: hidden, text and password fields, checked boxes, the
        /// selected options and the text areas; then the given values (by the end of each
        /// field's name; null unticks a box).
        /// </summary>
        private Dictionary<string, string> Form(string[] values)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                string name = Attribute(m.Value, "name"), type = Attribute(m.Value, "type");
                if (name == null || m.Value.Contains("disabled="))
                    continue;
                if (type == "hidden" || type == "text" || type == "password")
                    form[name] = WebUtility.HtmlDecode(Attribute(m.Value, "value") ?? "");
                else if ((type == "radio" || type == "checkbox") && m.Value.Contains("checked="))
                    form[name] = WebUtility.HtmlDecode(Attribute(m.Value, "value") ?? "on");
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(m.Groups[3].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success)
                    option = Regex.Match(m.Groups[3].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (option.Success && !m.Groups[2].Value.Contains("multiple") && !m.Groups[2].Value.Contains("disabled="))
                    form[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
            }
            foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
            // a null value leaves the field out, as a box a browser posts unticked
            for (int i = 0; i < values.Length; i += 2)
                if (values[i + 1] == null)
                    form.Remove(FieldName(values[i]));
                else
                    form[FieldName(values[i])] = values[i + 1];
            return form;
        }

        /// <summary>The name a postback script gives the control whose name ends with $id, else its field's name.</summary>
        private string Target(string id)
        {
            Match m = Regex.Match(Html, "__doPostBack\\((?:&#39;|')([^&']*\\$" + Regex.Escape(id) + ")(?:&#39;|')");
            return m.Success ? m.Groups[1].Value : FieldName(id);
        }

        private string Post(Dictionary<string, string> form)
        {
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(Url, action));
            request.Content = new FormUrlEncodedContent(form);
            return Send(request);
        }

        /// <summary>
        /// Posts the current page's form back as PostBack does, in a multipart form with a file
        /// (of the content type its extension names) in the file field whose name ends with $fileField.
        /// </summary>
        public string PostBackFile(string button, string fileField, string fileName, byte[] content, params string[] values)
        {
            Dictionary<string, string> form = Form(values);
            form[FieldName(button)] = "";
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in form)
                multipart.Add(new StringContent(field.Value), field.Key);
            ByteArrayContent file = new ByteArrayContent(content);
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(System.Web.MimeMapping.GetMimeMapping(fileName));
            multipart.Add(file, FieldName(fileField), fileName);
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(Url, action));
            request.Content = multipart;
            return Send(request);
        }

        /// <summary>The full name of the page's field whose name ends with $id.</summary>
        public string FieldName(string id)
        {
            Match m = Regex.Match(Html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            Assert(m.Success, "no field " + id);
            return m.Groups[1].Value;
        }

        public string Cookie(string name)
        {
            Cookie cookie = Cookies.GetCookies(new Uri(BaseUrl))[name];
            return cookie == null ? null : cookie.Value;
        }

        /// <summary>Signs in through the console's sign-in page (or the one given, with its ReturnUrl), reading the verify code's cookie.</summary>
        public string SignIn(string userName, string password, string loginPage = "Manage/Login.aspx")
        {
            Get(loginPage);
            string image = WebUtility.HtmlDecode(Regex.Match(Html, "<img[^>]*src=\"([^\"]*VerifyCodeImage[^\"]*)\"").Groups[1].Value);
            Send(new HttpRequestMessage(HttpMethod.Get, new Uri(Url, image)));
            string code = Cookie("VerifyCode");
            Get(loginPage);
            return PostBack("LoginButton", "Username", userName, "Password", password, "VerifyCode", code);
        }

        private string Send(HttpRequestMessage request)
        {
            HttpResponseMessage response = client.SendAsync(request).Result;
            Status = response.StatusCode;
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }

        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Clicks a LinkButton (or another control that posts back through __doPostBack) whose id
        /// ends with $id: the form's hidden and text fields, the given values, and, when fileField
        /// is given, a file in a multipart form.
        /// </summary>
        public string Click(string id, params string[] values)
        {
            return Click(id, null, null, null, values);
        }

        public string Click(string id, string fileField, string fileName, byte[] content, params string[] values)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                string name = Attribute(m.Value, "name"), type = Attribute(m.Value, "type");
                if (name != null && (type == "hidden" || type == "text" || type == "password"))
                    form[name] = WebUtility.HtmlDecode(Attribute(m.Value, "value") ?? "");
            }
            for (int i = 0; i < values.Length; i += 2)
                form[FieldName(values[i])] = values[i + 1];
            // the first postback of the control, its argument too (a pager's first link is page 2)
            Match target = Regex.Match(Html, "__doPostBack\\(\\\\?(?:'|&#39;)([^'&\\\\]*\\$" + Regex.Escape(id) + ")\\\\?(?:'|&#39;),\\s*\\\\?(?:'|&#39;)([^'&\\\\]*)");
            Assert(target.Success, "no postback of " + id);
            form["__EVENTTARGET"] = target.Groups[1].Value;
            form["__EVENTARGUMENT"] = target.Groups[2].Value;

            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in form)
                multipart.Add(new StringContent(field.Value), field.Key);
            if (fileField != null)
                multipart.Add(new ByteArrayContent(content), FieldName(fileField), fileName);
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(Url, action));
            request.Content = multipart;
            return Send(request);
        }
    }
}
