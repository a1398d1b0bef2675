/*
 * Lists events for an event administrator in a paged repeater and lets each row be deleted. OnInit
 * picks the skin and captures the request context, and AttachChildControls finds the repeater and
 * pager and wires their events. OnLoad binds only on the first GET; later rebinds come from page
 * changes or from the redirect after a delete. BindData builds an EventQuery from the query string
 * and fetches one page, the ItemDataBound handler fills each row, and the row's delete button
 * feeds the ItemCommand handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Utils;
using TunyNet.Data.Utils;
using TunyNet.Web.UI;
using SpaceBuilder.Posts.Permissions;


namespace SpaceBuilder.Web.Manage.Controls
{
	public class EventSearchResult : ManageBaseControl
	{
		/// <summary>
		/// Captured in OnInit so the delete handler can redirect back to the same raw URL.
		/// </summary>
		private SBContext wlContext;
		/// <summary>
		/// Page size sent both to the query and to the pager; 25 rows unless the host sets
		/// DisplayItemCount.
		/// </summary>
		private int displayItemCount = 25;
		private Repeater eventListRepeater;
		private PostBackPager pager;

		public int DisplayItemCount
		{
			get { return this.displayItemCount; }
			set { this.displayItemCount = value; }
		}

		protected override void Authorize()
		{
			// After the base check, only users flagged as event administrators pass; anyone else
			// is redirected or gets the no-permission exception.
			base.Authorize();
			if ( !SBContext.Current.User.IsEventAdministrator )
				PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermissionToManageThisFunction);
		}

		protected override void OnInit(EventArgs e)
		{
			if ( this.SkinName == null )
				this.SkinName = "Events/Skin-EventSearchResult.ascx";

			this.wlContext = SBContext.Current;

			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Postbacks skip binding here; the pager handler or the redirect after a delete
			// supplies fresh data instead.
			if ( !Page.IsPostBack )
				this.DataBind();
		}

		public override void DataBind()
		{
			base.DataBind();

			BindData();
		}

		protected override void AttachChildControls()
		{
			eventListRepeater = FindControl("EventListRepeater") as Repeater;

			pager = FindControl("Pager") as PostBackPager;
			// pager is used without a null check, so the skin must contain a control named Pager.
			pager.PageIndexChanged += new PagerEventHandler(this.pager_PageIndexChanged);

			if ( eventListRepeater != null )
			{
				eventListRepeater.ItemDataBound += new RepeaterItemEventHandler(this.EventListRepeater_ItemDataBound);
				eventListRepeater.ItemCommand += new RepeaterCommandEventHandler(EventListRepeater_ItemCommand);
			}
		}

		#region 方法

		private void BindData()
		{
			SetPageTitle("活动管理");

			EventQuery query = new EventQuery();
			// Filters come from the query string first; the lines after it overwrite admin mode,
			// the 500-record cap and the paging values, so the URL cannot set those.
			query.ConvertFromQueryString();
			query.IsAdministrator = true;
			query.MaxRecords = 500;
			query.PageIndex = pager.PageIndex;
			query.PageSize = displayItemCount;

			PagingDataSet<EventThread> PDS = SpaceBuilder.Events.Components.Events.GetEvents(query);

			this.eventListRepeater.DataSource = PDS.Records;
			this.eventListRepeater.DataBind();

			// The repeater is bound even when Records is null; the pager totals are only updated
			// when there are records.
			if ( PDS.Records != null )
			{
				this.pager.TotalRecords = PDS.TotalRecords;
				this.pager.PageSize = query.PageSize;
			}
		}

		private void EventListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Header, footer and separator items carry no data item, so only data rows are filled.
			if ( e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem )
				return;

			EventThread eventThread = e.Item.DataItem as EventThread;

			if ( eventThread == null )
				return;

			HyperLink eventName = e.Item.FindControl("EventName") as HyperLink;
			if ( eventName != null )
			{
				eventName.Text = HttpUtility.HtmlEncode(eventThread.EventName);
				eventName.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);
				eventName.Target = "_blank";
			}

			HyperLink eventManagerLink = e.Item.FindControl("EventManager") as HyperLink;
			if ( eventManagerLink != null )
			{
				eventManagerLink.Text = HttpUtility.HtmlEncode(eventThread.Sponsor);
				eventManagerLink.NavigateUrl = UserUrls.Instance().UserChannelHome(eventThread.UserID, UserDomainMenuType.Events);
			}

			Literal category = e.Item.FindControl("EventCategory") as Literal;
			if ( category != null )
				category.Text = ValueHelper.SafeWordValue(Wordbook.Instance().EventCategories, eventThread.CategoryID, string.Empty);

			Literal area = e.Item.FindControl("Area") as Literal;
			if ( area != null )
				area.Text = ValueHelper.SafeWordValue(Wordbook.Instance().Areas, eventThread.AreaID, string.Empty);

			Literal secrecy = e.Item.FindControl("Secrecy") as Literal;
			if ( secrecy != null )
				secrecy.Text = eventThread.SecrecyTypeText;

			Literal status = e.Item.FindControl("Status") as Literal;
			if ( status != null )
			{
				// Any status outside these four shows as blank text.
				switch ( eventThread.Status )
				{
					case EventStatus.Canceled:
						status.Text = "已取消";
						break;
					case EventStatus.Approved:
						status.Text = "已发布";
						break;
					case EventStatus.Finished:
						status.Text = "已结束";
						break;
					case EventStatus.Created:
						status.Text = "待处理";
						break;
					default:
						status.Text = string.Empty;
						break;
				}
			}

			Literal lastUpdatedDate = e.Item.FindControl("LastUpdatedDate") as Literal;
			if ( lastUpdatedDate != null )
				lastUpdatedDate.Text = Formatter.FormatDate(eventThread.LastUpdatedDate);

			Literal memberCount = e.Item.FindControl("MemberCount") as Literal;
			if ( memberCount != null )
				memberCount.Text = eventThread.MemberCount.ToString();

			Literal points = e.Item.FindControl("Points") as Literal;
			if ( points != null )
				points.Text = eventThread.Points.ToString();

			Literal totalViews = e.Item.FindControl("TotalViews") as Literal;
			if ( totalViews != null )
				totalViews.Text = eventThread.TotalViews.ToString();

			HyperLink manageLink = e.Item.FindControl("ManageLink") as HyperLink;
			if ( manageLink != null )
			{
				// A finished event links to its public page; any other status links to its edit
				// page.
				if ( eventThread.Status == EventStatus.Finished )
				{
					manageLink.NavigateUrl = ChannelUrls.Instance().ShowEvent(eventThread.EventID);
				}
				else
				{
					manageLink.NavigateUrl = ChannelUrls.Instance().UpdateEvent(eventThread.EventID);
				}

				manageLink.Target = "_blank";
			}

			LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
			if ( deleteButton != null )
			{
				deleteButton.CommandArgument = eventThread.EventID.ToString();
				// Cancelling the browser confirm returns false, so no postback and no ItemCommand
				// occur.
				deleteButton.Attributes["onclick"] = "if (!confirm(\"确认要删除此活动吗?\")) return false;";
			}
		}

		private void EventListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
				case "Delete":
					// CommandArgument holds the EventID set when the row was bound.
					int eventId = Convert.ToInt32(e.CommandArgument);
					SpaceBuilder.Events.Components.Events.DeleteEventThread(eventId);
					// Redirecting with endResponse true stops the page here and reloads it with a
					// GET, so OnLoad sees no postback and rebinds the list without the deleted
					// event.
					Page.Response.Redirect(wlContext.RawUrl, true);
					break;
			}
		}

		void pager_PageIndexChanged(object sender, PagerEventArgs e)
		{
			// BindData reads the pager's PageIndex to choose the page to fetch.
			this.BindData();
		}

		#endregion
	}
}
