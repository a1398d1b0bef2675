/*
 * Club-owner admin page for the club's links. Authorize turns away anyone who is not the club
 * owner. On the first request, BindData loads one page of links into the repeater and passes the
 * total to both pagers. ItemDataBound fills each row and stores the link ID on the row's checkbox
 * and edit button. Later postbacks use those IDs: batch delete reads the checked boxes through
 * GetSelectedIDs, and the edit command redirects to the edit page for that link.
 */
using System;
using TunyNet.Utils;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Controls
{
	public class ManageClubLinks : SpaceBuilder.Clubs.Controls.ClubAdminControl
	{
		#region Fields
		private SBContext wlContext;
        private Literal pageTitle;

        private System.Web.UI.HtmlControls.HtmlTable toolbarTable;
        private System.Web.UI.HtmlControls.HtmlContainerControl createMessageSpan;
        private LinkButton createMessageButton;
        private LinkButton batchDeleteButton;
        private LinkButton categoriesListButton;

		private SpaceBuilder.Controls.Utils.Pager pager;
        private SpaceBuilder.Controls.Utils.Pager pager2;
		private Repeater clubLinksRepeater;

		#endregion

		#region control events

		protected override void Authorize(Club club)
		{
			base.Authorize (club);

			// The base check runs first; after it, only the club owner gets past, and everyone
			// else goes to RedirectOrExcpetion with NoPermission.
			if ( !ClubMembers.IsClubOwner(SBContext.Current.User, club.ClubID) )
				SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
		}

		protected override void OnInit(EventArgs e)
		{
            // The default admin skin is used only when no SkinName was supplied.
            if (this.SkinName == null)
            this.SkinName = "Admin/Skin-ManageClubLinks.ascx";
			wlContext = SBContext.Current;
			base.OnInit(e);

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			EnsureChildControls();

			// Data is bound only on the first request; postbacks rebuild the repeater rows from
			// view state, which GetSelectedIDs needs to read the checkboxes.
			if ( !Page.IsPostBack )
				DataBind();

			this.SetPageTitle("友情链接");
		}

		public override void DataBind()
		{
			base.DataBind ();
            BindData();
		}

		/// <summary>
		/// The title literal and the three buttons are used without null checks, so the skin must
		/// provide them; the pagers and the repeater are tested before use here.
		/// </summary>
		protected override void AttachChildControls()
		{
            pageTitle = this.FindControl("PageTitle") as Literal;
            pageTitle.Text = "友情链接";

			toolbarTable = FindControl("ToolbarTable") as System.Web.UI.HtmlControls.HtmlTable;
            createMessageSpan = FindControl("CreateMessageSpan") as System.Web.UI.HtmlControls.HtmlContainerControl;
			
            createMessageButton = FindControl("CreateMessageButton") as LinkButton;
			createMessageButton.Click += new EventHandler(CreateButton_Click);

            batchDeleteButton = FindControl("BatchDeleteButton") as LinkButton;
            batchDeleteButton.Click += new EventHandler(BatchDeleteButton_Click);
			// If the user cancels the browser's confirm dialog, the click returns false and no
			// delete postback is sent.
			batchDeleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的链接吗?');";

            categoriesListButton = FindControl("CategoriesListButton") as LinkButton;
            categoriesListButton.Click += new EventHandler(CategoryListButton_Click);

			pager = FindControl("Pager") as SpaceBuilder.Controls.Utils.Pager;
            pager2 = FindControl("Pager2") as SpaceBuilder.Controls.Utils.Pager;
			
            clubLinksRepeater = FindControl("ClubLinksRepeater") as Repeater;
			if ( clubLinksRepeater != null )
			{
				clubLinksRepeater.ItemDataBound += new RepeaterItemEventHandler(ClubLinksRepeater_ItemDataBound);
				clubLinksRepeater.ItemCommand += new RepeaterCommandEventHandler(ClubLinksRepeater_ItemCommand);
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// The club ID and the pager's page are set on the query, so paging uses the query's
		/// default page size; both pagers get that same size and total.
		/// </summary>
		private void BindData()
		{
            ClubLinkQuery query = new ClubLinkQuery();
            query.ClubID = this.CurrentClub.ClubID;
            // Without a Pager control, the query keeps its default page index.
            if (pager != null)
                query.PageIndex = pager.PageIndex;
            TunyNet.Data.Utils.PagingDataSet<ClubLink> data = ClubLinks.GetClubLinks(query);

            if (data != null)
			{
				if ( pager != null )
				{
					pager.TotalRecords = data.TotalRecords;
					pager.PageSize = query.PageSize;
				}

                if (pager2 != null)
                {
                    pager2.TotalRecords = data.TotalRecords;
                    pager2.PageSize = query.PageSize;
                }
			}

            clubLinksRepeater.DataSource = data.Records;

			clubLinksRepeater.DataBind();
		}

		private void ClubLinksRepeater_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			// Header, footer and separator rows carry no ClubLink, so only data rows are filled.
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
                ClubLink link = e.Item.DataItem as ClubLink;
                if (link != null)
				{
					CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
					if ( selector != null )
					{
                        // The link ID is kept as a "value" attribute so that GetSelectedIDs can
                        // read it back after a postback.
                        selector.Attributes["value"] = link.LinkID.ToString();
					}

					HyperLink title = e.Item.FindControl("Title") as HyperLink;
					if ( title != null )
					{
                        // The displayed title is shortened to 25 characters and HTML-encoded, and
                        // the full title is kept in the tooltip.
                        title.Text = System.Web.HttpUtility.HtmlEncode(StringUtils.Trim(link.Title, 25));
                        title.ToolTip = link.Title;
                        title.NavigateUrl = ClubUrls.Instance().EditClubLink(this.CurrentClubDomainName, link.LinkID);
					}

                    Literal categoryName = e.Item.FindControl("CategoryName") as Literal;
                    if (categoryName != null)
                    {
                        categoryName.Text = System.Web.HttpUtility.HtmlEncode(StringUtils.Trim(link.CategoryName, 50));
                    }

                    Literal _linkType = e.Item.FindControl("LinkType") as Literal;
                    if (_linkType != null)
                    {
                        // Only the Text and Image link types set a label; any other value leaves
                        // the literal as the skin defines it.
                        switch (link.LinkType)
                        {
                            case BaseLinkType.Text:
                                _linkType.Text = "文字链接";
                                break;
                            case BaseLinkType.Image:
                                _linkType.Text = "图像链接";
                                break;
                        }
                    }

                    Literal isEnabled = e.Item.FindControl("IsEnabled") as Literal;
                    if (isEnabled != null)
                    {
                        if (link.IsEnabled)
                        {
                            isEnabled.Text = "启用";
                        }
                        else
                        {
                            isEnabled.Text = "暂停";
                        }
                    }

                    Literal sortOrder = e.Item.FindControl("SortOrder") as Literal;
                    if (sortOrder != null)
                    {
                        sortOrder.Text = Convert.ToString(link.SortOrder);
                    }

					ImageButton editButton = e.Item.FindControl("EditButton") as ImageButton;
					if ( editButton != null )
					{
                        // The link ID goes into the command argument; ItemCommand parses it back
                        // with Int32.Parse.
                        editButton.CommandArgument = link.LinkID.ToString();

						editButton.ImageUrl = "~/Utility/Icons/icon_edit.gif";
						editButton.ToolTip = "修改该记录";
					}
				}
			}
		}

		private void ClubLinksRepeater_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
                case "Edit":
                    // An "Edit" command redirects to the edit page for the link ID stored on the
                    // row's button; other command names do nothing.
                    Context.Response.Redirect(ClubUrls.Instance().EditClubLink(CurrentClubDomainName, Int32.Parse((string)e.CommandArgument)));
					Context.Response.End();
					break;
			}
		}

		protected void CreateButton_Click(object sender, EventArgs e)
		{
            // Leads to the edit page with link ID 0.
            Context.Response.Redirect(ClubUrls.Instance().EditClubLink(this.CurrentClubDomainName, 0), true);
		}

		protected void BatchDeleteButton_Click(object sender, EventArgs e)
		{
			int[] messageIDs = GetSelectedIDs();

			// With nothing checked, the handler does nothing and the page stays as it is.
			if ( messageIDs.Length > 0 )
			{
				ClubLinks.DeleteLinks(CurrentClub.ClubID, messageIDs);

				// Redirecting to the same raw URL makes a fresh request, so the list is bound
				// again without the deleted links.
				Context.Response.Redirect(wlContext.RawUrl, true);
			}
		}

        protected void CategoryListButton_Click(object sender, EventArgs e)
        {
            Context.Response.Redirect(ClubUrls.Instance().ManageClubLinkCategories(this.CurrentClubDomainName), true);
        }

		/// <summary>
		/// Collects the IDs from the checked row selectors in repeater order; for example, checked
		/// rows holding 12 and 40 give {12, 40}, and no checked rows give an empty array.
		/// </summary>
		protected int[] GetSelectedIDs()
		{
            System.Collections.ArrayList messageIDs = new System.Collections.ArrayList();

            foreach (RepeaterItem item in clubLinksRepeater.Items)
			{
				CheckBox selector = item.FindControl("Selector") as CheckBox;
				if ( selector != null && selector.Checked )
				{
					// The string stored during ItemDataBound is turned back into an int here.
					int messageID = Convert.ToInt32(selector.Attributes["value"]);

					messageIDs.Add(messageID);
				}
			}

			int[] messageIDArray = new int[messageIDs.Count];
			messageIDs.CopyTo(messageIDArray);

			return messageIDArray;
		}

		#endregion
	}
}
