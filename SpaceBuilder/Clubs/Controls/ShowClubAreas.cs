/*
 * Shows the top-level club areas in a repeater and turns on a nested control in each row to render
 * that area's sub-areas. The configured area depth decides which nested control is used. Above 2
 * it is the three-level control, otherwise the two-level one. Either one receives the parent
 * area's ID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Utils;
using SpaceBuilder.Clubs.Configuration;

namespace SpaceBuilder.Clubs.Controls
{
	public class ShowClubAreas : TemplatedWebControl
	{
		private List<AreaStatistics> areas;
		private Repeater showAreas;
        /// <summary>
        /// The depth is read from configuration once, when the control instance is constructed.
        /// </summary>
        private int depth = ClubDomainConfiguration.Instance().AreaDepth;

		protected override void OnInit(EventArgs e)
		{
			if (this.SkinName == null)
				this.ExternalSkinFileName = "Clubs/Skin-ShowClubAreas.ascx";
			else
				this.ExternalSkinFileName = this.SkinName;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			
			EnsureChildControls();
			if ( !Page.IsPostBack )
				BindData();
		}

		protected override void AttachChildControls()
		{
			this.showAreas = this.FindControl("ShowAreas") as Repeater;
			this.showAreas.ItemDataBound += new RepeaterItemEventHandler( showAreas_ItemDataBound ) ;
		}

		private void BindData()
		{
			// Passing 0 fetches the areas directly under the root.
			this.areas = Areas.GetChildAreas(0);
			this.showAreas.DataSource = this.areas;
			this.showAreas.DataBind();
		}

		private void showAreas_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Header, footer and separator rows carry no area and are skipped.
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
                Area area = (Area)e.Item.DataItem;
                if (area != null)
                {
                    // Example: a depth of 3 fills LowerLevelAreas2 and a depth of 2 fills
                    // LowerLevelAreas; the unused control keeps whatever visibility the skin gives
                    // it.
                    if (this.depth > 2)
                    {
                        ThreeLevelClubArea threeLevelClubArea = e.Item.FindControl("LowerLevelAreas2") as ThreeLevelClubArea;
                        // If the skin item lacks the nested control, the area is shown without
                        // sub-areas.
                        if (threeLevelClubArea != null)
                        {
                            threeLevelClubArea.Visible = true;
                            threeLevelClubArea.AreaID = area.AreaID;
                        }
                    }
                    else
                    {
                        TwoLevelClubArea twoLevelClubArea = e.Item.FindControl("LowerLevelAreas") as TwoLevelClubArea;
                        if (twoLevelClubArea != null)
                        {
                            twoLevelClubArea.Visible = true;
                            twoLevelClubArea.AreaID = area.AreaID;
                        }
                    }
                }
			}
		}

	}
}
