/*
 * Lists event categories in a skinned repeater. It shows the children of CategoryID when that is
 * positive, otherwise the root categories, cut to DisplayItemCount items when that is positive and
 * smaller than the list. Each row gets a link to its category page and an event count chosen by
 * Status. The footer shows a link to all categories when the list was cut. Binding happens only on
 * the first load, after AttachChildControls has found the repeater and hooked its ItemDataBound
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Events.Controls
{
    public class ThirdLevelEventCategoryList : TemplatedWebControl
    {
        /// <summary>
        /// Starts empty so the truncation loop can append to it; when no truncation applies it is
        /// replaced by the full fetched list.
        /// </summary>
        private IList<EventCategory> categories = new List<EventCategory>();
        SBContext wlContext;
        /// <summary>
        /// Keeps the full fetched list so the footer handler can compare its count with
        /// DisplayItemCount.
        /// </summary>
        private IList<EventCategory> playCountCategories;

        int categoryID = -1;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        /// <summary>
        /// Zero or less means every fetched category is shown.
        /// </summary>
        int displayItemCount = -1;
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        /// <summary>
        /// Chooses both the link target and the count shown for each row; only Normal and Over are
        /// handled in ItemDataBound.
        /// </summary>
        EventStatus status = EventStatus.Normal;
        public EventStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        Repeater thirdLevelEventCategoryList;      

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                ExternalSkinFileName = @"Events/Skin-ThirdLevelEventCategoryList.ascx";
            else
                ExternalSkinFileName = this.SkinName; 

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

       

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            this.EnsureChildControls();


            //是否回传
            if (!this.Page.IsPostBack)
                Bind();

        }

        protected override void AttachChildControls()
        {
            //绑定表现页面内容
            thirdLevelEventCategoryList = this.FindControl("ThirdLevelEventCategoryList") as Repeater;
            thirdLevelEventCategoryList.ItemDataBound += new RepeaterItemEventHandler(thirdLevelEventCategoryList_ItemDataBound);
        }

        private void Bind()
        {
            //绑定三级活动类别列表
            if (this.CategoryID > 0)
            {
                //获得子类别
                playCountCategories = EventCategories.GetChildCategories(this.categoryID);

                // With DisplayItemCount 5 and 8 child categories, the first 5 are copied and the
                // footer later shows the More link; with 5 or fewer categories, the whole list is
                // used.
                if (this.displayItemCount > 0 && playCountCategories.Count > this.displayItemCount)
                {
                    for (int i = 0; i < this.displayItemCount; i++)
                    {
                        this.categories.Add(playCountCategories[i]);
                    }
                }
                else
                {
                    this.categories = playCountCategories;
                }
            }
            else
            {
                playCountCategories = EventCategories.GetRootCategories();

                if (this.displayItemCount > 0 && playCountCategories.Count > this.displayItemCount)
                {
                    for (int i = 0; i < this.displayItemCount; i++)
                    {
                        this.categories.Add(playCountCategories[i]);
                    }
                }
                else
                {
                    this.categories = playCountCategories;
                }
            }


            // An empty or null list skips DataBind, so the repeater renders no rows and no footer.
            if (this.categories != null && this.categories.Count > 0)
            {
                this.thirdLevelEventCategoryList.DataSource = this.categories;
                this.thirdLevelEventCategoryList.DataBind();
            }
        }

        void thirdLevelEventCategoryList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            RepeaterItem item = e.Item;

            if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
            {
                EventCategory category =item.DataItem as EventCategory;

                if (category != null)
                {
                    HyperLink linkToShowCategory = e.Item.FindControl("CategoryName") as HyperLink;

                    if (linkToShowCategory != null)
                    {
                        linkToShowCategory.Text = category.CategoryName;
                        linkToShowCategory.ToolTip = string.Format(@"查看类别“{0}”下的所有活动", category.CategoryName);


                        // Both branches build the same URL from the category ID and status number;
                        // for any other Status the link keeps its text and tooltip but gets no
                        // URL.
                        if (this.status == EventStatus.Normal)
                        {
                            linkToShowCategory.NavigateUrl = ChannelUrls.Instance().EventShowCategory(category.CategoryID, (int)this.status);
                            

                        } 
                        else if (this.status == EventStatus.Over)
                        {
                            linkToShowCategory.NavigateUrl = ChannelUrls.Instance().EventShowCategory(category.CategoryID, (int)this.status);
                           
                        }
                    }

                    Literal eventCount = item.FindControl("EventCount") as Literal;                    

                    if (eventCount != null)
                    {
                        if (this.status == EventStatus.Normal)
                        {
                            // Normal shows the published count; Over shows the cumulative count
                            // minus the published one, e.g. 20 in total with 15 published shows 5.
                            eventCount.Text = category.CumulatePublishedCount.ToString();
                        }
                        else if (this.status == EventStatus.Over)
                        {
                            eventCount.Text = Convert.ToString(category.CumulateCount - category.CumulatePublishedCount);
                        }
                        
                    }                   
                   

                }
            }



            
            
            //底部
            if (e.Item.ItemType == ListItemType.Footer)
            {
                // playCountCategories is set only in Bind, so this check depends on Bind having
                // run earlier in the same request.
                if (this.displayItemCount > 0 && playCountCategories.Count > this.displayItemCount)
                {
                    HyperLink more = e.Item.FindControl("More") as HyperLink;
                    if (more != null)
                    {
                        more.Visible = true;
                        more.NavigateUrl = ChannelUrls.Instance().EventCategories();
                        more.ToolTip = @"查看更多类别";
                    }
                }
            }
        }
    }
}
