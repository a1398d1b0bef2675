using System;
using System.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 圈子中的导航路径的基类：路径以当前圈子（查询字符串的 DomainName）的首页开始
    /// Base of the breadcrumb trails in a club: the trail starts at the home page of the current
    /// club, the DomainName of the query string.
    /// </summary>
    public abstract class BreadCrumbClubBase : BreadCrumbBase
    {
        protected override void Render(HtmlTextWriter writer)
        {
            string domainName = SBContext.Current.ClubDomainName;
            Club club = string.IsNullOrEmpty(domainName) ? null : SpaceBuilder.Clubs.Components.Clubs.GetClub(domainName);
            if (club != null)
                CrumbNodes.Enqueue(GetAnchor(club.ClubName, ClubUrls.Instance().ClubDomainHome(club.DomainName)));
            base.Render(writer);
        }
    }
}
