/*
 * Lists the event categories one level below CategoryID, or the root categories when no parent is
 * set, and hands each listed category to a nested third-level list. The whole control is hidden
 * when the configured category depth is below two. Binding happens only on the first load of a
 * page and can cap the list at DisplayItemCount items. The full list is kept so the footer can
 * tell whether items were cut and then show a "more categories" link.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Utils;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Events.Components;
using System.Collections.Generic;


namespace SpaceBuilder.Events.Controls
{
    public class SecondLevelEventCategoryList : TemplatedWebControl
    {
        private SBContext wlContext;

        private IList<EventCategory> playCountCategories;//因为属性categories需要作判断，所以保存当前所有的子类别
        private Repeater secondLevelEventCategoryList;

        /// <summary>
        /// Read from configuration when the control is constructed.
        /// </summary>
        private int depth = EventConfiguration.Instance().CategoryDepth;
        /// <summary>
        /// Starts as an empty list that Bind fills when it truncates, or replaces with the full
        /// list otherwise.
        /// </summary>
        private IList<EventCategory> categories = new List<EventCategory>();

        private int categoryID = -1;
        /// <summary>
        /// 父类别ID
        /// </summary>
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private int displayItemCount = -1;
        /// <summary>
        /// 每行显示的类别项数
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            // A set SkinName is used as the external skin file; otherwise the default file is
            // used.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Events/Skin-SecondLevelEventCategoryList.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (depth < 2)
            {
                this.Visible = false;
                return;
            }

            base.OnLoad(e);

            this.EnsureChildControls();

            if (!Page.IsPostBack)
                this.Bind();
        }

        /// <summary>
        /// 在派生类中，替代此方法以创建组成该控件的子控件。
        /// </summary>
        /// <remarks>派生类应重写 CreateChildControls 方法以便在派生类中创建并初始化该控件由构成它的子控件组成的部分。</remarks>
        protected override void AttachChildControls()
        {
            this.secondLevelEventCategoryList = this.FindControl("SecondLevelEventCategoryList") as Repeater;
            // The row handler is attached here so it is in place before Bind calls DataBind.
            secondLevelEventCategoryList.ItemDataBound += new RepeaterItemEventHandler(secondLevelEventCategoryList_ItemDataBound);
        }

        private void Bind()
        {
            //类别导航，使用后代类别功能
            if (categoryID > 0)
            {
                playCountCategories = EventCategories.GetChildCategories(categoryID);
                //取出DisplayItemCount项；
                if (displayItemCount > 0 && playCountCategories.Count > displayItemCount)
                {
                    for (int i = 0; i < displayItemCount; i++)
                    {
                        categories.Add(playCountCategories[i]);
                    }
                }
                else
                {
                    this.categories = playCountCategories;
                }
            }
            //默认情况下，显示所有第一级类别
            else
            {
                // Same truncation as above, applied to the root categories.
                playCountCategories = EventCategories.GetRootCategories();
                //取出DisplayItemCount项；
                if (displayItemCount > 0 && playCountCategories.Count > displayItemCount)
                {
                    for (int i = 0; i < displayItemCount; i++)
                    {
                        categories.Add(playCountCategories[i]);
                    }
                }
                else
                {
                    this.categories = playCountCategories;
                }
            }

            // With no categories the repeater is not bound, so neither items nor a footer are
            // rendered from it.
            if (categories != null && categories.Count > 0)
            {
                this.secondLevelEventCategoryList.DataSource = categories;
                this.secondLevelEventCategoryList.DataBind();
            }
        }

        /// <summary>
        /// Runs for each row during Bind's DataBind; the footer is raised after the data rows.
        /// </summary>
        private void secondLevelEventCategoryList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                EventCategory category = (EventCategory)e.Item.DataItem;

                if (category != null)
                {
                    HyperLink lnkCategory = e.Item.FindControl("CategoryName") as HyperLink;
                    if (lnkCategory != null)
                    {
                        lnkCategory.Text = category.CategoryName;
                        lnkCategory.ToolTip = string.Format("查看类别“{0}”下的所有活动", category.CategoryName);
                        lnkCategory.NavigateUrl = ChannelUrls.Instance().EventShowCategory(category.CategoryID, 1);
                    }

                    Literal lblEventCount = e.Item.FindControl("EventCount") as Literal;
                    if (lblEventCount != null)
                    {
                        // CumulateCount is shown as the category's event count.
                        lblEventCount.Text = category.CumulateCount.ToString();
                    }

                    ThirdLevelEventCategoryList child = e.Item.FindControl("ChildCategories") as ThirdLevelEventCategoryList;

                    if (child != null)
                    {
                        // The nested list receives this category's ID as its parent and is capped
                        // at five entries only when this list itself is capped.
                        child.CategoryID = category.CategoryID;

                        //固定子类为“5”个
                        if (displayItemCount > 0)
                        {
                            child.DisplayItemCount = 5;
                        }
                    }
                }
            }

            //取出DisplayItemCount个类别时，显示“更多类别”
            if (e.Item.ItemType == ListItemType.Footer)
            {
                // Compares the full list size kept by Bind with the cap, so the link shows exactly
                // when rows were cut, for example 8 categories with a cap of 5.
                if (displayItemCount > 0 && playCountCategories.Count > displayItemCount)
                {
                    //显示“更多”连接
                    HyperLink lnkMore = e.Item.FindControl("More") as HyperLink;
                    if (lnkMore != null)
                    {
                        lnkMore.Visible = true;
                        lnkMore.NavigateUrl = ChannelUrls.Instance().EventCategories();
                        lnkMore.ToolTip = "查看更多类别";
                    }
                }
            }
        }
    }
}
