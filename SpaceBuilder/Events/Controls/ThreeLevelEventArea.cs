/*
 * Shows an area's title with its published event count and a list of its child areas, each row
 * passing its area to a nested TwoLevelEventArea. Binding runs only on the first load of a page; a
 * non-positive AreaID hides the control at that point.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;
using System.Collections.Generic;
using SpaceBuilder.Controls.Utils;


namespace SpaceBuilder.Events.Controls
{
    public class ThreeLevelEventArea : TemplatedWebControl
    {
        private int areaID = -1;
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        private List<AreaStatistics> areas;

        private ExpanderPanel themedExpanderPanel;
        private Repeater EventAreaRepeater;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Events/Skin-ThreeLevelEventArea.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Child controls must exist before BindData writes to the panel and the repeater.
            this.EnsureChildControls();

            if (!this.Page.IsPostBack)
                this.BindData();
        }

        protected override void AttachChildControls()
        {
            themedExpanderPanel = this.FindControl("ShowEventAreaTEP") as ExpanderPanel;
            this.EventAreaRepeater = this.FindControl("EventAreaRepeater") as Repeater;
            this.EventAreaRepeater.ItemDataBound += new RepeaterItemEventHandler(EventAreaRepeater_ItemDataBound);
        }

        private void BindData()
        {
            if (AreaID <= 0)
            {
                this.Visible = false;
                return;
            }

            Area currentArea = Areas.GetAreaStatistics(AreaID);

            // An area that is not found leaves the panel text and the repeater untouched, without
            // hiding the control.
            if (currentArea != null)
            {
                // The title is the area name with its cumulative published event count in
                // parentheses; an area with 12 published events reads "Name(12)". The value from
                // GetAreaStatistics is cast back to AreaStatistics to read the count.
                themedExpanderPanel.Text = string.Format("{0}({1})", currentArea.Name, ((AreaStatistics)currentArea).CumulatePublishedEventCount);
                //加载下级地区

                this.areas = Areas.GetChildAreas(AreaID);

                EventAreaRepeater.DataSource = areas;
                EventAreaRepeater.DataBind();
            }
        }

        private void EventAreaRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Area area = (Area)e.Item.DataItem;

                if (area != null)
                {
                    TwoLevelEventArea lowerLevelArea = e.Item.FindControl("LowerLevelAreas") as TwoLevelEventArea;

                    // Each child area becomes the root of its own nested two-level list.
                    if (lowerLevelArea != null)
                        lowerLevelArea.AreaID = area.AreaID;
                }
            }
        }
    }
}
