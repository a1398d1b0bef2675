/*
 * Renders a file thread as a HyperLink whose image is the thread's preview picture at the chosen
 * size and whose tooltip is the thread's subject; it can also link to the file's view page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Files.Components;

namespace SpaceBuilder.Files.Controls
{
    /// <summary>
    /// 文件的预览图（按扩展名的图标），ShowNavigateUrl 时链接到文件的页面
    /// A file's preview image, the icon of its extension, linking to the file's page when
    /// ShowNavigateUrl.
    /// </summary>
    public class FileThumbnail : HyperLink
    {
        /// <summary>
        /// While this is null, the control renders nothing at all.
        /// </summary>
        private FileThread thread = null;
        public FileThread Thread
        {
            get { return thread; }
            set { thread = value; }
        }

        private bool showNavigateUrl = true;
        public bool ShowNavigateUrl
        {
            get { return showNavigateUrl; }
            set { showNavigateUrl = value; }
        }

        private FileThumbnailSize thumbnailSize = FileThumbnailSize.FullSize;
        public FileThumbnailSize ThumbnailSize
        {
            get { return thumbnailSize; }
            set { thumbnailSize = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (thread == null)
                return;
            // Image, tooltip and link are worked out at render time, so values set on the control
            // directly are overwritten by the thread's values.
            ImageUrl = FileThread.GetPreviewImageUrl(thread, SBContext.Current, thumbnailSize);
            ToolTip = thread.Subject;
            // Without a FileSection there is no application key to build the URL from, so no link
            // target is set even when ShowNavigateUrl is true.
            if (showNavigateUrl && thread.FileSection != null)
                NavigateUrl = FileUrls.Instance().ViewFile(thread.FileSection.ApplicationKey, thread.PostID);
            base.Render(writer);
        }
    }
}
