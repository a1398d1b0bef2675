/*
 * Builds the breadcrumb trail for the event pages by queuing anchor nodes in display order, always
 * starting with the event home link. The branch is chosen by the page name found in the raw URL.
 * The listing pages each add one fixed node. Any other page reads AreaID, CategoryID and EventID
 * from the query string and expands each into its chain of ancestors, outermost first.
 */
using System;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Controls.BaseClasses;
using System.Collections.Generic;
using TunyNet.Utils;

namespace SpaceBuilder.Events.Controls
{
    public class EventBreadCrumb : BreadCrumbBase
    {
        protected SBContext wlContext = SBContext.Current;

        protected override void CreateCrumbNodes()
        {
            // Queued first, so it always leads the trail.
            this.CrumbNodes.Enqueue(GetAnchor("活动", ChannelUrls.Instance().EventHome()));

            //活动列表; Events/EventList.aspx
            //导航深度为：活动->第一级类别->第二级类别……
            if (wlContext.RawUrl.IndexOf("EventList.aspx") > 0)
            {
                this.CrumbNodes.Enqueue(GetAnchor("活动列表", ChannelUrls.Instance().EventList()));

                // A missing CategoryID reads as 0 and adds nothing; a positive one adds its full
                // category chain after the list node.
                if (wlContext.GetIntFromQueryString("CategoryID", 0) > 0)
                    AddCategoryID(wlContext.GetIntFromQueryString("CategoryID", 0));
            }
            //活动图片; Events/EventPictureList.aspx
            //导航深度为：活动->活动图片，暂时不使用类别
            else if (wlContext.RawUrl.IndexOf("EventPictureList.aspx") > 0)
            {
                this.CrumbNodes.Enqueue(GetAnchor("活动照片", ChannelUrls.Instance().EventPictureList()));
            }
            //活动类别浏览; Events/EventCategories.aspx
            //导航深度为：活动->活动类别
            else if (wlContext.RawUrl.IndexOf("EventCategories.aspx") > 0)
            {
                this.CrumbNodes.Enqueue(GetAnchor("活动类别导航", ChannelUrls.Instance().EventCategories()));
            }
            //活动地区浏览; Events/EventAreas.aspx
            //导航深度为：活动->活动地区
            else if (wlContext.RawUrl.IndexOf("EventAreas.aspx") > 0)
            {
                this.CrumbNodes.Enqueue(GetAnchor("活动地区导航", ChannelUrls.Instance().EventAreas()));
            }
            //活动管理菜单; Events/ManageMyEvents.aspx
            //导航深度为：活动->我的活动
            else if (wlContext.RawUrl.IndexOf("ManageMyEvents.aspx") > 0)
            {
                this.CrumbNodes.Enqueue(GetAnchor("我的活动", UserUrls.Instance().ManageMyEvents(wlContext.User.UserName, true)));
            }
            //其他页面
            //导航深度为：活动->地区->类别->活动
            else
            {
                // Absent keys give -1 or 0 and add nothing. Nodes are queued area chain first,
                // then category chain, then event.
                if (wlContext.GetIntFromQueryString("AreaID", -1) > 0)
                    AddArea(wlContext.GetIntFromQueryString("AreaID", -1));

                if (wlContext.GetIntFromQueryString("CategoryID", 0) > 0)
                    AddCategoryID(wlContext.GetIntFromQueryString("CategoryID", 0));

                if (wlContext.GetIntFromQueryString("EventID", 0) > 0)
                {
                    AddEventID(wlContext.GetIntFromQueryString("EventID", 0));

                    // Editor crumbs carry an empty URL; they follow the event node here, so they
                    // come last.
                    if (wlContext.RawUrl.IndexOf("EventEditor.aspx") > 0)
                        this.CrumbNodes.Enqueue(GetAnchor("更新活动", ""));
                }
                else
                {
                    if (wlContext.RawUrl.IndexOf("EventEditor.aspx") > 0)
                        this.CrumbNodes.Enqueue(GetAnchor("发起活动", ""));
                }
            }
        }

        private void AddArea(int areaID)
        {
            if (areaID > 0)
            {
                AreaStatistics area = Areas.GetAreaStatistics(areaID);

                if (area != null)
                {
                    // Parents are found child-first, so they are pushed onto a stack and popped in
                    // reverse. A city under a province pushes city then province, and the queue
                    // receives province then city. The walk upward stops when a parent lookup
                    // returns null.
                    Stack<AreaStatistics> areas = new Stack<AreaStatistics>();
                    areas.Push(area);
                    AreaStatistics parentArea = Areas.GetAreaStatistics(area.ParentID);

                    while (parentArea != null)
                    {
                        areas.Push(parentArea);
                        parentArea = Areas.GetAreaStatistics(parentArea.ParentID);
                    }

                    while (areas.Count > 0)
                    {
                        area = areas.Pop();
                        this.CrumbNodes.Enqueue(GetAnchor(area.Name, ChannelUrls.Instance().EventShowArea(area.AreaID, 1)));
                    }
                }
            }
        }

        private void AddCategoryID(int categoryID)
        {
            Components.EventCategory category = Components.EventCategories.GetCategory(categoryID);

            if (category != null)
            {
                // Recursing before queuing puts each parent ahead of its child; the recursion
                // stops at a category with no positive ParentID or one that is not found.
                if (category.ParentID > 0)
                    AddCategoryID(category.ParentID);

                // The label is looked up by ID in the wordbook, with an empty string as fallback,
                // rather than taken from the category object.
                this.CrumbNodes.Enqueue(GetAnchor(Wordbook.Instance().EventCategories.SafeWordValue(categoryID, "")
                    , ChannelUrls.Instance().EventShowCategory(categoryID, 1)));
            }
        }

        private void AddEventID(int eventID)
        {
            EventThread thread = Components.Events.GetEvent(eventID);

            if (thread != null)
            {
                // The event's category chain goes in before the event name.
                AddCategoryID(thread.CategoryID);
                this.CrumbNodes.Enqueue(GetAnchor(thread.EventName, ChannelUrls.Instance().ShowEvent(eventID)));
            }
        }
    }
}
