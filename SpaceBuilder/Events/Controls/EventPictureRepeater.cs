/*
 * Shows the most recently updated event posts of the picture-message reply type as a repeater of
 * thumbnails. Render calls Bind, so the query runs at render time. Bind queries the posts sorted
 * by update date, newest first, and binds them. The ItemDataBound handler then fills each item's
 * thumbnail, full-size picture link and event name link. When the query returns no records the
 * repeater writes nothing. The three display properties set how many posts are requested and the
 * thumbnail size.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TunyNet.Data.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Events.Controls
{
    public class EventPictureRepeater : Repeater
    {
        /// <summary>
        /// Default page size for the query; exposed as DisplayItemCount.
        /// </summary>
        int displayItemCount = 10;
        /// <summary>
        /// Default thumbnail size of 120 by 90, passed to DirectPathThumb for every item.
        /// </summary>
        int displayPhotoWidth = 120;
        int displayPhotoHeight = 90;


        public int DisplayItemCount
        {
            set
            {
                displayItemCount = value;
            }
            get
            {
                return displayItemCount;
            }
        }
        public int DisplayPhotoWidth
        {
            get
            {
                return displayPhotoWidth;
            }
            set
            {
                displayPhotoWidth = value;
            }

        }
        public int DisplayPhotoHeight
        {
            get
            {
                return displayPhotoHeight;
            }
            set
            {
                displayPhotoHeight = value;
            }
        }

        /// <summary>
        /// Result of the last Bind. Render reads its record count right after calling Bind, so it
        /// is always filled before it is read there.
        /// </summary>
        PagingDataSet<EventPost> pds;
        public void Bind()
        {
            // The handler is attached before DataBind below, because binding the items raises
            // ItemDataBound.
            this.ItemDataBound += new RepeaterItemEventHandler(EventsPictureRepeater_ItemDataBound);
            EventPostQuery query = new EventPostQuery();
            query.ReplyType = EventReplyType.EventPictureMessage;
            // DisplayItemCount becomes the page size, so with the default of 10 at most 10 posts
            // are shown. MaxRecords stays fixed at 50 whatever the display count is.
            query.PageSize = DisplayItemCount;
            query.MaxRecords = 50;
            query.SortBy = SortEventPostsBy.UpdateDate;
            query.SortOrder = SortOrder.Descending;

            pds = SpaceBuilder.Events.Components.Events.GetEventPosts(query);

            if (pds.Records.Count > 0)
            {
                this.DataSource = pds.Records;
                this.DataBind();
            }
            else
            {
                // With no records the data source is cleared and bound anyway, so no items remain
                // from an earlier binding.
                this.DataSource = null;
                this.DataBind();
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Data is fetched on every render, so display properties set at any point before
            // rendering take effect.
            Bind();
            // An empty result suppresses all output, including any header or footer template.
            if (pds.Records.Count > 0)
            {
                base.Render(writer);
            }
        }

        protected void EventsPictureRepeater_ItemDataBound(Object Sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no post and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                EventPost eventPost = (EventPost)e.Item.DataItem;
                if (eventPost != null)
                {
                    Image eventPictureImage = e.Item.FindControl("EventPicture") as Image;
                    // The thumbnail URL is set only when the template has the image and the post
                    // has an attachment.
                    if (eventPictureImage != null && eventPost.Attachment != null)
                    {
                        eventPictureImage.ImageUrl = EventAttachmentSettings.DirectPathThumb(eventPost.Attachment, displayPhotoWidth, displayPhotoHeight);
                    }
                    HyperLink eventPictureHyperLink = e.Item.FindControl("EventPictureHyperLink") as HyperLink;
                    if (eventPictureHyperLink != null)
                    {
                        eventPictureHyperLink.NavigateUrl = EventAttachmentSettings.DirectPath(eventPost.Attachment);                                                
                        // The full-size picture opens in a new window.
                        eventPictureHyperLink.Attributes["target"] = "_blank";
                    }

                    HyperLink eventName = e.Item.FindControl("EventName") as HyperLink;
                    if (eventName != null)
                    {
                        // The name is cut with StringUtils.Trim to a length of 8 and then
                        // HTML-encoded. The tooltip keeps the full name, and the link leads to the
                        // event's page.
                        eventName.Text = HttpUtility.HtmlEncode(TunyNet.Utils.StringUtils.Trim(eventPost.EventName,8));
                        eventName.ToolTip = eventPost.EventName;
                        eventName.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventPost.EventID);
                    }
                }
            }
        }
    }

}
