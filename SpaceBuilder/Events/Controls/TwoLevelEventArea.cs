/*
 * Shows one area with its published-event count and, in a repeater, the areas below it with
 * theirs, each linked to page 1 of that area's events. OnInit picks the skin file.
 * AttachChildControls finds AreaName, EventCount and LowerLevelAreas in that skin and hooks the
 * repeater's item event. OnLoad calls EnsureChildControls so those fields are set, then binds only
 * when the request is not a postback.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;

namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// 地区及其下一级地区，各带进行中的活动数（含下级地区的），链接到地区的活动
    /// An area and the areas one level below it, each with its count of events under way (those
    /// of its lower areas included), linked to the area's events.
    /// </summary>
    public class TwoLevelEventArea : TemplatedWebControl
    {
        #region 属性 Properties

        /// <summary>
        /// The default of -1 hides the control until a positive area is given.
        /// </summary>
        private int areaID = -1;
        /// <summary>
        /// 显示的地区ID，不大于0时不显示
        /// The area shown; nothing is shown when not above 0.
        /// </summary>
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        #endregion

        #region 子控件 Child controls

        private HyperLink areaName;
        private Literal eventCount;
        private Repeater lowerLevelAreas;

        #endregion

        protected override void OnInit(EventArgs e)
        {
            // Without a SkinName the control uses the default events skin; otherwise SkinName is
            // taken as the skin file's name. The choice is made before base.OnInit is called.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Events/Skin-TwoLevelEventArea.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // BindData uses the fields that AttachChildControls fills, so those fields must be
            // found first.
            this.EnsureChildControls();

            if (!this.Page.IsPostBack)
                this.BindData();
        }

        protected override void AttachChildControls()
        {
            this.areaName = this.FindControl("AreaName") as HyperLink;
            this.eventCount = this.FindControl("EventCount") as Literal;
            this.lowerLevelAreas = this.FindControl("LowerLevelAreas") as Repeater;
            // No null check is made here or in BindData, so the skin must contain a Repeater
            // LowerLevelAreas, a HyperLink AreaName and a Literal EventCount, or a
            // NullReferenceException follows.
            this.lowerLevelAreas.ItemDataBound += new RepeaterItemEventHandler(LowerLevelAreas_ItemDataBound);
        }

        private void BindData()
        {
            // The area is hidden when AreaID is 0 or below, or when no statistics come back for
            // it; for example, AreaID -1 makes no lookup and sets Visible to false.
            AreaStatistics area = this.AreaID > 0 ? Areas.GetAreaStatistics(this.AreaID) : null;
            if (area == null)
            {
                this.Visible = false;
                return;
            }

            this.areaName.Text = area.Name;
            this.areaName.NavigateUrl = ChannelUrls.Instance().EventShowArea(area.AreaID, 1);
            this.eventCount.Text = area.CumulatePublishedEventCount.ToString();

            // Each child area is filled in by LowerLevelAreas_ItemDataBound as the repeater binds.
            List<AreaStatistics> areas = Areas.GetChildAreas(this.AreaID);
            this.lowerLevelAreas.DataSource = areas;
            this.lowerLevelAreas.DataBind();
        }

        private void LowerLevelAreas_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no area in DataItem, so they are passed
            // over.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
                return;

            AreaStatistics area = (AreaStatistics)e.Item.DataItem;

            // The child controls are null-checked, so an item template may leave out either one.
            HyperLink childAreaName = e.Item.FindControl("ChildAreaName") as HyperLink;
            if (childAreaName != null)
            {
                childAreaName.Text = area.Name;
                childAreaName.NavigateUrl = ChannelUrls.Instance().EventShowArea(area.AreaID, 1);
            }

            Literal childEventCount = e.Item.FindControl("ChildEventCount") as Literal;
            if (childEventCount != null)
                childEventCount.Text = area.CumulatePublishedEventCount.ToString();
        }
    }
}
