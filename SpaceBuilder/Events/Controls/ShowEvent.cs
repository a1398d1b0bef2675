/*
 * Shows one event's page as a templated web control and handles the actions posted back from it.
 * OnLoad reads EventID, ShowMode and InviteUserID from the query string. On the first request
 * only, it calls DataBind, which runs BindData. BindData loads the event, applies the access
 * checks, sorts the replies into sign-ups, feedback and photos, and shows the panel and repeater
 * that fit the current ShowMode. The repeaters' ItemDataBound handlers fill each row and reveal
 * the creator's buttons; their ItemCommand handlers delete a reply or change its status, then
 * redirect or rebind. SaveReplyEventButton_Click checks the form and stores a feedback, sign-up or
 * photo reply for the current mode.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using TunyNet.Utils;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Events.Controls
{
	/// <summary>
	/// Each control field below is looked up by ID in the loaded skin during AttachChildControls.
	/// An ID missing from the skin leaves its field null. BindData null-checks only a few of them,
	/// such as maxLengthPerReply, replier, linkTel and email, before use.
	/// </summary>
	public class ShowEvent : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
	{
		/// <summary>
		/// Request context for the current user and the query string, captured in OnInit and read
		/// by the binding, command and save handlers.
		/// </summary>
		private SBContext wlContext;
		/// <summary>
		/// Event loaded by BindData. The ItemDataBound handlers compare its UserID with the current
		/// user to decide which rows get the creator's controls, so they depend on BindData having
		/// set it before the repeaters bind.
		/// </summary>
		private EventThread eventThread;

		private HtmlControl eventHomeLi;
		private HyperLink eventHome;

		private HtmlControl eventMembersLi;		
		private HyperLink eventMembers;

		private HtmlControl eventPhotosLi;	
		private HyperLink eventPhotos;

		private HtmlControl signUpLi;	
		private HyperLink signUpButton;

		private HtmlControl uploadPhotoLi;	
		private HyperLink uploadPhotoButton;

		private HtmlGenericControl saveDiv;	

		private Literal eventTime;
		private Literal signEndTime;
		private HyperLink category;
		private HyperLink area;		
		private Literal address;
		private Literal secrecyType;
		private HtmlContainerControl clubIDTr;
		private HyperLink clubID;
		private Literal allowPartner;
		private Literal charge;
		private Label linkMode;
		private Literal body;

		private HtmlContainerControl eventHomeDiv;

		private HtmlContainerControl feedbacksDiv;
		private Repeater feedbacksRepeater;
		/// <summary>
		/// Counts the photo rows with an attachment during the current photo binding;
		/// PhotosRepeater_ItemDataBound uses it to break the table after every second photo.
		/// </summary>
		private int showedPhotoCount = 0;

		private HtmlContainerControl notApprovedMembersDiv;
		private Repeater notApprovedMembersRepeater;

		private HtmlContainerControl membersDiv;
		private Repeater membersRepeater;
		private HyperLink exportMembersToCSVButton;

		private HtmlContainerControl photosDiv;
		private Repeater photosRepeater;
		/// <summary>
		/// Lists filled by BindData from eventThread.Replies and then handed to the matching
		/// repeaters as data sources.
		/// </summary>
		private ArrayList feedbacksDataSource = new ArrayList();
		private ArrayList notApprovedMembersDataSource = new ArrayList();
		private ArrayList membersDataSource = new ArrayList();
		private ArrayList photosDataSource = new ArrayList();

		private HtmlContainerControl replyEventDiv;
		private TextBox replier;
		private HtmlTableRow otherActorCountTr;
		private HtmlTableRow emailTr;
		private HtmlTableRow comateCount;
		private GenderRadioButtonList gender;
		private TextBox otherActorCount;
		private HtmlTableRow linkModeTr;
		private TextBox linkTel;
		private TextBox email;
		private HtmlTableRow myName;
		private HtmlTableRow replyAddressTr;
		private TextBox replyAddress;
		private HtmlTableRow uploadPhotoTr;
		private HtmlInputFile uploadPhoto;
		private CustomValidator uploadPhotoCustomValidator;
		private HtmlTableRow replayTr;
		private Editor replyBody;
		private CustomValidator replyBodyCustomValidator;
		private LinkButton saveReplyEventButton;
		private HtmlContainerControl replyTip;
		private Literal tipContent;
		private HtmlContainerControl replyArea;
		private Literal maxLengthPerReply;

		private StatusMessage statusMessage;

		/// <summary>
		/// Stays -1 until OnLoad finds a positive EventID in the query string or a caller sets the
		/// property. If GetEvent returns null for the id, BindData raises EventNotFoundOrDraft.
		/// </summary>
		private int _eventID = -1;
		/// <summary>
		/// Home unless the query string carries a positive ShowMode value. It decides both which
		/// tab is marked selected and which panels are visible.
		/// </summary>
		private EventShowMode _showMode = EventShowMode.Home;
		/// <summary>
		/// Set when the page is opened through an invite link. When it equals the event creator's
		/// id, a non-member may view a private event and the sign-up tab is shown.
		/// </summary>
		private int _inviteUserID = -1;
		/// <summary>
		/// Thumbnail size passed to DirectPathThumb for each photo in the list; 256 by 192 unless
		/// changed through the public properties.
		/// </summary>
		private int photoDisplayWidth = 256;
		private int photoDisplayHeight = 192;

		/// <summary>
		/// Picks the skin before base.OnInit runs, using the events skin path when no SkinName is
		/// set. It also captures SBContext.Current for the later handlers.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if ( this.SkinName == null )
				this.ExternalSkinFileName = "Events/Skin-ShowEvent.ascx";
			else
				this.ExternalSkinFileName = this.SkinName;

			wlContext = SBContext.Current;

			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The child controls must exist before binding, because BindData writes through the
			// fields that AttachChildControls fills by FindControl.
			EnsureChildControls();

			// Only positive query values override the properties, so a missing or zero value keeps
			// what was set before. For example, ?EventID=12&ShowMode=0 sets EventID to 12 and
			// leaves ShowMode unchanged.
			if ( wlContext.GetIntFromQueryString("EventID", 0) > 0 )
				this.EventID = wlContext.GetIntFromQueryString("EventID", 0);

			if ( wlContext.GetIntFromQueryString("ShowMode", 0) > 0 )
				this.ShowMode = (EventShowMode)wlContext.GetIntFromQueryString("ShowMode", 0);

			if ( wlContext.GetIntFromQueryString("InviteUserID", 0) > 0 )
				this.InviteUserID = wlContext.GetIntFromQueryString("InviteUserID", 0);

			// Binding runs only on the first request. On postbacks the controls keep their state
			// and the button and repeater handlers act on it, so OnLoad does not load eventThread
			// then.
			if ( !Page.IsPostBack )
				DataBind();
		}

		/// <summary>
		/// Base binding runs first, then BindData fills the page from the event.
		/// </summary>
		public override void DataBind()
		{
			base.DataBind();
			BindData();
		}

		/// <summary>
		/// Resolves each named control in the skin and wires the repeater and button events here,
		/// so that postback commands from them reach the handlers below.
		/// </summary>
		protected override void AttachChildControls()
		{
			maxLengthPerReply = this.FindControl("MaxLengthPerReply") as Literal;

			myName = this.FindControl("MyName") as HtmlTableRow;

			eventHomeLi = this.FindControl("EventHomeLi") as HtmlControl;
			eventHome = this.FindControl("EventHome") as HyperLink;

			eventMembersLi = this.FindControl("EventMembersLi") as HtmlControl;
			eventMembers = this.FindControl("EventMembers") as HyperLink;

			eventPhotosLi = this.FindControl("EventPhotosLi") as HtmlControl;
			eventPhotos = this.FindControl("EventPhotos") as HyperLink;

			signUpLi = this.FindControl("SignUpLi") as HtmlControl;
			signUpButton = this.FindControl("SignUpButton") as HyperLink;

			uploadPhotoLi = this.FindControl("UploadPhotoLi") as HtmlControl;
			uploadPhotoButton = this.FindControl("UploadPhotoButton") as HyperLink;

			saveDiv = this.FindControl("SaveDiv") as HtmlGenericControl;

			eventTime = this.FindControl("EventTime") as Literal;
			signEndTime = this.FindControl("SignEndTime") as Literal;
			category = this.FindControl("Category") as HyperLink;
			area = this.FindControl("Area") as HyperLink;
			address = this.FindControl("Address") as Literal;
			secrecyType = this.FindControl("SecrecyType") as Literal;
			clubIDTr = this.FindControl("ClubIDTr") as HtmlContainerControl;
			clubID = this.FindControl("ClubID") as HyperLink;
			allowPartner = this.FindControl("AllowPartner") as Literal;
			charge = this.FindControl("Charge") as Literal;
			linkMode = this.FindControl("LinkMode") as Label;
			body = this.FindControl("Body") as Literal;

			eventHomeDiv = this.FindControl("eventHomeDiv") as HtmlContainerControl;

			feedbacksDiv = this.FindControl("FeedbacksDiv") as HtmlContainerControl;
			feedbacksRepeater = this.FindControl("FeedbacksRepeater") as Repeater;
			feedbacksRepeater.ItemDataBound += new RepeaterItemEventHandler(FeedbacksRepeater_ItemDataBound);
			feedbacksRepeater.ItemCommand += new RepeaterCommandEventHandler(FeedbacksRepeater_ItemCommand);

			notApprovedMembersDiv = this.FindControl("NotApprovedMembersDiv") as HtmlContainerControl;
			notApprovedMembersRepeater = this.FindControl("NotApprovedMembersRepeater") as Repeater;
			notApprovedMembersRepeater.ItemDataBound += new RepeaterItemEventHandler(NotApprovedMembersRepeater_ItemDataBound);
			notApprovedMembersRepeater.ItemCommand += new RepeaterCommandEventHandler(NotApprovedMembersRepeater_ItemCommand);

			membersDiv = this.FindControl("MembersDiv") as HtmlContainerControl;
			membersRepeater = this.FindControl("MembersRepeater") as Repeater;
			membersRepeater.ItemDataBound += new RepeaterItemEventHandler(MembersRepeater_ItemDataBound);
			membersRepeater.ItemCommand += new RepeaterCommandEventHandler(MembersRepeater_ItemCommand);
			exportMembersToCSVButton = this.FindControl("ExportMembersToCSVButton") as HyperLink;
			
			photosDiv = this.FindControl("PhotosDiv") as HtmlContainerControl;
			photosRepeater = this.FindControl("PhotosRepeater") as Repeater;
			photosRepeater.ItemDataBound += new RepeaterItemEventHandler(PhotosRepeater_ItemDataBound);
			photosRepeater.ItemCommand += new RepeaterCommandEventHandler(PhotosRepeater_ItemCommand);

			replyEventDiv = this.FindControl("ReplyEventDiv") as HtmlContainerControl;
			replier = this.FindControl("Replier") as TextBox;
			replayTr = this.FindControl("ReplayTr") as HtmlTableRow;
			otherActorCountTr = this.FindControl("OtherActorCountTr") as HtmlTableRow;
			emailTr = this.FindControl("EmailTr") as HtmlTableRow;
			comateCount = this.FindControl("ComateCount") as HtmlTableRow;
			gender = this.FindControl("Gender") as GenderRadioButtonList;
			otherActorCount = this.FindControl("OtherActorCount") as TextBox;
			linkModeTr = this.FindControl("LinkModeTr") as HtmlTableRow;
			linkTel = this.FindControl("LinkTel") as TextBox;
			email = this.FindControl("Email") as TextBox;
			replyAddressTr = this.FindControl("ReplyAddressTr") as HtmlTableRow;
			replyAddress = this.FindControl("ReplyAddress") as TextBox;
			uploadPhotoTr = this.FindControl("UploadPhotoTr") as HtmlTableRow;
			uploadPhoto = this.FindControl("UploadPhoto") as HtmlInputFile;
			uploadPhotoCustomValidator = this.FindControl("UploadPhotoCustomValidator") as CustomValidator;
			replyBody = this.FindControl("ReplyBody") as Editor;
			replyBodyCustomValidator = this.FindControl("ReplyBodyCustomValidator") as CustomValidator;
			saveReplyEventButton = this.FindControl("SaveReplyEventButton") as LinkButton;
			saveReplyEventButton.Click += new EventHandler(SaveReplyEventButton_Click);
			replyTip = this.FindControl("ReplyTip") as HtmlContainerControl;
			tipContent = this.FindControl("TipContent") as Literal;
			replyArea = this.FindControl("ReplyArea") as HtmlContainerControl;

			statusMessage = this.FindControl("StatusMessage") as StatusMessage;
		}

		

		/// <summary>
		/// Builds the whole page for EventID in a fixed order: load and access checks, view
		/// counting, the creator's export link, tab links, reply permissions, event details, form
		/// defaults, reply sorting, the panel for ShowMode and finally the browser title.
		/// </summary>
		private void BindData()
		{
			eventThread = SpaceBuilder.Events.Components.Events.GetEvent(EventID);

			// A missing event stops the page with an exception instead of rendering empty fields.
			if ( eventThread == null )
				throw new SBException(SBExceptionType.EventNotFoundOrDraft);

			// A club event whose club is hidden is visible only to event administrators,
			// user-domain administrators and event members; anyone else is redirected or gets
			// AccessDenied. If the club lookup returns null, this check is skipped.
			if ( eventThread.SecrecyType == SecrecyType.Club )
			{
				Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(eventThread.ClubID);
				if ( club != null && club.Secrecy == ClubSecrecyType.Hide )
				{
					if( !wlContext.User.IsEventAdministrator && !wlContext.User.IsUserDomainAdministrator && !eventThread.IsEventMember(wlContext.User.UserID) )
						PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
				}
			}

			//添加人气
			Views.AddWebCount(ViewObject.Event, eventThread.EventID);

			// 不向非此活动成员显示私有活动
			if ( eventThread.SecrecyType == SecrecyType.Private )
			{
				// A private event needs one of three things: membership, an InviteUserID equal to
				// the creator's id, or event administrator rights. Example: a non-member opened
				// with InviteUserID equal to eventThread.UserID passes, while the same user with
				// no invite gets AccessDenied.
				if ( !eventThread.IsEventMember(wlContext.User.UserID) && InviteUserID != eventThread.UserID && !wlContext.User.IsEventAdministrator )
					throw new SBException(SBExceptionType.AccessDenied, "这个活动是私有的，不允许其他人查看");
			}

			// 活动发起人添加管理链接
			if ( eventThread.UserID == wlContext.User.UserID )
			{
				// Only the event creator gets the CSV export link for approved members, and it
				// opens in a new window.
				exportMembersToCSVButton.Visible = true;
				exportMembersToCSVButton.NavigateUrl = ChannelUrls.Instance().ExportEventMembersToCSV(EventID);
				exportMembersToCSVButton.ToolTip = "导出活动(" + eventThread.EventName + ")的正式成员名单到Excel";
				exportMembersToCSVButton.Attributes["target"] = "_blank";
			}

			// Marks the tab for the current mode as selected. Modes without a case here, such as
			// PostFeedback, fall to the default and mark the home tab.
			switch (ShowMode)
			{
				case EventShowMode.Home:
					eventHomeLi.Attributes["class"] = "selected";
					break;
				case EventShowMode.Member:
					eventMembersLi.Attributes["class"] = "selected";
					break;
				case EventShowMode.Photo:
					eventPhotosLi.Attributes["class"] = "selected";
					break;
				case EventShowMode.SignUp:
					signUpLi.Attributes["class"] = "selected";
					break;
				case EventShowMode.UploadPhoto:
					uploadPhotoLi.Attributes["class"] = "selected";
					break;
				default:
					eventHomeLi.Attributes["class"] = "selected";
					break;
			}

			if ( maxLengthPerReply != null )
			{
				// The length hint shows the configured MaxLengthPerReply, the same limit
				// SaveReplyEventButton_Click enforces.
				maxLengthPerReply.Text = string.Format("请将字数控制在 {0} 以内",UserDomainConfiguration.Instance().MaxLengthPerReply);
			}

			// The tab label is the event name cut to 10 characters by StringUtils.Trim and
			// HTML-encoded; the full name stays in the tooltip.
			eventHome.Text = System.Web.HttpUtility.HtmlEncode(StringUtils.Trim(eventThread.EventName, 10));
			eventHome.ToolTip = eventThread.EventName;

			// Invite visits carry InviteUserID into every tab link, so the private-event and
			// sign-up checks still see it after moving between tabs.
			if ( InviteUserID > 0 )
			{
				eventHome.NavigateUrl = ChannelUrls.Instance().ShowEventForInvite(EventID, (int)EventShowMode.Home, InviteUserID);
				eventMembers.NavigateUrl = ChannelUrls.Instance().ShowEventForInvite(EventID, (int)EventShowMode.Member, InviteUserID);
				eventPhotos.NavigateUrl = ChannelUrls.Instance().ShowEventForInvite(EventID, (int)EventShowMode.Photo, InviteUserID);
				signUpButton.NavigateUrl = ChannelUrls.Instance().ShowEventForInvite(EventID, (int)EventShowMode.SignUp, InviteUserID);
				uploadPhotoButton.NavigateUrl = ChannelUrls.Instance().ShowEventForInvite(EventID, (int)EventShowMode.UploadPhoto, InviteUserID);
			}
			else
			{
				eventHome.NavigateUrl = ChannelUrls.Instance().ShowEvent(EventID, (int)EventShowMode.Home);
				eventMembers.NavigateUrl = ChannelUrls.Instance().ShowEvent(EventID, (int)EventShowMode.Member);
				eventPhotos.NavigateUrl = ChannelUrls.Instance().ShowEvent(EventID, (int)EventShowMode.Photo);
				signUpButton.NavigateUrl = ChannelUrls.Instance().ShowEvent(EventID, (int)EventShowMode.SignUp);
				uploadPhotoButton.NavigateUrl = ChannelUrls.Instance().ShowEvent(EventID, (int)EventShowMode.UploadPhoto);
			}


			// 对匿名用户的回复处理
			if ( !(wlContext.User.IsAnonymous && (!SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting || eventThread.SecrecyType != SecrecyType.Public)) )
			{
				// The upload tab is turned on only for event members. The sign-up tab is turned on
				// only for a creator invite or when AllowSignUp accepts the user. Otherwise both
				// keep the visibility the skin gives them.
				if ( eventThread.IsEventMember(wlContext.User.UserID) )
				{
					uploadPhotoLi.Visible = true;
					uploadPhotoButton.Visible = true;
				}
				if ( InviteUserID == eventThread.UserID || eventThread.AllowSignUp(wlContext.User) )
				{
					signUpButton.Visible = true;
					signUpLi.Visible = true;
				}
				replyTip.Visible = false;
				tipContent.Visible = false;
				replyArea.Visible = true;
			}
			else
			{
				saveReplyEventButton.Enabled = false;
				replyTip.Visible = true;
				tipContent.Text = "只有登录用户才能留言";
				tipContent.Visible = true;
				replyArea.Visible = false;
			}

			// Event details. The category text falls back to an empty string when CategoryID is
			// not found in the wordbook.
			eventTime.Text = Formatter.FormatFriendlyDate(eventThread.StartTime) + " 至 " + Formatter.FormatFriendlyDate(eventThread.EndTime);
			signEndTime.Text = Formatter.FormatFriendlyDate(eventThread.SignEndTime);
			category.Text = ValueHelper.SafeWordValue(Wordbook.Instance().EventCategories, eventThread.CategoryID, "");
			category.NavigateUrl = ChannelUrls.Instance().EventShowCategory(eventThread.CategoryID, 1);
			category.Attributes["target"] = "_blank";
			area.Text = Formatter.FormatArea(eventThread.AreaID, 0, 1);
			area.NavigateUrl = ChannelUrls.Instance().EventShowArea(eventThread.AreaID, 1);
			address.Text = eventThread.ThreadPost.Address;
			secrecyType.Text = eventThread.SecrecyTypeText;

			// The club row is shown only when the event belongs to a club and clubs are enabled in
			// configuration.
			if ( eventThread.ClubID > 0 && SBConfiguration.Instance().EnableClub )
			{
				clubIDTr.Visible = true;
				clubID.Text = eventThread.ThreadPost.ClubName;
				clubID.NavigateUrl = Clubs.Components.ClubUrls.Instance().ClubDomainHome(eventThread.ClubID);
				clubID.Attributes["target"] = "_blank";
			}
			// The not-allowed text carries its own span markup, which a Literal writes out as
			// given.
			if ( eventThread.AllowPartner )
				allowPartner.Text = "允许";
			else
				allowPartner.Text = "<span class='noteRequired'>不允许</span>";

			charge.Text = eventThread.ThreadPost.Charge;
			// The contact text joins whichever of phone and email are present; with neither,
			// linkMode keeps its skin text.
			if ( !ValueHelper.IsNullOrEmpty(eventThread.ThreadPost.LinkTel) )
			{
				linkMode.Text = "联系电话：" + eventThread.ThreadPost.LinkTel + "&nbsp;&nbsp;";
				linkMode.ToolTip = "联系电话：" + eventThread.ThreadPost.LinkTel + "&nbsp;&nbsp;";
			}
			if ( !ValueHelper.IsNullOrEmpty(eventThread.ThreadPost.Email) )
			{
				linkMode.Text += "Email：" + eventThread.ThreadPost.Email;
				linkMode.ToolTip += "Email：" + eventThread.ThreadPost.Email;
			}
			body.Text = eventThread.ThreadPost.Body;

			// Form defaults: a signed-in user sees their nick name; otherwise FormatUsername
			// supplies the display text for the user's id.
			if ( replier != null )
			{
				if ( wlContext.User.UserID > 0 )
					replier.Text = wlContext.User.NickName;
				else
					replier.Text = Formatter.FormatUsername(wlContext.User.UserID, wlContext.User.NickName);
			}

			if ( linkTel != null )
				linkTel.Text = wlContext.User.Mobile;

			if ( email != null )
				email.Text = wlContext.User.PublicEmail;

			// The companion count starts at "0", which SaveReplyEventButton_Click later parses
			// with int.Parse, and gender starts at NotSet.
			if (otherActorCount != null)
				otherActorCount.Text = "0";

			if ( gender != null )
				gender.SelectedValue = Gender.NotSet;

			// Each reply goes to one list by type. Approved sign-ups become members, and sign-ups
			// in any other status go to the pending list. Only approved feedback and photos are
			// kept. Other reply types are not added anywhere.
			foreach ( EventPost eventPost in eventThread.Replies )
			{
				switch ( eventPost.ReplyType )
				{
					case EventReplyType.SignUp: //报名
						if ( eventPost.ReplyStatus == EventReplyStatus.Approved )
							membersDataSource.Add(eventPost);
						else
							notApprovedMembersDataSource.Add(eventPost);
						break;
					case EventReplyType.Feedback: //留言
						if ( eventPost.ReplyStatus == EventReplyStatus.Approved )
							feedbacksDataSource.Add(eventPost);
						break;
					case EventReplyType.UploadPhoto: //上传照片
						if ( eventPost.ReplyStatus == EventReplyStatus.Approved )
							photosDataSource.Add(eventPost);
						break;
				}
			}

			string action = string.Empty;
			// Shows one content panel per mode and binds only the repeater that panel needs, so
			// the other repeaters stay unbound on this request.
			switch ( ShowMode )
			{
				case EventShowMode.Home:
					eventHomeDiv.Visible = true;
					feedbacksDiv.Visible = true;
					feedbacksRepeater.DataSource = feedbacksDataSource;
					feedbacksRepeater.DataBind();
					notApprovedMembersDiv.Visible = false;				
					membersDiv.Visible = false;
					photosDiv.Visible = false;
					replyEventDiv.Visible = false;
					replayTr.Visible = true;
					myName.Visible = true;
					action = "活动首页";
					break;
				case EventShowMode.Member: // 此活动的会员名单
					eventHomeDiv.Visible = false;
					feedbacksDiv.Visible = false;					
					// Only the creator binds the pending sign-up list, and its panel is shown only
					// for NeedApproval events, so other viewers never see pending applicants.
					if ( wlContext.User.UserID == eventThread.UserID )
					{
						if ( eventThread.SecrecyType == SecrecyType.NeedApproval )
						{
							notApprovedMembersDiv.Visible = true;
						}
						notApprovedMembersRepeater.DataSource = notApprovedMembersDataSource;
						notApprovedMembersRepeater.DataBind();
					}
					membersDiv.Visible = true;
					membersRepeater.DataSource = membersDataSource;
					membersRepeater.DataBind();
					photosDiv.Visible = false;
					replyEventDiv.Visible = false;
					saveDiv.Visible = false;
					action = "成员名单";
					break;
				case EventShowMode.Photo: // 活动照片
					eventHomeDiv.Visible = false;
					feedbacksDiv.Visible = false;
					notApprovedMembersDiv.Visible = false;
					membersDiv.Visible = false;
					photosDiv.Visible = true;	
					photosRepeater.DataSource = photosDataSource;
					photosRepeater.DataBind();
					replyEventDiv.Visible = false;
					saveDiv.Visible = false;
					action = "活动照片";
					break;
				case EventShowMode.PostFeedback: // 活动留言
					eventHomeDiv.Visible = false;
					feedbacksDiv.Visible = false;
					notApprovedMembersDiv.Visible = false;
					membersDiv.Visible = false;
					photosDiv.Visible = false;
					replyEventDiv.Visible = true;
					myName.Visible = true;
					action = "填写留言";
					break;
				case EventShowMode.SignUp: // 报名参加
					eventHomeDiv.Visible = false;
					feedbacksDiv.Visible = false;
					notApprovedMembersDiv.Visible = false;
					membersDiv.Visible = false;
					photosDiv.Visible = false;
					replyEventDiv.Visible = true;
					// The sign-up form turns on its extra rows: companion count, contact, email
					// and address.
					otherActorCountTr.Visible = true;
					email.Visible = true;
					comateCount.Visible = true;
					myName.Visible = true;
					linkModeTr.Visible = true;
					replyAddressTr.Visible = true;

					// Sign-up is blocked, checked in this order, for the creator, for anonymous
					// users, for club events and after SignEndTime. Each case either disables the
					// button or hides the form behind a tip. Example: when SignEndTime is
					// yesterday, DateTime.Compare returns a negative value and the tip says the
					// sign-up time has passed.
					if ( wlContext.User.UserID == eventThread.UserID )
					{
						saveReplyEventButton.Text = "活动发起人无需报名";
						saveReplyEventButton.Enabled = false;
					}
					else
					{
						if ( wlContext.User.IsAnonymous )
						{
							replyArea.Visible = false;
							replyTip.Visible = true;
							tipContent.Text = "请先登录";
							tipContent.Visible = true;
						}
						else
						{
							if ( eventThread.SecrecyType == SecrecyType.Club )
							{
								replyArea.Visible = false;
								replyTip.Visible = true;
								tipContent.Visible = true;
								tipContent.Text = "报名仅限圈子成员";
							}
							else if ( DateTime.Compare(eventThread.SignEndTime, DateTime.Now) < 0 )
							{
								replyArea.Visible = false;
								replyTip.Visible = true;
								tipContent.Visible = true;
								tipContent.Text = "报名时间已过";
							}
						}
					}
					action = "报名参加";
					break;
				case EventShowMode.UploadPhoto: // 上传照片
					eventHomeDiv.Visible = false;
					feedbacksDiv.Visible = false;
					notApprovedMembersDiv.Visible = false;
					membersDiv.Visible = false;
					photosDiv.Visible = false;
					replyEventDiv.Visible = true;
					uploadPhotoTr.Visible = true;
					replayTr.Visible = true;
					myName.Visible = true;
					action = "上传照片";
					// Uploading is limited to members and event administrators; anyone else keeps
					// the tab but sees a tip instead of the form.
					if ( !eventThread.IsEventMember(wlContext.User.UserID) && !wlContext.User.IsEventAdministrator )
					{
						replyArea.Visible = false;
						replyTip.Visible = true;
						tipContent.Visible = true;
						tipContent.Text = "上传图片仅限活动成员";
					}
					break;
				// Unknown modes fall back to the home layout, but unlike Home they leave the reply
				// panel, reply row and name row as the skin sets them.
				default:
					eventHomeDiv.Visible = true;
					feedbacksDiv.Visible = true;
					feedbacksRepeater.DataSource = feedbacksDataSource;
					feedbacksRepeater.DataBind();
					notApprovedMembersDiv.Visible = false;
					membersDiv.Visible = false;
					photosDiv.Visible = false;
					action = "活动首页";
					break;
			}

			// The title is action:EventName, then the channel name, then the site name, joined by
			// the browser title separator. With " - " as the separator this gives "action:name -
			// channel - site".
			string title = string.Format("{1}{0}{2}{0}{3}", Globals.BrowserTitleSeparator, action + ":" + eventThread.EventName, "活动频道", Globals.SiteName);
			Header.AddTitle(title, this.Context);
		}


		/// <summary>
		/// Only Item and AlternatingItem rows carry an EventPost, so header, footer and separator
		/// items are skipped.
		/// </summary>
		protected void FeedbacksRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				EventPost ePost = (EventPost)e.Item.DataItem;
				if ( ePost != null )
				{
					SpaceBuilder.Controls.UserAvatar userAvatar = e.Item.FindControl("Avatar") as SpaceBuilder.Controls.UserAvatar;
					if ( userAvatar != null )
					{
						// The avatar is set only when the replier's user record is found.
						User replier = Users.GetUser(ePost.ReplierUserID, false);
						if ( replier != null )
						{
							userAvatar.User = replier;
						}
					}
					HyperLink replier1 = e.Item.FindControl("Replier") as HyperLink;
					if ( replier1 != null )
					{
						replier1.Text = Formatter.FormatUsername(ePost.ReplierUserID, ePost.Replier);
						// The name links to the user's events page only for a positive
						// ReplierUserID, so replies without a user id show plain text.
						if ( ePost.ReplierUserID > 0 )
							replier1.NavigateUrl = UserUrls.Instance().UserChannelHome(ePost.ReplierUserID, UserDomainMenuType.MyEvents);
						replier1.Attributes["target"] = "_blank";
					}
					Literal createDate = e.Item.FindControl("CreateDate") as Literal;
					if ( createDate != null )
						createDate.Text = Formatter.FormatFriendlyDate(ePost.CreateDate);
					Literal body = e.Item.FindControl("Body") as Literal;
					if ( body != null )
						body.Text = ePost.Body;

					// 显示删除按钮
					if ( wlContext.User.UserID == eventThread.UserID || wlContext.User.IsEventAdministrator )
					{
						// The creator and event administrators may delete feedback. The post id
						// travels in CommandArgument, and declining the browser confirm cancels
						// the postback.
						LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
						if ( deleteButton != null )
						{
							deleteButton.Visible = true;
							deleteButton.CommandArgument = ePost.PostID.ToString();
							deleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此留言吗？') ) {return false; } ";
						}
					}
				}
			}
		}


		/// <summary>
		/// Deletes the feedback whose id came from the row's CommandArgument, then rebuilds the
		/// page in place by calling BindData, whereas the other repeaters redirect to RawUrl.
		/// </summary>
		protected void FeedbacksRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
				case "Delete":
					EventPost ePost = new EventPost();
					ePost.EventID = EventID;
					ePost.PostID = int.Parse((string)e.CommandArgument);
					ePost.ReplyType = EventReplyType.Feedback;
					SpaceBuilder.Events.Components.Events.DeleteEventPost(ePost);
					BindData();
					break;
			}
		}


		/// <summary>
		/// Pending sign-up row. Name, gender (falling back to a "not filled" text), companion count
		/// and date are shown to every viewer. Contact, address and the sign-up message are filled
		/// only for the creator.
		/// </summary>
		protected void NotApprovedMembersRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				EventPost ePost = (EventPost)e.Item.DataItem;
				if ( ePost != null )
				{
					HyperLink replier = e.Item.FindControl("Replier") as HyperLink;
					if ( replier != null )
					{
						replier.Text = Formatter.FormatUsername(ePost.ReplierUserID, ePost.Replier);
						replier.NavigateUrl = UserUrls.Instance().UserChannelHome(ePost.ReplierUserID, UserDomainMenuType.MyEvents);
						replier.Attributes["target"] = "_blank";
					}
					Literal gender = e.Item.FindControl("Gender") as Literal;
					if ( gender != null )
					{
						gender.Text = ValueHelper.SafeWordValue(Wordbook.Instance().Genders, (int)ePost.Gender, "未填");
					}
					Literal otherActorCount = e.Item.FindControl("OtherActorCount") as Literal;
					if ( otherActorCount != null )
						otherActorCount.Text = ePost.OtherActorCount + "人";
					Literal createDate = e.Item.FindControl("CreateDate") as Literal;
					if ( createDate != null )
						createDate.Text = Formatter.FormatDate(ePost.CreateDate);

					if ( wlContext.User.UserID == eventThread.UserID )
					{
						Label linkMode = e.Item.FindControl("LinkMode") as Label;
						if ( linkMode != null )
						{
							if ( !ValueHelper.IsNullOrEmpty(ePost.LinkTel) )
							{
								// Text and tooltip are appended with +=, so any text the skin puts
								// in LinkMode stays in front.
								linkMode.Text += "联系电话：" + ePost.LinkTel + "&nbsp;&nbsp;";
								linkMode.ToolTip += "联系电话：" + ePost.LinkTel + "&nbsp;&nbsp;";
							}
							if ( !ValueHelper.IsNullOrEmpty(ePost.Email) )
							{
								linkMode.Text += "Email：" + ePost.Email;
								linkMode.ToolTip += "Email：" + ePost.Email;
							}
						}

						Literal address = e.Item.FindControl("Address") as Literal;
						if ( address != null )
							address.Text = ePost.Address;
						Literal body = e.Item.FindControl("Body") as Literal;
						if ( body != null )
							body.Text = ePost.Body;
					}

					Literal replyStatus = e.Item.FindControl("ReplyStatus") as Literal;
					if ( replyStatus != null )
						replyStatus.Text = ePost.ReplyStatusText;

					// 活动创建人处理成员管理
					if ( wlContext.User.UserID == eventThread.UserID )
					{
						// The delete, approve and reject buttons appear only for the creator, each
						// carrying the post id as its command argument.
						LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
						if ( deleteButton != null )
						{
							deleteButton.Visible = true;
							deleteButton.CommandArgument = ePost.PostID.ToString();
							deleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此成员吗？') ) {return false; } ";
						}
						LinkButton approveButton = e.Item.FindControl("ApproveButton") as LinkButton;
						if ( approveButton != null )
						{
							approveButton.Visible = true;
							approveButton.CommandArgument = ePost.PostID.ToString();
						}
						LinkButton notApproveButton = e.Item.FindControl("NotApproveButton") as LinkButton;
						if ( notApproveButton != null )
						{
							notApproveButton.Visible = true;
							notApproveButton.CommandArgument = ePost.PostID.ToString();
						}
					}
				}
			}
		}


		/// <summary>
		/// Each command changes the sign-up post and then redirects to the current URL with
		/// endResponse true. The page is rebuilt by a fresh request, where DataBind runs, so the
		/// row appears in the list matching its new status.
		/// </summary>
		protected void NotApprovedMembersRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
				case "Delete":
					EventPost ePost = new EventPost();
					ePost.EventID = EventID;
					ePost.PostID = int.Parse((string)e.CommandArgument);
					ePost.ReplyType = EventReplyType.SignUp;
					SpaceBuilder.Events.Components.Events.DeleteEventPost(ePost);
					this.Context.Response.Redirect(wlContext.RawUrl, true);
					break;
				case "Approve":
					SpaceBuilder.Events.Components.Events.SetEventPostStatus(EventID, int.Parse((string)e.CommandArgument), EventReplyType.SignUp, EventReplyStatus.Approved);
					this.Context.Response.Redirect(wlContext.RawUrl, true);
					break;
				case "NotApprove":
					SpaceBuilder.Events.Components.Events.SetEventPostStatus(EventID, int.Parse((string)e.CommandArgument), EventReplyType.SignUp, EventReplyStatus.NotApproved);
					this.Context.Response.Redirect(wlContext.RawUrl, true);
					break;
			}
		}


		/// <summary>
		/// Approved member row, filled like the pending row. The body goes into a Label so that the
		/// full text is also in its tooltip.
		/// </summary>
		protected void MembersRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				EventPost ePost = (EventPost)e.Item.DataItem;
				if ( ePost != null )
				{
					HyperLink replier = e.Item.FindControl("Replier") as HyperLink;
					if ( replier != null )
					{
						replier.Text = Formatter.FormatUsername(ePost.ReplierUserID, ePost.Replier);
						replier.NavigateUrl = UserUrls.Instance().UserChannelHome(ePost.ReplierUserID, UserDomainMenuType.MyEvents);
						replier.Attributes["target"] = "_blank";
					}
					Literal gender = e.Item.FindControl("Gender") as Literal;
					if ( gender != null )
					{
						gender.Text = ValueHelper.SafeWordValue(Wordbook.Instance().Genders, (int)ePost.Gender, "未填");
					}
					Literal otherActorCount = e.Item.FindControl("OtherActorCount") as Literal;
					if ( otherActorCount != null )
						otherActorCount.Text = ePost.OtherActorCount + "人";
					Literal createDate = e.Item.FindControl("CreateDate") as Literal;
					if ( createDate != null )
						createDate.Text = Formatter.FormatDate(ePost.CreateDate);

					if ( wlContext.User.UserID == eventThread.UserID )
					{
						Label linkMode = e.Item.FindControl("LinkMode") as Label;
						if ( linkMode != null )
						{
							if ( !ValueHelper.IsNullOrEmpty(ePost.LinkTel) )
							{
								linkMode.Text += "电话：" + ePost.LinkTel + "&nbsp;&nbsp;";
								linkMode.ToolTip += "联系电话：" + ePost.LinkTel;
							}
							if ( !ValueHelper.IsNullOrEmpty(ePost.Email) )
							{
								linkMode.Text += "Email：" + ePost.Email;
								linkMode.ToolTip += "   " + "Email：" + ePost.Email;
							}
						}

						Literal address = e.Item.FindControl("Address") as Literal;
						if ( address != null )
							address.Text = ePost.Address;
						Label body = e.Item.FindControl("Body") as Label;
						if ( body != null )
						{
							body.Text = ePost.Body;
							body.ToolTip = ePost.Body;
						}
					}

					// 显示删除按钮
					if ( wlContext.User.UserID == eventThread.UserID )
					{
						LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
						if ( deleteButton != null )
						{
							deleteButton.Visible = true;
							deleteButton.CommandArgument = ePost.PostID.ToString();
							deleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此成员吗？') ) {return false; } ";
						}
					}
				}
			}
			else if (e.Item.ItemType == ListItemType.Header )
			{
				// The header's management column is shown only to the creator, matching the delete
				// buttons shown in the rows.
				if ( wlContext.User.UserID == eventThread.UserID )
				{
					Literal manageTh = e.Item.FindControl("ManageTh") as Literal;
					if ( manageTh != null )
					{
						manageTh.Visible = true;
					}
				}
			}
		}


		/// <summary>
		/// Removes an approved sign-up, then reloads through a redirect so the members list is
		/// rebuilt from stored data.
		/// </summary>
		protected void MembersRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
				case "Delete":
					EventPost ePost = new EventPost();
					ePost.EventID = EventID;
					ePost.PostID = int.Parse((string)e.CommandArgument);
					ePost.ReplyType = EventReplyType.SignUp;
					SpaceBuilder.Events.Components.Events.DeleteEventPost(ePost);
					this.Context.Response.Redirect(wlContext.RawUrl, true);
					break;
			}
		}


		protected void PhotosRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				EventPost ePost = (EventPost)e.Item.DataItem;
				// Rows without an attachment are left empty and are not counted toward the row
				// breaks.
				if ( ePost != null && ePost.Attachment != null )
				{
					showedPhotoCount++;

					//每二个换一行
					if ( showedPhotoCount % 2 == 0 && showedPhotoCount < photosDataSource.Count )
					{
						Literal showTr = e.Item.FindControl("ShowTr") as Literal;
						showTr.Text = "</tr><tr>";
						showTr.Visible = true;
					}

					// The thumbnail uses PhotoDisplayWidth and PhotoDisplayHeight, while the link
					// opens the full attachment in a new window.
					Image photo = e.Item.FindControl("Photo") as Image;
					if ( photo != null )
						photo.ImageUrl = EventAttachmentSettings.DirectPathThumb(ePost.Attachment, PhotoDisplayWidth, PhotoDisplayHeight);
					HyperLink photoHyperLink = e.Item.FindControl("PhotoHyperLink") as HyperLink;
					if ( photoHyperLink != null )
					{
						photoHyperLink.NavigateUrl = EventAttachmentSettings.DirectPath(ePost.Attachment);
						photoHyperLink.Attributes["target"] = "_blank";
					}
					HyperLink replier = e.Item.FindControl("Replier") as HyperLink;
					if ( replier != null )
					{
						replier.Text = Formatter.FormatUsername(ePost.ReplierUserID, ePost.Replier);
						replier.NavigateUrl = UserUrls.Instance().UserChannelHome(ePost.ReplierUserID, UserDomainMenuType.MyEvents);
						replier.Attributes["target"] = "_blank";
					}
					Literal createDate = e.Item.FindControl("CreateDate") as Literal;
					if ( createDate != null )
						createDate.Text = Formatter.FormatFriendlyDate(ePost.CreateDate);
					Label body = e.Item.FindControl("Body") as Label;
					if ( body != null )
					{
						// The caption is the body trimmed to 60 by TrimHtml, with the tag-stripped
						// full text as its tooltip.
						body.Text = HtmlUtils.TrimHtml(ePost.Body, 60);
						body.ToolTip = HtmlUtils.StripAllTags(ePost.Body, true);
					}
					
					// 显示删除按钮
					if ( wlContext.User.UserID == eventThread.UserID )
					{
						// Only the creator sees the photo delete button; it carries the post id
						// for PhotosRepeater_ItemCommand.
						LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
						if ( deleteButton != null )
						{
							deleteButton.Visible = true;
							deleteButton.CommandArgument = ePost.PostID.ToString();
							deleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此照片吗？') ) {return false; } ";
						}
					}
				}				
			}
		}


		/// <summary>
		/// Deletes the photo reply, then redirects so the photo list is rebuilt without it.
		/// </summary>
		protected void PhotosRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
				case "Delete":
					EventPost ePost = new EventPost();
					ePost.EventID = EventID;
					ePost.PostID = int.Parse((string)e.CommandArgument);
					ePost.ReplyType = EventReplyType.UploadPhoto;
					SpaceBuilder.Events.Components.Events.DeleteEventPost(ePost);
					this.Context.Response.Redirect(wlContext.RawUrl, true);
					break;
			}
		}


		/// <summary>
		/// Stores the form as a reply whose type follows ShowMode: SignUp makes a sign-up,
		/// UploadPhoto a photo, and any other mode a feedback.
		/// </summary>
		protected void SaveReplyEventButton_Click(object sender, EventArgs e)
		{
			// The event is read again here because on a postback OnLoad does not run BindData, so
			// the eventThread field is not loaded on this request.
			EventThread eventThread = SpaceBuilder.Events.Components.Events.GetEvent(EventID);
			// 对匿名用户的回复处理
			if ( wlContext.User.IsAnonymous && eventThread.SecrecyType != SecrecyType.Public)
			{
				// Anonymous users may save only on public events; otherwise the click does
				// nothing.
				return;
			}

			// The feedback-style modes need a body; an empty editor marks its validator invalid
			// and stops the save.
			if ( ( ShowMode == EventShowMode.PostFeedback || ShowMode == EventShowMode.Home ||
					ShowMode == EventShowMode.Member || ShowMode == EventShowMode.Photo ) &&
					ValueHelper.IsNullOrEmpty(replyBody.Text) )
			{
				replyBodyCustomValidator.IsValid = false;
				return;
			}
			if ( ShowMode == EventShowMode.UploadPhoto )
			{
				if ( uploadPhoto.PostedFile != null && uploadPhoto.PostedFile.ContentLength > 0 )
				{
					// A posted photo's file name must match the gallery attachment regex. An
					// absent or empty file passes this check and is rejected further down.
					if ( !( (AttachmentSettings)GalleryConfiguration.Instance().AttachmentSettings).ValidationRegex.IsMatch(uploadPhoto.PostedFile.FileName) )
					{
						uploadPhotoCustomValidator.IsValid = false;
						return;
					}
				}
			}

			// ReplierUserID and Replier come from the current user, whether signed in or
			// anonymous.
			EventPost ePost = new EventPost();
			ePost.EventID = EventID;
			ePost.ReplierUserID = wlContext.User.UserID;
			ePost.Replier = wlContext.User.DisplayName;

			if ( ShowMode == EventShowMode.SignUp )
			{
				ePost.Gender = gender.SelectedValue;
				// Sign-up reads gender, companion count, contact and address from the form; the
				// count text is parsed with int.Parse.
				ePost.OtherActorCount = int.Parse(otherActorCount.Text);
				ePost.LinkTel = linkTel.Text;
				ePost.Email = email.Text;
				ePost.Address = replyAddress.Text;
				ePost.ReplyType = EventReplyType.SignUp;
				// A sign-up to a NeedApproval event waits for the creator's review and lands in
				// the pending list; every other reply is stored as approved.
				if ( eventThread.SecrecyType == SecrecyType.NeedApproval )
					ePost.ReplyStatus = EventReplyStatus.WaitingForApproval;
				else
					ePost.ReplyStatus = EventReplyStatus.Approved;
			}
			else
			{
				ePost.ReplyStatus = EventReplyStatus.Approved;
				if ( ShowMode == EventShowMode.UploadPhoto )
					ePost.ReplyType = EventReplyType.UploadPhoto;
				else
					ePost.ReplyType = EventReplyType.Feedback;
			}

			if ( !ValueHelper.IsNullOrEmpty(replyBody.Text) )
			{
				// Length is measured on the text with tags stripped, so markup does not count
				// against MaxLengthPerReply. An over-long body marks the validator invalid and
				// redirects back to RawUrl.
				if ( HtmlUtils.StripAllTags(replyBody.Text, true).Length > UserDomainConfiguration.Instance().MaxLengthPerReply )
				{
					replyBodyCustomValidator.ErrorMessage = string.Format("请将字数控制在 {0} 以内", UserDomainConfiguration.Instance().MaxLengthPerReply);
					replyBodyCustomValidator.IsValid = false;
					this.Context.Response.Redirect(wlContext.RawUrl);
				}
				ePost.Body = replyBody.Text;
			}
			if ( ShowMode == EventShowMode.UploadPhoto )
			{
				// A photo reply needs a non-empty file. The attachment is built from the posted
				// file and tagged with the event and uploader before ReplyEvent saves the post.
				if ( uploadPhoto.PostedFile == null || uploadPhoto.PostedFile.ContentLength == 0 )
				{
					uploadPhotoCustomValidator.IsValid = false;
					return;
				}
				EventPostAttachment attachment = new EventPostAttachment(uploadPhoto.PostedFile);
				attachment.EventID = EventID;
				attachment.UserID = wlContext.User.UserID;
				ePost.Attachment = attachment;
			}

			int postID = SpaceBuilder.Events.Components.Events.ReplyEvent(ePost);

			// After saving, the button is disabled and a success message is shown; for
			// NeedApproval sign-ups it says the request waits for review.
			saveReplyEventButton.Enabled = false;
			statusMessage.Visible = true;
			statusMessage.MessageType = StatusMessageType.Success;
			switch ( ShowMode )
			{
				case EventShowMode.Home:
				case EventShowMode.Member:
				case EventShowMode.Photo:
				case EventShowMode.PostFeedback:
					statusMessage.Text = "您的留言发布成功";
					break;
				case EventShowMode.SignUp:
					if ( eventThread.SecrecyType == SecrecyType.NeedApproval )
					{
						statusMessage.Text = "您的报名已经提交，请等待发起人审核";
					}
					else
					{
						statusMessage.Text = "您的报名提交成功";
					}
					break;
				case EventShowMode.UploadPhoto:
					statusMessage.Text = "您的照片上传成功";
					break;
			}

			// The message then redirects: sign-up returns to the event home, upload goes to the
			// photo tab, and the other modes reload the current URL.
			statusMessage.EnableRedirect = true;
			if ( ShowMode == EventShowMode.SignUp )
				statusMessage.RedirectUrl = ChannelUrls.Instance().ShowEvent(EventID);
			else if ( ShowMode == EventShowMode.UploadPhoto )
				statusMessage.RedirectUrl = ChannelUrls.Instance().ShowEvent(EventID, (int)EventShowMode.Photo);
			else
				statusMessage.RedirectUrl = wlContext.RawUrl;
		}


		/// <summary>
		/// Event shown by the page; OnLoad replaces it with a positive EventID from the query
		/// string.
		/// </summary>
		public int EventID
		{
			get
			{
				return _eventID;
			}
			set
			{
				_eventID = value;
			}
		}

		/// <summary>
		/// Current tab; besides choosing the panels, it decides the reply type
		/// SaveReplyEventButton_Click stores.
		/// </summary>
		public EventShowMode ShowMode
		{
			get
			{
				return _showMode;
			}
			set
			{
				_showMode = value;
			}
		}

		/// <summary>
		/// Values of 0 or less mean no invite; BindData tests for a positive value before building
		/// the invite links.
		/// </summary>
		public int InviteUserID
		{
			get
			{
				return _inviteUserID;
			}
			set
			{
				_inviteUserID = value;
			}
		}

		/// <summary>
		/// Public so that the thumbnail size can be changed before the photos repeater binds.
		/// </summary>
		public int PhotoDisplayWidth
		{
			get
			{
				return photoDisplayWidth;
			}
			set
			{
				photoDisplayWidth = value;
			}
		}

		public int PhotoDisplayHeight
		{
			get
			{
				return photoDisplayHeight;
			}
			set
			{
				photoDisplayHeight = value;
			}
		}
	}
}
