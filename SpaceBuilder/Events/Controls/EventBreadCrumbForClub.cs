/*
 * Adds a single crumb to the CrumbNodes queue inherited from BreadCrumbClubBase: an anchor
 * labelled "活动" that links to the event home of the club named by the current context's
 * ClubDomainName.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Events.Components;


namespace SpaceBuilder.Events.Controls
{
	/// <summary>
	/// 活动首页面包屑导航
	/// </summary>
	public class EventBreadCrumbForClub:BreadCrumbClubBase
	{
		protected override void CreateCrumbNodes() 
		{
            SBContext context = SBContext.Current;

            this.CrumbNodes.Enqueue(base.GetAnchor("活动", ClubUrls.Instance().EventHome(context.ClubDomainName)));
		}
	}
}
