/*
 * Lets an administrator edit an existing smiley or create a new one, with the mode chosen by the
 * SmileyID query-string value. OnInit picks a default skin and caches the context. OnLoad binds
 * the skin's controls, reads the ID and, on the first request only, fills the text boxes and the
 * page title. The save handler later writes the three text values back through Smilies and closes
 * the modal page. The ID is read again on every request, so the postback save runs in the same
 * mode as the first render.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Web;
using TunyNet.Utils;
using TunyNet.Common;
using TunyNet.Web.UI;
using SpaceBuilder.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditEmoticon : ManageBaseControl
    {
        /// <summary>
        /// Cached in OnInit so that OnLoad can read the query string from it.
        /// </summary>
        SBContext sbContext;

        /// <summary>
        /// Holds the SmileyID query value, or -1 when it is absent. Any value above zero means edit
        /// mode and anything else means create mode. It is set in OnLoad, which runs before
        /// BindData and before the postback click handlers.
        /// </summary>
        int smileyID;

        TextBox smileyCodeText;
        TextBox smileyUrlText;
        TextBox smileyTextText;

        LinkButton saveButton;
        LinkButton cancelButton;

        protected override void Authorize()
        {
            // Only site administrators may use this form; everyone else goes through the
            // no-authorization path.
            if (!SBContext.Current.User.IsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAuthorization);
        }

        protected override void OnInit(EventArgs e)
        {
            //默认皮肤
            if(this.SkinName == null)
                this.SkinName = "Settings/Skin-EditEmoticon.ascx";

            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Forces AttachChildControls to run, so the text boxes exist before BindData or the
            // click handlers touch them.
            this.EnsureChildControls();

            smileyID = sbContext.GetIntFromQueryString("SmileyID", -1);

            if (!Page.IsPostBack)
                BindData();
        }

        protected override void AttachChildControls()
        {
            smileyCodeText = this.FindControl("SmileyCodeText") as TextBox;
            smileyUrlText = this.FindControl("SmileyUrlText") as TextBox;
            smileyTextText = this.FindControl("SmileyTextText") as TextBox;

            saveButton = this.FindControl("SaveButton") as LinkButton;
            // The skin must define SaveButton and CancelButton, because their handlers are
            // attached here without a null check.
            saveButton.Click += new EventHandler(saveButton_Click);

            cancelButton = this.FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(cancelButton_Click);
        }

        private void BindData()
        {
            string pageText = string.Empty;

            if (smileyID > 0)
            {
                pageText = "编辑表情图片";

                // If the lookup returns null, the boxes stay empty but the edit title is still
                // added.
                Smiley emoticon = Smilies.GetSmiley(smileyID);
                if (emoticon != null)
                {
                    smileyCodeText.Text = Convert.ToString(emoticon.SmileyCode);
                    smileyUrlText.Text = Convert.ToString(emoticon.SmileyUrl);
                    smileyTextText.Text = Convert.ToString(emoticon.SmileyText);
                }
            }
            else
            {
                pageText = "创建表情图片";
            }

            SpaceBuilder.Controls.Header.AddTitle(pageText, this.Context);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(Page);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // The smiley is fetched again here because instance fields are rebuilt on each
            // request; only the ID carries over, through the query string.
            if (smileyID > 0)
            {
                Smiley emoticon = Smilies.GetSmiley(smileyID);
                if (emoticon != null)
                {
                    emoticon.SmileyCode = Convert.ToString(smileyCodeText.Text);
                    emoticon.SmileyUrl = Convert.ToString(smileyUrlText.Text); ;
                    emoticon.SmileyText = Convert.ToString(smileyTextText.Text);

                    Smilies.UpdateSmiley(emoticon);
                }
            }
            else
            {
                Smiley emoticon = new Smiley();
                emoticon.SmileyCode = Convert.ToString(smileyCodeText.Text);
                emoticon.SmileyUrl = Convert.ToString(smileyUrlText.Text); ;
                emoticon.SmileyText = Convert.ToString(smileyTextText.Text);

                Smilies.CreateSmiley(emoticon);
            }

            // Both branches end here, so the page also closes when the edit lookup found nothing
            // and no update was made.
            ModalHelper.ClosePage(Page, "true");
        }
    }
}
