/*
 * Serves one weblog attachment over HTTP. The AttachmentID from the request selects the
 * attachment's metadata, and the weblog attachment settings load the content from that metadata.
 * The bytes are copied straight into the response, and anything not found ends as a 404.
 */
using System;
using System.Web;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 博客的附件（Blogs/Attachment.ashx，BlogUrls.DownloadPostAttachment），从博客的附件设置所说的存储处读取
    /// A weblog's attachment (Blogs/Attachment.ashx, BlogUrls.DownloadPostAttachment), read from
    /// where the weblogs' attachment settings keep it. Query string: ApplicationKey, AttachmentID.
    /// </summary>
    public class AttachmentHandler : IHttpHandler
    {
        /// <summary>
        /// True lets ASP.NET reuse one instance across requests; this handler keeps no fields, so
        /// each request stands alone.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            int attachmentID;
            // A missing or non-numeric AttachmentID leaves attachmentID at 0, which is passed on
            // to the lookup as is.
            int.TryParse(context.Request["AttachmentID"], out attachmentID);
            PostAttachmentMetaData metaData = PostAttachments.GetPostAttachtmentMetaData(attachmentID, ApplicationType.Weblog);
            PostAttachment attachment = metaData == null ? null : WeblogConfiguration.Instance().AttachmentSettings.GetAttachment(metaData);
            if (attachment == null || attachment.Content == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = attachment.ContentType;
            context.Response.AddHeader("Content-Disposition", "inline; filename=" + HttpUtility.UrlPathEncode(attachment.FriendlyFileName));
            attachment.Content.CopyTo(context.Response.OutputStream);
        }
    }
}
