/*
 * Renders the "create club" hyperlink with text chosen by who is viewing. Anonymous visitors get a
 * sign-in prompt. Members below the configured minimum rank get a rank notice whose tooltip names
 * the required rank. Club administrators and members of high enough rank get a working link to the
 * create page.
 */
using System;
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
	public class CreateClubStart : TemplatedWebControl
	{
		private SBContext sbContext = SBContext.Current;
		private HyperLink createClub;

		protected override void OnInit(EventArgs e)
		{
			// Without a SkinName, the control uses the built-in club skin path.
			if ( this.SkinName == null )
				this.ExternalSkinFileName = "Clubs/Skin-CreateClubStart.ascx";
			else
				this.ExternalSkinFileName = this.SkinName;
			base.OnInit(e);
		}
		
		protected override void AttachChildControls()
		{
			this.createClub = this.FindControl("CreateClub") as HyperLink;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			EnsureChildControls();
			// Text and URL are set only on the first request; on postback the HyperLink restores
			// them from view state.
			if ( !this.Page.IsPostBack )
			{
				if ( !sbContext.User.IsAnonymous )
				{
				    int createClubRank = ClubDomainConfiguration.Instance().MinimumUserRankForCreateClub;
					// Example: with a minimum rank of 3 and a user rank of 2, the link gets the
					// rank notice and no NavigateUrl, so it is not clickable. Administrators skip
					// the rank check entirely.
					if ( !sbContext.User.IsClubAdministrator && sbContext.User.Statistics.Rank < createClubRank )
					{
						this.createClub.Text = "您的级别不能创建圈子";
						this.createClub.ToolTip = String.Format( "{0}级以上用户才有权创建圈子" , createClubRank );
					}
					else
					{
						this.createClub.Text = "立即创建新的圈子";
						this.createClub.NavigateUrl = ChannelUrls.Instance().CreateClub();
					}
				}
				else
				{
					this.createClub.Text = "创建新圈子请先登录";
				}
			}
		}

	}
}
