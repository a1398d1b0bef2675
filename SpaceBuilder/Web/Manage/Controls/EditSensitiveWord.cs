/*
 * Lets an administrator add a censored word with its replacement, or change the replacement of an
 * existing word, from inside a modal page. The "word" query-string value chooses the mode on every
 * request: an empty value means add, and any other value means edit that word. OnInit sets the
 * skin and context, and AttachChildControls finds the skin's controls and wires the two buttons.
 * OnLoad then picks the mode and title and fills the fields on the first request. The save handler
 * writes through the Censors store and closes the modal with a "true" argument, while cancel
 * closes it without one.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditSensitiveWord : ManageBaseControl
    {

        #region 属性

        /// <summary>
        /// Not persisted between requests: OnLoad assigns it on every request, postbacks included,
        /// so the click handlers see the mode derived from the current URL.
        /// </summary>
        public bool IsEdit
        {
            get { return isEdit; }
            set { isEdit = value; }
        }
        private bool isEdit = true;

        /// <summary>
        /// Stored in ViewState; the getter returns an empty string when nothing is stored, which is
        /// why OnLoad compares against "" rather than null.
        /// </summary>
        [DefaultValue("")]
        public string Word
        {
            get
            {
                object o = ViewState["word"];
                if (o != null)
                    return (string)o;
                else
                    return "";
            }

            set
            {
                ViewState["word"] = value;
            }
        }

        #endregion

        #region 字段

        SBContext wlContext;

        private Literal censorWordL;
        private TextBox censorWordT;
        private TextBox replaceWord;

        private LinkButton saveButton;
        private LinkButton cancelButton;
        private HyperLink addSensitiveWordErroMessage;
        #endregion

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Settings/Skin-EditSensitiveWord.ascx";

            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void Authorize()
        {
            // The base check runs first; after it, only administrators get past the
            // redirect-or-exception call.
            base.Authorize();
            if(!SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.InvalidPermission);
        }

        #region Overridden Methods

        protected override void AttachChildControls()
        {
            censorWordL = FindControl("CensorWordL") as Literal;
            censorWordT = FindControl("CensorWordT") as TextBox;
            replaceWord = FindControl("ReplaceWord") as TextBox;
            
            saveButton = FindControl("SaveButton") as LinkButton;
            cancelButton = FindControl("CancelButton") as LinkButton;
            addSensitiveWordErroMessage = FindControl("AddSensitiveWordErroMessage") as HyperLink;

            // AttachChildControls runs through EnsureChildControls in OnLoad, before postback
            // events are raised, so these handlers are attached in time to receive the clicks.
            saveButton.Click += new EventHandler(saveButton_Click);
            cancelButton.Click += new EventHandler(cancelButton_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            EnsureChildControls();

            base.OnLoad(e);

			// Re-read on every request, so a postback stays in the same mode as the URL that
			// opened the page.
			Word = wlContext.GetStringFromQueryString("word", "");
			if (Word == "")
			{
				IsEdit = false;
				Header.AddTitle("添加敏感词", wlContext.Context);
			}
			else
			{
				IsEdit = true;
				Header.AddTitle("编辑敏感词", wlContext.Context);
			}

            if (!Page.IsPostBack)
            {
                Bind();
            }
        }

        #endregion

        #region private method

        private void Bind() {
            if (IsEdit)
            {
                // In edit mode the stored censor for the query word fills the text box and the
                // literal with the word, and the replacement box with its current replacement.
                TunyNet.Common.Censor censorTemp = TunyNet.Common.Censors.GetCensor(Word);
                if (censorWordT != null) {
                    censorWordT.Text = censorTemp.Word;
                }
                if (censorWordL != null){
                    censorWordL.Visible = true;
                    censorWordL.Text = censorTemp.Word;
                }
                if (replaceWord != null) {
                    replaceWord.Text = censorTemp.Replacement;
                }
            }
            else {
                // In add mode only the text box is made visible, so a new word can be typed.
                if (censorWordT != null)
                    censorWordT.Visible =true;
            }
        }

        #endregion

        #region Event Handling

        private void cancelButton_Click(object sender, EventArgs e)
        {
            TunyNet.Web.UI.ModalHelper.ClosePage(Page);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (IsEdit)
            {
                // Editing changes only the replacement; the stored word itself is kept, and the
                // text box is refreshed with it.
                TunyNet.Common.Censor cTemp = TunyNet.Common.Censors.GetCensor(Word);
                cTemp.Replacement = replaceWord.Text;
                TunyNet.Common.Censors.UpdateCensor(cTemp);
                censorWordT.Text = cTemp.Word;
            }
            else {
                // The typed word is looked up first; an existing censor with exactly the same text
                // stops the save and shows the message instead of creating a second entry.
                TunyNet.Common.Censor cCheck = TunyNet.Common.Censors.GetCensor(censorWordT.Text);
                if (cCheck != null && cCheck.Word == censorWordT.Text)
                {
                    if (addSensitiveWordErroMessage != null)
                    {
                        addSensitiveWordErroMessage.Text = "改敏感词已经存在！";
                        return;
                    }
                }
                else
                {
                    TunyNet.Common.Censor cTemp = new TunyNet.Common.Censor();
                    cTemp.Word = censorWordT.Text;
                    cTemp.Replacement = replaceWord.Text;
                   
                    TunyNet.Common.Censors.CreateCensor(cTemp);
                }

            }
            // Reached after a successful update or create; cancel closes the page without the
            // "true" argument.
            TunyNet.Web.UI.ModalHelper.ClosePage(Page, "true");
        }

        #endregion
    }
}
