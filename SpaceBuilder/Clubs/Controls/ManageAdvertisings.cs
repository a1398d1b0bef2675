/*
 * Lists the current club's advertisements a page at a time, with links to edit them, a button to
 * add one and a batch delete. AttachChildControls finds the skin controls, warns when ads are
 * disabled site-wide and wires the repeater events. On first load BindData queries the club's ads
 * for the pager's page and binds the rows. Deleting removes the checked ads and reloads the same
 * URL.
 */
namespace SpaceBuilder.Clubs.Controls
{
	using System;
	using System.Collections;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using SpaceBuilder.Clubs.Components;
	using SpaceBuilder.Components;
	using SpaceBuilder.Controls.Utils;
	using TunyNet.Utils;
	using SpaceBuilder.Configuration;

	[ParseChildren(true)]
	public class ManageAdvertisings : ClubAdminControl
	{
		#region Child Controls

		/// <summary>
		/// Page size for the query and both pagers, settable through DisplayItemCount.
		/// </summary>
		int displayItemCount = 25;
		/// <summary>
		/// 0 disables trimming; a positive value caps the length of the displayed name.
		/// </summary>
		int displayAdvertisingNameLength = 0;
		int displayAdvertisingDescriptionLength = 0;
		SBContext wlContext;
		Literal pageTitle;
		System.Web.UI.HtmlControls.HtmlContainerControl createMessageSpan;
		LinkButton createMessageButton;
		LinkButton batchDeleteButton;
		StatusMessage statusMessage;
		Pager pager;
		Pager pager2;
		Repeater advertisingsRepeater;

		#endregion

		/// <summary>
		/// Only the club's owner may manage its ads; others go through RedirectOrExcpetion with
		/// ClubManage.
		/// </summary>
		protected override void Authorize(Club club)
		{
			base.Authorize(club);
			if(!ClubMembers.IsClubOwner(SBContext.Current.User, club.ClubID))
				SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.ClubManage);
		}

		protected override void OnInit(EventArgs e)
		{
			if(SkinName == null)
				SkinName = "Admin/Skin-ManageAdvertisings.ascx";

			wlContext = SBContext.Current;

			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			EnsureChildControls();

			// Binding only on the first request keeps the checkbox states posted for
			// BatchDeleteButton_Click.
			if(!Page.IsPostBack)
				DataBind();

			SetPageTitle("广告");
		}

		public override void DataBind()
		{
			base.DataBind();
			BindData();
		}

		protected override void AttachChildControls()
		{
			pageTitle = FindControl("PageTitle") as Literal;
			pageTitle.Text = "广告";

			createMessageSpan = FindControl("CreateMessageSpan") as System.Web.UI.HtmlControls.HtmlContainerControl;
			createMessageButton = FindControl("CreateMessageButton") as LinkButton;
			createMessageButton.Click += new EventHandler(CreateButton_Click);

			batchDeleteButton = FindControl("BatchDeleteButton") as LinkButton;
			batchDeleteButton.Click += new EventHandler(BatchDeleteButton_Click);
			// The client confirm dialog returns false when the user cancels, so no postback and no
			// delete happen.
			batchDeleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的广告吗?');";

			statusMessage = FindControl("StatusMessage") as StatusMessage;
			if (statusMessage != null)
			{
				// When site settings turn ads off, a notice says club ads will not be shown;
				// otherwise the message stays hidden.
				if(!SiteSettingsManager.GetSiteSettings().EnableAds )
				{
					statusMessage.Text = "站点关闭了广告显示功能,圈内发布的广告目前不会显示!";
					statusMessage.MessageType = StatusMessageType.Information;
					statusMessage.Visible = true;
				}
				else
				{
					statusMessage.Visible=false;
				}
			}

			pager = FindControl("Pager") as Pager;
			pager2 = FindControl("Pager2") as Pager;

			advertisingsRepeater = FindControl("AdvertisingsRepeater") as Repeater;
			if (advertisingsRepeater != null)
			{
				advertisingsRepeater.ItemDataBound += new RepeaterItemEventHandler(AdvertisingsRepeater_ItemDataBound);
				advertisingsRepeater.ItemCommand += new RepeaterCommandEventHandler(AdvertisingsRepeater_ItemCommand);
			}
		}

		/// <summary>
		/// Builds a query for this club's ads and takes the page index from the first pager, so the
		/// skin must provide Pager. The total count goes to both pagers.
		/// </summary>
		void BindData()
		{
			AdvertisingQuery query = new AdvertisingQuery();
			query.OwnerType = AdvertisingOwnerType.Club;
			query.OwnerID = CurrentClub.ClubID;
			query.PageSize = displayItemCount;
			query.PageIndex = pager.PageIndex;

			TunyNet.Data.Utils.PagingDataSet<Advertising> advertisings = AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).GetAdvertisings(query);
			if (advertisings != null)
			{
				if (pager != null)
				{
					pager.TotalRecords = advertisings.TotalRecords;
					pager.PageSize = query.PageSize;
				}
				if (pager2 != null)
				{
					pager2.TotalRecords = advertisings.TotalRecords;
					pager2.PageSize = query.PageSize;
				}
			}
			advertisingsRepeater.DataSource = advertisings.Records;
			advertisingsRepeater.DataBind();
		}

		void AdvertisingsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				Advertising advertising = e.Item.DataItem as Advertising;
				if(advertising != null)
				{
					CheckBox Selector = e.Item.FindControl("Selector") as CheckBox;
					if(Selector != null)
					{
						// The ad ID is carried in the checkbox's value attribute for
						// GetSelectedIDs.
						Selector.Attributes["value"] = advertising.AdvertisingID.ToString();
					}

					HyperLink AdvertisingName = e.Item.FindControl("AdvertisingName") as HyperLink;
					if(AdvertisingName != null)
					{
						string name = advertising.AdvertisingName;
						// With a limit of 10, a 14-character name is passed to StringUtils.Trim
						// with "..." appended; names of 10 characters or fewer are shown
						// unchanged.
						if(displayAdvertisingNameLength > 0 && name.Length > displayAdvertisingNameLength)
						{
							name = StringUtils.Trim(name, displayAdvertisingNameLength, "...");
						}
						AdvertisingName.Text = name;

						// The name and the edit button both link to the edit page for this ad.
						AdvertisingName.NavigateUrl = ClubUrls.Instance().EditAdvertising(CurrentClubDomainName, advertising.AdvertisingID );
					}

					Literal Description = e.Item.FindControl("Description") as Literal;
					if(Description != null)
					{
						string description = advertising.Description;
						if(displayAdvertisingDescriptionLength > 0 && description.Length > displayAdvertisingDescriptionLength)
						{
							description = StringUtils.Trim(description, displayAdvertisingDescriptionLength, "...");
						}
						Description.Text = description;
					}

					Literal UsedNumber = e.Item.FindControl("UsedNumber") as Literal;
					if(UsedNumber != null)
					{
						UsedNumber.Text = advertising.UsedNumber.ToString();
					}

					Literal AdvertisingType = e.Item.FindControl("AdvertisingType") as Literal;
					if(AdvertisingType != null)
					{
						AdvertisingType.Text = AdvertisingTypeConvert.ConvertNameToText(advertising.AdvertisingType);
					}

					HyperLink EditButton = e.Item.FindControl("EditButton") as HyperLink;
					if (EditButton != null)
					{
						EditButton.NavigateUrl = ClubUrls.Instance().EditAdvertising(CurrentClubDomainName, advertising.AdvertisingID );
					}

				}
			}
		}

		/// <summary>
		/// An Edit command redirects to the edit page using the command argument parsed as the ad
		/// ID.
		/// </summary>
		void AdvertisingsRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "Edit":
					Context.Response.Redirect(ClubUrls.Instance().EditAdvertising(CurrentClubDomainName, int.Parse((string)e.CommandArgument)));
					Context.Response.End();
                    break;
			}
		}

		protected void CreateButton_Click(object sender, EventArgs e)
		{
            // ID 0 opens the edit page in add mode.
            Context.Response.Redirect(ClubUrls.Instance().EditAdvertising(CurrentClubDomainName,0), true);
		}

		protected void BatchDeleteButton_Click(object sender, EventArgs e)
        {
            int[] advertisingIds = GetSelectedIDs();
            // With nothing checked, no delete and no redirect happen. Otherwise the same URL is
            // reloaded so the list shows the remaining ads.
            if (advertisingIds.Length > 0)
            {
                AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).DeleteAdvertisings(CurrentClub.ClubID, advertisingIds);

                Context.Response.Redirect(wlContext.RawUrl, true);
            }
		}

		/// <summary>
		/// Collects the IDs of checked rows from their value attributes, in row order, and copies
		/// them into an int array.
		/// </summary>
		protected int[] GetSelectedIDs()
		{
			ArrayList ids = new ArrayList();

			foreach(RepeaterItem item in advertisingsRepeater.Items)
			{
				CheckBox Selector = item.FindControl("Selector") as CheckBox;
				if(Selector != null && Selector.Checked)
				{
					int postId = Convert.ToInt32(Selector.Attributes["value"]);
					ids.Add(postId);
				}
			}

			int[] selectedIDs = new int[ids.Count];
			ids.CopyTo(selectedIDs);
			return selectedIDs;
		}

        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        public int DisplayAdvertisingNameLength
        {
            get { return displayAdvertisingNameLength; }
            set { displayAdvertisingNameLength = value; }
        }

        public int DisplayAdvertisingDescriptionLength
        {
            get { return displayAdvertisingDescriptionLength; }
            set { displayAdvertisingDescriptionLength = value; }
        }
	}
}
