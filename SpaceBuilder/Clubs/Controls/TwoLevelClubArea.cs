/*
 * Shows one area with its cumulative club count and a repeater of its child areas, each linking to
 * that area's club listing with the chosen sort order. OnInit chooses the skin file,
 * AttachChildControls finds the controls and wires the child repeater's ItemDataBound, and OnLoad
 * calls BindData only on the first request. Nothing is shown unless AreaID is set to a positive
 * value.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 显示当前地区及其下两级的分类和统计信息的面板
    /// </summary>
    public class TwoLevelClubArea : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
    {
        /// <summary>
        /// 显示的地区ID
        /// </summary>
        private int areaID = -1;
        /// <summary>
        /// 显示的地区ID
        /// </summary>
        public int AreaID
        {
            get { return this.areaID; }
            set { this.areaID = value; }
        }

        private SortClubsBy sortBy = SortClubsBy.ClubCount;

        /// <summary>
        /// 排序方式
        /// </summary>
        public SortClubsBy SortBy
        {
            get { return this.sortBy; }
            set { this.sortBy = value; }
        }
        /// <summary>
        /// 最终要显示的地区名称
        /// </summary>
        private List<AreaStatistics> areas;
        /// <summary>
        /// 第二级地区（查询时使用）
        /// </summary>
        private Repeater lowerLevelAreas;
        /// <summary>
        /// 当前地区名称
        /// </summary>
        private HyperLink areaName;
        private Literal clubCount;

        protected override void OnInit(EventArgs e)
        {
            // Without a SkinName the default file under Clubs is used; otherwise SkinName itself
            // is used as the external skin file name.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Clubs/Skin-TwoLevelClubArea.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            // 首次装载时进行数据库绑定
            if (!Page.IsPostBack)
                this.BindData();
        }

        protected override void AttachChildControls()
        {
            this.lowerLevelAreas = this.FindControl("LowerLevelAreas") as Repeater;
            // LowerLevelAreas is used without a null check, so the skin must contain that
            // repeater; the handler is attached here, before BindData calls DataBind.
            this.lowerLevelAreas.ItemDataBound += new RepeaterItemEventHandler(lowerLevelAreas_ItemDataBound);
            this.areaName = this.FindControl("AreaName") as HyperLink;
            this.clubCount = this.FindControl("ClubCount") as Literal;
        }

        /// <summary>
        /// 根据当前的设置，在Repeater上绑定相应的数据
        /// </summary>
        private void BindData()
        {
            // AreaID defaults to -1, so the control hides itself unless a positive ID is assigned
            // before load.
            if (this.AreaID <= 0)
            {
                this.Visible = false;
                return; //没有选择地区
            }

            Area topLevelArea = Areas.GetAreaStatistics(this.AreaID);
            // If the area is not found, the labels keep their skin content and the child repeater
            // is not bound.
            if (topLevelArea != null)
            {
                this.areaName.Text = topLevelArea.Name;
                // The sort order goes into the link as its integer value, as it does for each
                // child area below.
                areaName.NavigateUrl = ChannelUrls.Instance().ClubShowArea(topLevelArea.AreaID, (int)sortBy);
                // GetAreaStatistics returns an Area, which is cast to AreaStatistics to read the
                // cumulative club count.
                this.clubCount.Text = Convert.ToString(((AreaStatistics)topLevelArea).CumulateClubCount);
                this.areas = Areas.GetChildAreas(this.AreaID);
                this.lowerLevelAreas.DataSource = this.areas;
                this.lowerLevelAreas.DataBind();
            }
        }

        /// <summary>
        /// 当第二级地区数据项绑定时设置对应数据，主要是指向每个地区的指针
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lowerLevelAreas_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
                return;

            // Each child item is cast to Area here, then to AreaStatistics below for its
            // cumulative club count, the same way as the top-level area.
            Area lowerArea = (Area)e.Item.DataItem;

            if (lowerArea != null)
            {
                HyperLink hyAreaName = e.Item.FindControl("ChildAreaName") as HyperLink;

                if (hyAreaName != null)
                {
                    hyAreaName.Text = lowerArea.Name;
                    hyAreaName.NavigateUrl = ChannelUrls.Instance().ClubShowArea(lowerArea.AreaID, (int)sortBy);
                }

                Literal clubCount = e.Item.FindControl("ChildClubCount") as Literal;

                if (clubCount != null)
                {
                    clubCount.Text = Convert.ToString(((AreaStatistics)lowerArea).CumulateClubCount);
                }
            }
        }
    }
}
