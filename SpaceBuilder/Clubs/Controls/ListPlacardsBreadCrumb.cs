/*
 * Adds one breadcrumb node, labelled "公告", pointing at the placard home of the club domain read
 * from the context captured when the control is created.
 */
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;
namespace SpaceBuilder.Clubs.Controls
{
	public class ListPlacardsBreadCrumb : SpaceBuilder.Controls.BaseClasses.BreadCrumbClubBase
	{
        private SBContext wlContext = SBContext.Current;

		protected override void CreateCrumbNodes()
		{
            base.CrumbNodes.Enqueue(GetAnchor("公告", ClubUrls.Instance().PlacardHome(wlContext.ClubDomainName)));
		}
	}
}
