/*
 * Shows one club placard, stored as a forum thread, whose ID comes from the PlacardID query value.
 * On first load BindData fetches the thread and sets the page title to its subject. It then fills
 * the skin's subject, body, author, hit count and date literals and records a view for the
 * placard.
 */
using TunyNet.Utils;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Forums.Components; 


namespace SpaceBuilder.Clubs.Controls
{
    [ToolboxData("<{0}:ShowPlacard runat=server></{0}:ShowPlacard>")]
    public class ShowPlacard : ClubDomainThemedControl
    {

        SBContext wlContext;

        private Literal subject;
        private Literal body;
        private Literal author;
        private Literal pubdate;
        private Literal hittimes;

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) SkinName = "Placards/Skin-ShowPlacard.ascx";
            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            if (!Page.IsPostBack) DataBind();
        }


        #region DataBind
        public override void DataBind()
        {
            base.DataBind();


            BindData();
        }

        protected override void AttachChildControls()
        {
            subject = FindControl("Subject") as Literal;
            body = FindControl("Body") as Literal;
            author = FindControl("Author") as Literal;
            pubdate = FindControl("PubDate") as Literal;
            hittimes = FindControl("HitTimes") as Literal;
        }

        private void BindData()
        {
            int placardID = wlContext.GetIntFromQueryString("PlacardID", 0);

            // A missing or non-positive PlacardID, or a thread that can't be found, leaves the
            // literals as the skin defines them.
            if (placardID > 0)
            {
                ForumThread placard = ForumPosts.GetThread(placardID);
                if (placard != null)
                {
                    SetPageTitle(placard.Subject);

                    subject.Text = HttpUtility.HtmlEncode(placard.Subject);
                    // The body is written as stored, while the subject and author are
                    // HTML-encoded.
                    body.Text = placard.Body;
                    author.Text = HttpUtility.HtmlEncode(placard.Author);
                    hittimes.Text = placard.HitTimes.ToString();
                    pubdate.Text = SpaceBuilder.Utils.Formatter.FormatDate(placard.PostDate);

                    // A view is counted on each first-load display; postbacks don't add one.
                    Views.AddWebCount(ViewObject.Placard, placard.ThreadID);
                }
            }
        }

    	#endregion
    }
}
