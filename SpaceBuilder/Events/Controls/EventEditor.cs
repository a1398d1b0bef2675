/*
 * Renders a skinned form for creating or editing an event. OnInit picks the skin,
 * AttachChildControls finds the skin's controls by ID and wires the save button and the
 * member-limit checkbox, and OnLoad checks sign-in and rank, reads EventID and ClubID from the
 * query string and fills the form on first load. An EventID above zero selects the edit path in
 * both Bind and Save_Click; otherwise a new event is built. On save, PopulateEventThread copies
 * the form onto an EventThread, which is then created or updated. An optional uploaded logo is
 * then stored, the event is saved again, and the response redirects to the event page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Clubs.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Configuration;
using SpaceBuilder.Utils;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Events.Configuration;
using TunyNet.Utils;

namespace SpaceBuilder.Events.Controls
{
	/// <summary>
	/// 发起活动的编辑器
	/// </summary>
	public class EventEditor : TemplatedWebControl
	{
		/// <summary>
		/// Captured when the control is constructed and read again in OnInit, so later members use
		/// the request context current at initialisation.
		/// </summary>
		SBContext wlContext = SBContext.Current;
		#region Child Controls
		private Literal pageTitle;

		/// <summary>
		/// 活动的名称
		/// </summary>
		private TextBox eventName;

		/// <summary>
		/// 活动的类别
		/// </summary>
		private EventCategoryDropDownList categoryID;

		/// <summary>
		/// 发起活动的地址
		/// </summary>
		private AjaxAreaDropDownList ajaxAreaList;

		/// <summary>
		/// 保密型选择
		/// </summary>
		private RadioButtonList secrecyType;

		/// <summary>
		/// 圈子活动Tr
		/// </summary>
		private HtmlTableRow clubIDTr;

		/// <summary>
		/// 创建活动的圈子
		/// </summary>
		private MyClubsDropDownList clubID;

		/// <summary>
		/// 圈子的验证
		/// </summary>
		private CustomValidator clubIDCustomValidator;

		/// <summary>
		/// 活动开始时间
		/// </summary>
		private DatePickerCalendar startTime;

		/// <summary>
		/// 活动结束时间
		/// </summary>
		private DatePickerCalendar endTime;

		/// <summary>
		/// 报名截止时间
		/// </summary>
		private DatePickerCalendar signEndTime;

		/// <summary>
		/// 人数限制
		/// </summary>
		private TextBox meberCountLimit;

		/// <summary>
		/// 人数限制checkBox
		/// </summary>
		private CheckBox meberCountLimitCheckBox;

		/// <summary>
		/// 允许携伴
		/// </summary>
		private YesNoRadioButtonList allowPartner;

		/// <summary>
		/// 活动的地点
		/// </summary>
		private TextBox address;

		/// <summary>
		/// 费用
		/// </summary>
		private TextBox charge;

		/// <summary>
		/// 电子邮箱
		/// </summary>
		private TextBox email;

		/// <summary>
		/// 联系电话
		/// </summary>
		private TextBox linkTel;

		/// <summary>
		/// 活动的封面
		/// </summary>
		private EventLogo eventLogo;

		/// <summary>
		/// 上传的文件
		/// </summary>
		private HtmlInputFile logoToUpload;

		/// <summary>
		/// 文件的扩展名验证
		/// </summary>
		private CustomValidator logoCustomValidator;

		/// <summary>
		/// 活动描叙
		/// </summary>
		private Editor body;

		/// <summary>
		/// 保存按钮
		/// </summary>
		private LinkButton saveButton;

		/// <summary>
		/// 取消按钮
		/// </summary>
		private LinkButton cancelButton;

		/// <summary>
		/// 状态信息
		/// </summary>
		private StatusMessage statusMessage;

		/// <summary>
		/// 编辑区
		/// </summary>
		private HtmlGenericControl editContent;

		/// <summary>
		/// 活动的审核标识
		/// </summary>
		private HtmlTableRow eventStatusSetTr;

		/// <summary>
		/// 活动的状态IDropDownList
		/// </summary>
		private EventStatusDropDownList eventStatusSet;
		#endregion

		protected override void OnInit(EventArgs e)
		{
			// A null SkinName falls back to the default event editor skin; any other value is used
			// as the skin path as given.
			if (this.SkinName == null)
				ExternalSkinFileName = @"Events/Skin-EventEditor.ascx";
			else
				ExternalSkinFileName = this.SkinName;
			wlContext = SBContext.Current;
			base.OnInit(e);
		}

		/// <summary>
		/// Each lookup uses an as-cast, so a skin without a control of that ID or type leaves the
		/// field null; the checkbox and save button are dereferenced here and so must exist in the
		/// skin.
		/// </summary>
		protected override void AttachChildControls()
		{
			//绑定表现层
			pageTitle = this.FindControl("PageTitle") as Literal;
			eventName = this.FindControl("EventName") as TextBox;
			categoryID = this.FindControl("CategoryID") as EventCategoryDropDownList;
			ajaxAreaList = this.FindControl("AjaxAreaList") as AjaxAreaDropDownList;
			secrecyType = this.FindControl("SecrecyType") as RadioButtonList;
			clubIDTr = this.FindControl("ClubIDTr") as HtmlTableRow;
			clubID = this.FindControl("ClubID") as MyClubsDropDownList;
			clubIDCustomValidator = this.FindControl("ClubIDCustomValidator") as CustomValidator;
			startTime = this.FindControl("StartTime") as DatePickerCalendar;
			endTime = this.FindControl("EndTime") as DatePickerCalendar;
			signEndTime = this.FindControl("SignEndTime") as DatePickerCalendar;
			meberCountLimit = this.FindControl("MeberCountLimit") as TextBox;
			meberCountLimitCheckBox = this.FindControl("MeberCountLimitCheckBox") as CheckBox;
			// AutoPostBack makes ticking or clearing the box post back at once, so
			// MeberCountLimitCheckBox_CheckedChanged can lock or unlock the limit box before the
			// form is saved.
			meberCountLimitCheckBox.AutoPostBack= true;
			meberCountLimitCheckBox.CheckedChanged += new System.EventHandler(MeberCountLimitCheckBox_CheckedChanged);
			allowPartner = this.FindControl("AllowPartner") as YesNoRadioButtonList;
			address = this.FindControl("Address") as TextBox;
			charge = this.FindControl("Charge") as TextBox;
			email = this.FindControl("Email") as TextBox;
			linkTel = this.FindControl("LinkTel") as TextBox;
			eventLogo = this.FindControl("EventLogo") as EventLogo;
			logoToUpload = this.FindControl("LogoToUpload") as HtmlInputFile;
			logoCustomValidator = this.FindControl("LogoCustomValidator") as CustomValidator;
			body = this.FindControl("Body") as Editor;
			saveButton = this.FindControl("SaveButton") as LinkButton;
			cancelButton = this.FindControl("CancelButton") as LinkButton;
			saveButton = this.FindControl("SaveButton") as LinkButton;
			// The Click handler has to be attached on every request, postbacks included, for
			// Save_Click to run.
			saveButton.Click += new EventHandler(Save_Click);
			statusMessage = this.FindControl("StatusMessage") as StatusMessage; ;
			editContent = this.FindControl("EditContent") as HtmlGenericControl;
			eventStatusSetTr = this.FindControl("EventStatusSetTr") as HtmlTableRow;
			eventStatusSet = this.FindControl("EventStatusSet") as EventStatusDropDownList; ;
		}

		/// <summary>
		/// Order matters here: child controls must exist before the rank check touches editContent
		/// and statusMessage, and EventID and ClubID must be read from the query string before Bind
		/// uses them.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.EnsureChildControls();
			

			// Anonymous users are handed to RedirectOrExcpetion with AccessDenied before the
			// administrator and rank checks.
			if (wlContext.User.IsAnonymous)
				PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);

			
			
			//如果不是管理员时，进行权限验证
			if (!wlContext.User.IsEventAdministrator)
				
				//验证用户组
				if (wlContext.User.Statistics.Rank < EventConfiguration.Instance().MinimumUserRankForCreateEvent)
				{
					//隐藏编辑器
					this.editContent.Visible = false;
					//显示出错信息
					this.statusMessage.Visible = true;
					this.statusMessage.MessageType = StatusMessageType.Information;
					this.statusMessage.Text = String.Format("对不起，只有{0}级以上的用户才能创建活动，您现在的级别是{1}", EventConfiguration.Instance().MinimumUserRankForCreateEvent, wlContext.User.RankName);
					// Returning here skips query-string parsing and Bind, so EventID and ClubID
					// stay at -1 and the hidden form is left unbound.
					return;
				}

			//验证是否包含参数eventID，如果包含，是编辑，否则是新建
			if (wlContext.GetIntFromQueryString("EventID", 0) > 0)
				this.EventID = wlContext.GetIntFromQueryString("EventID", 0);

			//验证是否包含参数ClubID
			if (wlContext.GetIntFromQueryString("ClubID", 0) > 0)
				this.ClubID = wlContext.GetIntFromQueryString("ClubID", 0);

			//如果不是回发，那么绑定数据
			if (!this.Page.IsPostBack)
				Bind();

		}

		/// <summary>
		/// Fills the form on the first, non-postback load. The edit path loads the stored event,
		/// checks that the user is its creator or an event administrator, and copies its fields
		/// into the controls. The create path binds the user's clubs and fills defaults from the
		/// user's profile.
		/// </summary>
		private void Bind()
		{			
			EventThread eventThread;

			if (this.EventID > 0)
				pageTitle.Text = @"更新活动";
			else
				pageTitle.Text = @"发起活动";

			//更新页面
			Header.AddTitle(pageTitle.Text, wlContext.Context);

			//出版范围
			secrecyType.Items.Clear();
			// Item values are the enum's integer value as text; PopulateEventThread and Save_Click
			// turn them back into SecrecyType with int.Parse.
			secrecyType.Items.Add(new ListItem(@"公开型：任何人都可以参加，无需获得批准", ((int)SecrecyType.Public).ToString()));
			secrecyType.Items.Add(new ListItem(@"半公开：任何人都可以报名，但需获得批准", ((int)SecrecyType.Secret).ToString()));

			//如果用户是注册用户，那么才允许选择保密型
			if (wlContext.User.UserType == UserType.Registered)
				secrecyType.Items.Add(new ListItem(@"私有型：不对外显示只有收到邀请的人才可以参加", ((int)SecrecyType.Secure).ToString()));


			//edit
			if (this.EventID > 0)
			{
				// A null result means the event no longer exists and raises EventDeleted instead
				// of binding an empty form.
				eventThread = SpaceBuilder.Events.Components.Events.GetEvent(this.EventID);

				//如果活动不存在
				if (eventThread == null)
					throw new SBException(SBExceptionType.EventDeleted);

				//判断用户是否可以编辑
				//1、验证是否是活动发起人，或是活动管理员
				if (!(eventThread.UserID == wlContext.User.UserID || wlContext.User.IsEventAdministrator))
					throw new SpaceBuilder.Components.SBException(SBExceptionType.AccessDenied);

				
				eventThread = SpaceBuilder.Events.Components.Events.ConvertEventThreadForEdit(eventThread);
				// The club list is bound for the event's creator rather than the current user, so
				// an administrator editing another user's event sees the creator's clubs.
				clubID.UserID = eventThread.UserID;

				//获取用户创建的圈子列表，并且绑定到组选择列表中
				clubID.Bind();
				// The club row and the club-activity option are added only when the club list has
				// more than one item and clubs are enabled in the site configuration; both lines
				// test the same condition.
				if (clubID.Items.Count > 1 && SBConfiguration.Instance().EnableClub)
					clubIDTr.Visible = true;

				//圈子活动
				if (clubID.Items.Count > 1 && SBConfiguration.Instance().EnableClub)
					secrecyType.Items.Add(new ListItem(@"圈子活动：只有圈子成员才可以参加，无需获得批准", ((int)SecrecyType.Circle).ToString()));

				eventName.Text = eventThread.EventName;

				// The stored category is selected only if its ID is among the list items, which
				// avoids setting SelectedValue to a value the list does not hold.
				if (categoryID.Items.FindByValue(eventThread.CategoryID.ToString()) != null)
					categoryID.SelectedValue = eventThread.CategoryID.ToString();

				//审核标记
				this.eventStatusSet.SelectedItemValue = Convert.ToString((int)eventThread.Status);

				//如果是管理，显示审核标记
				if (wlContext.User.IsEventAdministrator)
				{
					// The status row is shown only to event administrators and only if the skin
					// contains it; Save_Click likewise applies the chosen status only for
					// administrators.
					if (eventStatusSetTr != null)
					{
						this.eventStatusSetTr.Visible = true;
					}
				}

				ajaxAreaList.SelectedValue = eventThread.AreaID;
				secrecyType.SelectedValue = ((int)eventThread.SecrecyType).ToString();
				// An existing club event locks its type. The club list is locked as well, but only
				// when the stored club is one of the listed clubs.
				if (eventThread.SecrecyType == SecrecyType.Circle && SBConfiguration.Instance().EnableClub)
				{
					secrecyType.Enabled = false;
					clubIDTr.Visible = true;
					if (clubID.Items.FindByValue(eventThread.ClubID.ToString()) != null)
					{
						clubID.SelectedValue = eventThread.ClubID.ToString();
						clubID.Enabled = false;
					}
				}
				startTime.SelectedDateTime = eventThread.StartTime;
				endTime.SelectedDateTime = eventThread.EndTime;
				signEndTime.SelectedDateTime = eventThread.SignEndTime;

				// A stored limit of zero is shown as the ticked checkbox with a disabled box
				// holding 0, the same state MeberCountLimitCheckBox_CheckedChanged sets; any other
				// limit is shown as a number in an editable box.
				if (eventThread.MemberCountLimit == 0)
				{
					meberCountLimitCheckBox.Checked = true;
					meberCountLimit.Text = "0";
					meberCountLimit.Enabled = false;
				}
				else
				{
					meberCountLimit.Text = eventThread.MemberCountLimit.ToString();
				}
			

				allowPartner.SelectedValue = eventThread.AllowPartner;
				address.Text = eventThread.ThreadPost.Address;
				charge.Text = eventThread.ThreadPost.Charge;
				email.Text = eventThread.ThreadPost.Email;
				linkTel.Text = eventThread.ThreadPost.LinkTel;
				// The current logo is shown only when the event has one; EventLogo keeps the event
				// ID in its view state so it can reload the thread on later postbacks.
				if (eventThread.HasLogo)
				{
					eventLogo.EventThread = eventThread;
					eventLogo.Visible = true;

				}
				else
					eventLogo.Visible = false;


				body.Text = eventThread.ThreadPost.Body;


			}
			else//创建活动
			{
				// New events bind the club list for the signed-in user.
				clubID.UserID = wlContext.User.UserID;

				//获取用户创建的圈子列表，并且绑定到组选择列表中
				clubID.Bind();
				if (clubID.Items.Count > 1 && SBConfiguration.Instance().EnableClub)
					clubIDTr.Visible = true;

				//圈子活动
				if (clubID.Items.Count > 1 && SBConfiguration.Instance().EnableClub)
					secrecyType.Items.Add(new ListItem(@"圈子活动：只有圈子成员才可以参加，无需获得批准", ((int)SecrecyType.Circle).ToString()));


				//如果是发起圈子活动，那么只允许发起活动到此圈子
				if (this.ClubID > 0 && SBConfiguration.Instance().EnableClub)
				{					
					// Coming from a club page preselects the club-activity type; the club itself
					// is selected only if the query-string ClubID is among the user's listed
					// clubs.
					secrecyType.SelectedValue = ((int)SecrecyType.Circle).ToString();

					if (clubID.Items.FindByValue(this.ClubID.ToString()) != null)
						clubID.SelectedValue = this.ClubID.ToString();
					
				}
				else//如果是发起其他型的活动，那么显示发起公开型的活动
				{
					secrecyType.SelectedValue = ((int)SecrecyType.Public).ToString();

				}

				
				//默认是允许携伴
				allowPartner.SelectedValue = true;

				//email、联系电话
				email.Text = wlContext.User.PublicEmail;
				// Contact fields default to the user's public email and mobile number and stay
				// editable.
				linkTel.Text = wlContext.User.Mobile;
			}
		}

		private void Save_Click(object sender, System.EventArgs e)
		{
			// Reading each SelectedDateTime inside try/catch checks that the three pickers hold
			// usable dates; if any read throws, the handler returns without saving or showing a
			// message.
			try
			{
				DateTime date = this.startTime.SelectedDateTime;
			}
			catch
			{
				return;
			}
			try
			{
				DateTime date = this.endTime.SelectedDateTime;
			}
			catch
			{
				return;
			}
			try
			{
				DateTime date = this.signEndTime.SelectedDateTime;
			}
			catch
			{
				return;
			}

			// A club event needs a club: an empty club selection marks clubIDCustomValidator
			// invalid and stops, so the validator's message appears on the returned page.
			if (int.Parse(this.secrecyType.SelectedValue) == (int)SecrecyType.Circle)
			{
				if (this.clubID.SelectedValue == string.Empty)
				{
					this.clubIDCustomValidator.IsValid = false;
					return;
				}
			}

            // If a logo check below returns early, the page re-renders with the save button still
            // disabled.
            saveButton.Enabled = false;

			//编辑
			if (this.EventID > 0)
			{
				// The event is reloaded and the creator-or-administrator check repeated, because a
				// postback reaches this handler without passing through Bind.
				EventThread eventThread = SpaceBuilder.Events.Components.Events.GetEvent(EventID);
				if (!(eventThread.UserID == wlContext.User.UserID || wlContext.User.IsEventAdministrator))
					throw new SpaceBuilder.Components.SBException(SBExceptionType.AccessDenied);
				eventThread = PopulateEventThread(eventThread);
				
				// Only event administrators can change the status; for other users the status
				// stays as loaded.
				if (wlContext.User.IsEventAdministrator)
					eventThread.Status = (EventStatus)Convert.ToInt32(this.eventStatusSet.SelectedValue);
                // The event is saved before the logo is checked, so a rejected logo file name
                // still leaves the edited fields stored, as the message below reports.
                SpaceBuilder.Events.Components.Events.UpdateEventThread(eventThread);

				//处理上传的文件
				if (logoToUpload.PostedFile != null && logoToUpload.PostedFile.ContentLength > 0)
				{
					// The uploaded file name must match the validation regex from the gallery
					// attachment settings.
					if (!Galleries.Configuration.GalleryConfiguration.Instance().AttachmentSettings.ValidationRegex.IsMatch(logoToUpload.PostedFile.FileName))
					{
						statusMessage.MessageType = StatusMessageType.Error;
						statusMessage.Visible = true;
						statusMessage.Text = @"活动已经更新，但是由于上传的活动标志文件格式不正确，没有更新";
						return;
					}

					// A valid logo is written to disk under the event and post IDs, its direct
					// file name stored as LogoUrl, and the event saved a second time to keep that
					// URL.
					EventPostAttachment eventPostAttachment = new EventPostAttachment(logoToUpload.PostedFile, true);

					eventPostAttachment.EventID = eventThread.EventID;
					eventPostAttachment.PostID = eventThread.ThreadPost.PostID;


					//Save to disk
					EventAttachmentSettings.SaveAttachmentToDisk(eventPostAttachment);

					eventThread.LogoUrl = EventAttachmentSettings.GetDirectFileName(eventPostAttachment);

                    SpaceBuilder.Events.Components.Events.UpdateEventThread(eventThread);
				}

				// Redirect with endResponse true ends the request, so nothing after this line
				// runs.
				SBContext.Current.Context.Response.Redirect(ChannelUrls.Instance().ShowEvent(EventID), true);
			}
			else//新建
			{
				// A new thread and its opening post carry the current user as creator and replier
				// before the form values are copied on.
				EventThread eventThread = new EventThread();
				eventThread.UserID = wlContext.User.UserID;
				eventThread.Sponsor = wlContext.User.DisplayName;
							
				EventPost newPost = new EventPost();
				newPost.ReplierUserID = wlContext.User.UserID;
				newPost.Replier = wlContext.User.DisplayName;
				eventThread.ThreadPost = newPost;

				eventThread = PopulateEventThread(eventThread);

				// When configuration requires approval, events from non-administrators start as
				// Unapprove; administrators, and every user when approval is off, publish as
				// Normal.
				if (EventConfiguration.Instance().NeedApprove && !wlContext.User.IsEventAdministrator)
					eventThread.Status = EventStatus.Unapprove;
				else
					eventThread.Status = EventStatus.Normal;

                // The thread returned by CreateEventThread is used from here on, so the logo
                // attachment gets the event and post IDs assigned at creation.
                eventThread = SpaceBuilder.Events.Components.Events.CreateEventThread(eventThread);

                //处理上传的文件
                if (logoToUpload.PostedFile != null && logoToUpload.PostedFile.ContentLength > 0)
                {
                    if (!Galleries.Configuration.GalleryConfiguration.Instance().AttachmentSettings.ValidationRegex.IsMatch(logoToUpload.PostedFile.FileName))
                    {
                        statusMessage.MessageType = StatusMessageType.Error;
                        statusMessage.Visible = true;
                        statusMessage.Text = @"活动已经发布，但是由于上传的活动标志文件格式不正确，没有上传成功";
                        return;
                    }
                    EventPostAttachment eventPostAttachment = new EventPostAttachment(logoToUpload.PostedFile, true);

                    eventPostAttachment.EventID = eventThread.EventID;
                    eventPostAttachment.PostID = eventThread.ThreadPost.PostID;

                    //Save to disk
                    EventAttachmentSettings.SaveAttachmentToDisk(eventPostAttachment);

                    eventThread.LogoUrl = EventAttachmentSettings.GetDirectFileName(eventPostAttachment);

                    SpaceBuilder.Events.Components.Events.UpdateEventThread(eventThread);
                }
                // The redirect uses the new event's ID, since EventID is still -1 on this path.
                SBContext.Current.Context.Response.Redirect(ChannelUrls.Instance().ShowEvent(eventThread.EventID), true);
			}
		}

		/// <summary>
		/// Copies every form field onto the given thread and returns the same instance; both
		/// Save_Click paths use it, one on a loaded thread and one on a new thread with its post
		/// already attached.
		/// </summary>
		private EventThread PopulateEventThread(EventThread eventThread)
		{
			eventThread.EventName = eventName.Text;
			// int.Parse throws on an empty or non-numeric value, so the category and secrecy lists
			// must hold a numeric selection.
			eventThread.CategoryID = int.Parse(categoryID.SelectedValue);
			eventThread.AreaID = ajaxAreaList.SelectedValue;
			eventThread.SecrecyType = (SecrecyType)int.Parse(secrecyType.SelectedValue);
			if (eventThread.SecrecyType == SecrecyType.Circle)
			{
				eventThread.ClubID = int.Parse(clubID.SelectedValue);
				eventThread.ThreadPost.ClubName = clubID.SelectedItem.Text;
			}
			// A non-empty club selection forces the club type even when another type was chosen:
			// with Public selected and club 12 picked, the event is saved as Circle with ClubID 12
			// and that club's name.
			if (!ValueHelper.IsNullOrEmpty(clubID.SelectedValue) && int.Parse(secrecyType.SelectedValue) != (int)SecrecyType.Circle)
			{
				eventThread.SecrecyType = SecrecyType.Circle;
				eventThread.ClubID = int.Parse(clubID.SelectedValue);
				eventThread.ThreadPost.ClubName = clubID.SelectedItem.Text;
			}
			eventThread.StartTime = startTime.SelectedDateTime;
			eventThread.EndTime = endTime.SelectedDateTime;
			eventThread.SignEndTime = signEndTime.SelectedDateTime;
			// The limit box must hold an integer; a ticked checkbox leaves it at 0, which Bind
			// later reads back as the ticked state.
			eventThread.MemberCountLimit = int.Parse(meberCountLimit.Text);
			eventThread.AllowPartner = allowPartner.SelectedValue;
			eventThread.ThreadPost.Address = address.Text;
			eventThread.ThreadPost.Charge = charge.Text;
			eventThread.ThreadPost.Email = email.Text;
			eventThread.ThreadPost.LinkTel = linkTel.Text;

			eventThread.ThreadPost.Body = body.Text;

			return eventThread;
		}


		/// <summary>
		/// Runs on the checkbox's auto postback: ticking forces the limit to 0 and locks the box,
		/// while clearing only unlocks it and leaves the 0 for the user to replace.
		/// </summary>
		protected void MeberCountLimitCheckBox_CheckedChanged(object sender, EventArgs e)
		{			
			if (meberCountLimitCheckBox.Checked)
			{
				meberCountLimit.Text = "0";
				meberCountLimit.Enabled = false;
			}
			else 
				meberCountLimit.Enabled = true;
			
		}

		#region Event
		/// <summary>
		/// -1 means no event, so Bind and Save_Click take the create path; OnLoad overwrites it
		/// only with a positive EventID from the query string.
		/// </summary>
		private int _eventID = -1;
		/// <summary>
		/// 获得活动的编号
		/// </summary>
		public int EventID
		{
			get { return _eventID; }
			set { _eventID = value; }
		}

		/// <summary>
		/// -1 means no club; a positive ClubID from the query string preselects the club type and
		/// club in create mode.
		/// </summary>
		private int _clubID = -1;
		/// <summary>
		/// 设置发起活动所在圈子
		/// </summary>
		public int ClubID
		{
			get { return _clubID; }
			set { _clubID = value; }
		}
		#endregion

		/// <summary>
		/// 格式化显示时间
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		private string FormatDate(DateTime date)
		{
			// Uses zero-padded month, day, 24-hour hour and minute, so half past two in the
			// afternoon appears as 14:30 after the date.
			return date.ToString("yyyy-MM-dd HH:mm");
		}
	}
}
