/*
 * Shows one area's name with its CumulateClubCount in an expander panel and lists the area's child
 * areas in a repeater. OnLoad forces the skin's children to be attached, then binds the data on
 * the first request only. Each repeater item hands its child area's ID to a nested
 * TwoLevelClubArea, which renders the next level down.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;

namespace SpaceBuilder.Clubs.Controls
{
    public class ThreeLevelClubArea : TemplatedWebControl
    {
        #region 属性
        /// <summary>
        /// 用于显示元素
        /// </summary>
        private List<AreaStatistics> areas;
        /// <summary>
        /// The default is -1; the control renders only if this is set to a positive ID before
        /// OnLoad runs.
        /// </summary>
        public int AreaID
        {
            get
            {
                return areaID;
            }
            set
            {
                areaID = value;
            }
        }
        private int areaID = -1;
        private ExpanderPanel themedExpanderPanel;
        #endregion

        #region 重载函数
        /// <summary>
        /// Initialize Page
        /// </summary>
        /// <param name="e">Event e</param>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                ExternalSkinFileName = "Clubs/Skin-ThreeLevelClubArea.ascx";
            else
                ExternalSkinFileName = SkinName;
            base.OnInit(e);
        }
        /// <summary>
        /// 初始化每次请求
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This forces AttachChildControls to run, so the panel and repeater fields are set
            // before BindData uses them.
            EnsureChildControls();

            if ( !Page.IsPostBack )
                BindData();
        }
        private Repeater clubAreaRepeater;

        /// <summary>
        /// 读取当前Control的子Control
        /// </summary>
        protected override void AttachChildControls()
        {
            themedExpanderPanel = FindControl("ShowClubAreaTEP") as SpaceBuilder.Controls.Utils.ExpanderPanel;

            clubAreaRepeater = FindControl("ClubAreaRepeater") as Repeater;
            clubAreaRepeater.ItemDataBound += new RepeaterItemEventHandler(clubAreaRepeater_ItemDataBound);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // Zero or negative IDs, including the -1 default, hide the whole control.
            if ( AreaID <= 0 )
            {
                Visible = false;
                return;
            }

            Area area = Areas.GetAreaStatistics(AreaID);
            // An unknown area leaves the control visible but with no panel text and an unbound
            // repeater.
            if ( area != null )
            {
                // The panel text is the name followed by the count in parentheses; a name X with a
                // count of 12 gives "X(12)".
                themedExpanderPanel.Text = string.Format("{0}({1})", area.Name, (area as AreaStatistics).CumulateClubCount);

                areas = Areas.GetChildAreas(AreaID);

                clubAreaRepeater.DataSource = areas;
                clubAreaRepeater.DataBind();
            }
        }
        private void clubAreaRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a DataItem, so header, footer and separator items are skipped.
            if ( e.Item.ItemType != ListItemType.Item &&
                e.Item.ItemType != ListItemType.AlternatingItem )
                return;

            Area area = (Area)e.Item.DataItem;
            if ( area != null )
            {
                // The nested control is optional in the item template; when present it receives
                // the child area's ID.
                TwoLevelClubArea subArea = e.Item.FindControl("LowerLevelAreas") as TwoLevelClubArea;
                if ( subArea != null )
                    subArea.AreaID = area.AreaID;
            }
        }
        #endregion
    }
}
