/*
 * HTTP handler that writes an RSD document describing one weblog's MetaWeblog API endpoint, so
 * blog clients can find where to post. The weblog is looked up by the context's application key
 * first, then by a positive SectionID query value; if neither lookup resolves, nothing is written.
 */
using System.Web;
using System.Xml;

using SpaceBuilder.Blogs.Configuration;
using TunyNet.Utils;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Components;
using TunyNet.Caching;

namespace SpaceBuilder.Blogs.Components {
	public class RSDHandler : IHttpHandler {
		public void ProcessRequest(HttpContext context) {
			Weblog weblog = null;

			SBContext ab = SBContext.Current;
			if (!ValueHelper.IsNullOrEmpty(ab.ApplicationKey)) {
				weblog = Weblogs.GetWeblog(ab.ApplicationKey);
			}
			// The ID lookup uses the permission-checked overload, so a weblog the current user may
			// not view also ends the request with an empty response.
			if (weblog == null && ab.GetIntFromQueryString("SectionID", -1) > 0) {
				weblog = Weblogs.GetWeblog(ab.GetIntFromQueryString("SectionID", -1));
			}

			if (weblog == null) return;

			context.Response.ContentType = "text/xml";

			// The writer goes straight to the response stream in UTF-8, and Close flushes it.
			XmlTextWriter xtw = new XmlTextWriter(context.Response.OutputStream, System.Text.Encoding.UTF8);
			xtw.WriteStartElement("rsd");
			xtw.WriteAttributeString("version", "1.0");
			xtw.WriteStartElement("service");
			xtw.WriteElementString("engineName", "Metaweblog API");
			xtw.WriteElementString("engineLink", "http://engine.example");
			xtw.WriteElementString("homePageLink", WebUtils.FullPath(UserUrls.Instance().BlogHome(weblog.ApplicationKey)));
			xtw.WriteStartElement("apis");
			xtw.WriteStartElement("api");
			xtw.WriteAttributeString("name", "MetaWeblog");
			xtw.WriteAttributeString("blogID", weblog.SectionID.ToString());
			xtw.WriteAttributeString("preferred", "true");
			xtw.WriteAttributeString("apiLink", WebUtils.FullPath(BlogUrls.Instance().MetaBlog(weblog.ApplicationKey)));
			// These three end calls close api, apis and service in that order; the rsd root has no
			// explicit end call.
			xtw.WriteEndElement();
			xtw.WriteEndElement();
			xtw.WriteEndElement();
			xtw.Close();
		}

		public bool IsReusable {
			get {
				// Returning false tells ASP.NET not to reuse one handler instance across requests.
				return false;
			}
		}
	}
}
