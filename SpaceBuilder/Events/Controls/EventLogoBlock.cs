/*
 * Shows a header block for one event: the event's name, logo, organizer link and status. OnInit
 * picks the skin file and takes the current context, and AttachChildControls finds the skin's
 * named controls. OnLoad takes a positive EventID from the query string in place of the property
 * value, then calls Bind on the first request only. Bind loads the event and writes its fields
 * into those controls.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Controls.BaseClasses;


namespace SpaceBuilder.Events.Controls
{    
    public class EventLogoBlock : TemplatedWebControl
    {
        #region UI控件
        private SBContext wlContext;
        Literal eventHome;
        EventLogo eventLogo;
        HyperLink sponsor;
        Literal status;

        
        #endregion

        #region 页面属性

        /// <summary>
        /// 当前活动的ID；
        /// </summary>
        private int _eventID = -1;

        /// <summary>
        /// 当前活动的ID；
        /// </summary>
        /// <value>当前活动的ID；</value>
        public int EventID
        {
            get { return _eventID; }
            set { this._eventID = value; }
        }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            // A null SkinName uses the default skin; any other value, an empty string included, is
            // used as the skin file name.
            if (this.SkinName == null)
            {
                this.ExternalSkinFileName = "Events/Skin-EventLogoBlock.ascx";
            }
            else
            {
                this.ExternalSkinFileName = this.SkinName;
            }

            // OnLoad reads the query string through wlContext, so it must be set here first.
            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            // A positive EventID in the query string overrides one set on the control; it runs
            // after child controls attach but before Bind.
            if (wlContext.GetIntFromQueryString("EventID", 0) > 0)
                this.EventID = wlContext.GetIntFromQueryString("EventID", 0);


            // Postbacks skip Bind, so the controls are not filled again on those requests.
            if (!this.Page.IsPostBack)
                Bind();
        }

        protected override void AttachChildControls()
        {
            // Each lookup gives null if the skin lacks that ID or has another type there; Bind
            // expects all four to be found.
            eventHome = this.FindControl("EventHome") as Literal;
            eventLogo = this.FindControl("EventLogo") as EventLogo;
            sponsor = this.FindControl("Sponsor") as HyperLink;
            status = this.FindControl("Status") as Literal;
        }
        
        private void Bind()
        {
            EventThread eventThread = SpaceBuilder.Events.Components.Events.GetEvent(EventID);

            // A missing event throws rather than rendering an empty header, which stops the page.
            if (eventThread == null)
                throw new SBException(SBExceptionType.EventThreadNotExist);
            // The name and organizer text are HTML-encoded here, but StatusText is written as it
            // is.
            eventHome.Text = System.Web.HttpUtility.HtmlEncode(eventThread.EventName);
            eventLogo.EventThread = eventThread;
            sponsor.Text = System.Web.HttpUtility.HtmlEncode(eventThread.Sponsor);
            sponsor.NavigateUrl = UserUrls.Instance().UserChannelHome(eventThread.UserID, UserDomainMenuType.Home);
            // Opens the organizer's home in a new window.
            sponsor.Attributes["target"] = "_blank";
            status.Text = eventThread.StatusText;
        }
    }
}
