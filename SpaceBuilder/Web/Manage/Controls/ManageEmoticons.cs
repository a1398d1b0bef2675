/*
 * Admin page control that lists every smiley from Smilies.GetSmilies in a repeater and lets an
 * administrator delete smilies one at a time or in bulk. OnInit picks a default skin, and
 * AttachChildControls finds the skin's add button, bulk delete button and repeater and wires their
 * events. OnLoad binds the list only on the first request. Each row's checkbox carries its smiley
 * id, which GetSelectedIDs reads back for the bulk delete. Both delete paths end by redirecting to
 * the same URL, so the fresh GET rebinds the list without the removed items.
 */
namespace SpaceBuilder.Web.Manage.Controls {
    using System;
    using System.Configuration;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

	using TunyNet.Common;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;

    /// <summary>
    /// 后台管理的表情符号控件
    /// </summary>
    public class ManageEmoticons : ManageBaseControl {
        private SBContext sbContext;
        private ModalLink addButton;
        private LinkButton deleteButton;
        private Repeater emoticonsListRepeater;

        /// <summary>
        /// Base path read from global configuration when the control is built; it is prefixed to
        /// each smiley's relative SmileyUrl, for both the row image and the displayed URL text.
        /// </summary>
        private string emoticonPath = TunyNet.Configuration.GlobalConfig.GetConfig().EmoticonPath;

        protected override void OnInit( EventArgs e ) {

            // A skin already set by the page is kept; only a missing one falls back to the
            // emoticon settings skin.
            if ( SkinName == null )
                SkinName = "Settings/Skin-EmoticonsManage.ascx";

            sbContext = SBContext.Current;
            base.OnInit( e );
        }

        protected override void Authorize() {

            // Only site administrators may use this page; anyone else goes to the forbidden
            // handling.
            if ( !SBContext.Current.User.IsAdministrator )
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion( SBExceptionType.AnoymousForbidden );
        }

        protected override void AttachChildControls() {
            this.addButton = this.FindControl( "AddButton" ) as ModalLink;

            this.deleteButton = this.FindControl( "DeleteButton" ) as LinkButton;
            // The browser confirm runs before the bulk delete postback; cancelling returns false,
            // so no postback is sent.
            this.deleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的表情吗?');";

            this.emoticonsListRepeater = this.FindControl( "EmoticonsListRepeater" ) as Repeater;
            this.emoticonsListRepeater.ItemDataBound += new RepeaterItemEventHandler( emoticonsListRepeater_ItemDataBound );
            this.emoticonsListRepeater.ItemCommand += new RepeaterCommandEventHandler( emoticonsListRepeater_ItemCommand );

            this.deleteButton.Click += new EventHandler( deleteButton_Click );
        }

        protected override void OnLoad(EventArgs e) {
            // Child controls must be attached before Bind uses the repeater and add button fields.
            this.EnsureChildControls();
            base.OnLoad(e);

            // On postbacks the repeater rebuilds its rows from view state, so the boxes the user
            // ticked are still there for GetSelectedIDs.
            if (!Page.IsPostBack) {
                Bind();
            }
        }

        private void Bind() {
            if (this.addButton != null) {
                addButton.Url = ManagerUrls.Instance().CreateEmoticon();
            }

            List<Smiley> smilies = Smilies.GetSmilies();

            this.emoticonsListRepeater.DataSource = smilies;
            this.emoticonsListRepeater.DataBind();

        }

        private void emoticonsListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            // Header, footer and separator rows carry no smiley, so only data rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                Smiley smiley = e.Item.DataItem as Smiley;
                if (smiley != null) {

                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
                    if(selector != null){
                        // The smiley id is stored on the checkbox as a value attribute, and
                        // GetSelectedIDs reads this same attribute to learn which rows were
                        // ticked.
                        selector.Attributes["value"] = Convert.ToString(smiley.SmileyId);
                    }

                    Literal smileyCode = e.Item.FindControl("SmileyCode") as Literal;
                    if (smileyCode != null) {
                        smileyCode.Text = smiley.SmileyCode;
                    }

                    Image smileyImage = e.Item.FindControl("SmileyImage") as Image;
                    if (smileyImage != null) {
                        smileyImage.ImageUrl =  emoticonPath + smiley.SmileyUrl;
                    }

                    Literal smileyText = e.Item.FindControl("SmileyText") as Literal;
                    if (smileyText != null) {
                        smileyText.Text = smiley.SmileyText;
                    }

                    Literal smileyUrl = e.Item.FindControl("SmileyUrl") as Literal;
                    if (smileyUrl != null) {
                        smileyUrl.Text = emoticonPath + smiley.SmileyUrl;
                    }

                    ModalLink editButton = e.Item.FindControl("EditButton") as ModalLink;
                    if (editButton != null) {
                        editButton.Url = ManagerUrls.Instance().UpdateEmoticon(smiley.SmileyId);
                    }

                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    if (deleteButton != null) {
                        // The row's delete button carries the id as CommandArgument, which
                        // emoticonsListRepeater_ItemCommand parses back to an int; the confirm
                        // stops the postback only when the user cancels.
                        deleteButton.CommandArgument = Convert.ToString(smiley.SmileyId);
                        deleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此表情图片吗？') ) {return false; } ";
                    }
                }
            }
        }

        #region 事件处理

        #region emoticonsListRepeater_ItemCommand responds to the deleting of a smiley
        /// <summary>
        /// deleting the smiley
        /// </summary>
        /// <param name="source">event source</param>
        /// <param name="e">event arguments</param>
        private void emoticonsListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e) {
            // The smiley is looked up before the command name is checked, so CommandArgument must
            // parse as an int for any command.
            Smiley smiley = Smilies.GetSmiley(Convert.ToInt32(e.CommandArgument));
            switch (e.CommandName) {
                case "Delete":
                    if (smiley != null)
                        Smilies.DeleteSmiley(smiley);
                    break;
                default:
                    break;
            }
            // The redirect runs for every command and reloads the page as a GET, so Bind shows the
            // current list.
            sbContext.Context.Response.Redirect(sbContext.RawUrl);
        }
        #endregion

        #region deleteButton_Click responds to the batch deleting of smilies
        /// <summary>
        /// responds to the batch deleting of smilies
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void deleteButton_Click(object sender, EventArgs e) {
            string[] ids = GetSelectedIDs();
            // With nothing ticked the handler does nothing and the page stays as it was.
            if (ids.Length > 0) {
                for (int i = 0; i < ids.Length; i++) {
                    Smiley smiley = Smilies.GetSmiley(Convert.ToInt32(ids[i]));
                    // An id whose smiley no longer exists is skipped.
                    if (smiley != null)
                        Smilies.DeleteSmiley(smiley);
                }

                Context.Response.Redirect(sbContext.RawUrl);
            }
        }

        /// <summary>
        /// 获取选中的表情ID
        /// </summary>
        /// <returns></returns>
        protected string[] GetSelectedIDs() {
            ArrayList tmpList = new ArrayList();

            // Ids are collected in row order; for example, ticking the first and third rows of ids
            // 4, 7 and 9 gives {"4","9"}.
            foreach (RepeaterItem item in emoticonsListRepeater.Items) {
                CheckBox cbSelect = item.FindControl("Selector") as CheckBox;
                if (cbSelect != null) {
                    if (cbSelect.Checked) {
                        string id = Convert.ToString(cbSelect.Attributes["value"]);
                        tmpList.Add(id);
                    }
                }
            }

            string[] ids = new string[tmpList.Count];
            tmpList.CopyTo(ids);

            return ids;
        }
        #endregion

        #endregion

    }
}
