/*
 * A DataList that renders enabled site links fetched from SiteLinks.GetSiteLinks, filtered by
 * category and link type and sorted by the configured field and order. The properties configure
 * the query. OnLoad fixes a flow layout with DisplayItemCount columns. Render fetches and binds
 * the data just before drawing, so property values as they stand at render time drive the query.
 * Each item row fills a template Literal named "literal" with an anchor, around either an image or
 * text, and header or footer templates get a localized "More" link text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.HtmlControls;
using TunyNet.Utils;
using SpaceBuilder.Components;
using TunyNet.Data.Utils;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Web.Controls
{
    public class SiteLinkRepeater : DataList
    {
        private SortBaseLinkBy sortBy;
        /// <summary>
        /// Serves as both the number of links requested and the column count; 0 means no requested
        /// count.
        /// </summary>
        private int displayItemCount = 0;
        /// <summary>
        /// Passed unchanged to the query's categoryID.
        /// </summary>
        private int linkCategory = 0;
        BaseLinkType linkType = default(BaseLinkType);
        private SortOrder sortOrder = default(SortOrder);
        

        public SiteLinkRepeater()
		{
		}


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so DisplayItemCount must already be set by this point to
            // affect the column count.
            SetLayoutInfo();
        }
         
        protected override void Render(HtmlTextWriter writer)
        {
            // Binding here rather than in OnLoad loads data on every render, postbacks included.
            Bind();
            base.Render(writer);
        }

        private void SetLayoutInfo()
        {
            this.RepeatLayout = RepeatLayout.Flow;
            // Example: DisplayItemCount 5 lays out five links per row; with 0 the column count is
            // left at 0.
            this.RepeatColumns = displayItemCount;

        }

        public void Bind()
        {
            this.ItemDataBound += new DataListItemEventHandler(Datalist_ItemDataBound);
            SiteLinkQuery query = new SiteLinkQuery();
            query.categoryID = linkCategory;
            query.IgnorePaging = true;
            // Caps the result at 500 rows and is also the fallback page size below.
            query.MaxRecords = 500;
            query.LinkType = linkType;
            query.enable = BaseLinkEnabled.Enable;

            PagingDataSet<SiteLink> ds;
            // Example: DisplayItemCount 8 asks for 8 links; 0 or a negative value asks for up to
            // MaxRecords, 500.
            if (displayItemCount > 0)
            {
                query.PageSize = displayItemCount;
            }
            else
            {
                query.PageSize = query.MaxRecords;
            }
            
            query.SortBy = SortBy;
            query.SortOrder = SortOrder;
            ds = SiteLinks.GetSiteLinks(query);
            
            // DataBind still runs on an empty result with a null source, which clears items from
            // an earlier bind.
            if (ds.TotalRecords > 0)
            {
                this.DataSource = ds.Records;
                this.DataBind();
            }
            else
            {
                this.DataSource = null;
                this.DataBind();
            }
        }

        /// <summary>
        /// Template controls are looked up by ID, and any that are absent are skipped without
        /// error.
        /// </summary>
        protected void Datalist_ItemDataBound(Object Sender, DataListItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                SiteLink item = (SiteLink)e.Item.DataItem;
                if (item != null)
                {

                    Literal literal = e.Item.FindControl("literal") as Literal;
                    if (literal != null)
                    {
                        // Picture links put Title in the anchor tooltip and LinkTitle in the image
                        // alt, while text links use LinkTitle as the tooltip and Title as the
                        // visible text. Every inserted value is HTML-encoded. The image path is
                        // the configured LinkImagesPath joined to ImageUrl and then resolved by
                        // this control's ResolveUrl.
                        if (item.LinkType == BaseLinkType.Picture)
                        {
                            literal.Text = string.Format("<a href='{0}' target='{1}' title='{2}'><img border='0px' src='{3}' alt='{4}' /></a>", HttpUtility.HtmlEncode(item.LinkHref), "_blank", HttpUtility.HtmlEncode(item.Title), HttpUtility.HtmlEncode(this.ResolveUrl((SBConfiguration.Instance().LinkImagesPath + item.ImageUrl))), HttpUtility.HtmlEncode(item.LinkTitle));
                        }
                        else
                        {
                            literal.Text = string.Format("<a href='{0}' target='{1}' title='{2}'>{3}</a>", HttpUtility.HtmlEncode(item.LinkHref), "_blank", HttpUtility.HtmlEncode(item.LinkTitle), HttpUtility.HtmlEncode(item.Title));
                        }
                    }
                }
            }
            else if (e.Item.ItemType == ListItemType.Header || e.Item.ItemType == ListItemType.Footer)
            {
                HyperLink moreLink = e.Item.FindControl("More") as HyperLink;
                if (moreLink != null)
                {
                    // Only header and footer rows carry the "More" link, and its text comes from
                    // the resource string.
                    moreLink.Text = ResourceManager.GetString("More");
                }
            }
        }

        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        public int LinkCategory
        {
            get { return linkCategory; }
            set { linkCategory = value; }
        }

        
        public BaseLinkType LinkType
        {
            get { return linkType; }
            set { linkType = value; }
        }

        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        public SortBaseLinkBy SortBy
        {
            get { return sortBy; }
            set { sortBy = value; }
        }
    }
}
