/*
 * Lets an administrator list censored words with their replacements, delete them one at a time or
 * in bulk, and open modal pages to add or edit them. Authorize sends any non-administrator away
 * through PermissionBase. AttachChildControls finds the template controls and wires the repeater's
 * row-binding and command events and the bulk-delete click, and OnLoad binds the full censor list
 * only on a non-postback request. Each delete path removes words by their text through
 * Censors.DeleteCensor and then redirects, so a fresh request rebinds the list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;


using SpaceBuilder.Posts.Permissions;



using SpaceBuilder.Web.Manage;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageSensitiveWord : ManageBaseControl
    {
        #region 事件


        #endregion

        #region 属性

        private SBContext wlContext;


        #endregion

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            // A skin already set is kept; only a null SkinName gets the default sensitive-word
            // template.
            if (base.SkinName == null) base.SkinName = "Settings/Skin-ManageSensitiveWord.ascx";

            wlContext = SBContext.Current;

            

            base.OnInit(e);
        }
        #endregion

        #region Authorize

        protected override void Authorize()
        {
            base.Authorize();

            // The base checks run first; beyond them only administrators may use this control.
            if (!SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAccessRight);
        }
        #endregion

        #region AttachChildControls
        private ModalLink addButton;
        private LinkButton deleteButton;
        private Repeater sensitiveWordListRepeater;

        protected override void AttachChildControls()
        {
            addButton = this.FindControl("AddButton") as ModalLink;

            deleteButton = this.FindControl("DeleteButton") as LinkButton;
            // DeleteButton and SensitiveWordListRepeater are used without a null check, so the
            // skin must contain both. The confirm script returns false when the user cancels,
            // which stops the postback.
            deleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的敏感词吗?');";

            sensitiveWordListRepeater = this.FindControl("SensitiveWordListRepeater") as Repeater;
            sensitiveWordListRepeater.ItemDataBound += new RepeaterItemEventHandler(sensitiveWordListRepeater_ItemDataBound);
            sensitiveWordListRepeater.ItemCommand += new RepeaterCommandEventHandler(sensitiveWordListRepeater_ItemCommand);

            deleteButton.Click += new EventHandler(deleteButton_Click);

        }



        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            // Child controls, and with them the event handlers, are set up before base.OnLoad
            // runs.
            this.EnsureChildControls();
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                Bind();
            }
        }
        #endregion

        #region Bind

        private void Bind()
        {
            
            if (addButton != null)
            {
                // The add link gets its modal URL only when the template has an AddButton.
                addButton.Url = SpaceBuilder.Components.ManagerUrls.Instance().CreateCensorShip();
            }

            // Every censor is bound at once; the list has no paging.
            List<TunyNet.Common.Censor> censors = TunyNet.Common.Censors.GetCensors();

            sensitiveWordListRepeater.DataSource = censors;
            sensitiveWordListRepeater.DataBind();
        }

        void sensitiveWordListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled. Each row's checkbox carries the word in its value
            // attribute, which GetSelectedIDs reads back on the bulk-delete postback, and the word
            // also keys the edit URL and the row's delete command.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                TunyNet.Common.Censor sensitiveWord = e.Item.DataItem as TunyNet.Common.Censor;
                if (sensitiveWord != null)
                {
                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
                    if (selector != null)
                    {
                        selector.Attributes["value"] = sensitiveWord.Word;
                    }

                    Literal sensitiveWordLiteral = e.Item.FindControl("SensitiveWord") as Literal;
                    if (sensitiveWordLiteral != null)
                    {
                        sensitiveWordLiteral.Text = sensitiveWord.Word;

                    }

                    Literal replaceWord = e.Item.FindControl("ReplaceWord") as Literal;
                    if (replaceWord != null)
                    {
                        replaceWord.Text = sensitiveWord.Replacement;

                    }

                    ModalLink editButton = e.Item.FindControl("EditButton") as ModalLink;
                    if (editButton != null)
                    {
                        editButton.Url = SpaceBuilder.Components.ManagerUrls.Instance().UpdateCensorShip(sensitiveWord.Word);
                    }

                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    if (deleteButton != null)
                    {
                        deleteButton.CommandArgument = sensitiveWord.Word;
                        // This local is the per-row button, not the bulk deleteButton field; its
                        // script cancels the click when the user declines the prompt.
                        deleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此敏感词吗？') ) {return false; } ";
                    }
                }

            }
        }

        /// <summary>
        /// The word arrives as the command argument set during binding. The redirect to the
        /// management list runs after any command, not only Delete.
        /// </summary>
        private void sensitiveWordListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Delete":
                    TunyNet.Common.Censors.DeleteCensor((string)e.CommandArgument);

                    break;
            }
            wlContext.Context.Response.Redirect(SpaceBuilder.Components.ManagerUrls.Instance().ManageCensorShips());

        }

        /// <summary>
        /// With no boxes ticked nothing is deleted and no redirect happens. Otherwise each selected
        /// word is deleted in turn, and Redirect with endResponse true ends the page and reloads
        /// the same URL.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            string[] eventIDs = GetSelectedIDs();
            if (eventIDs.Length > 0)
            {
                for (int i = 0; i < eventIDs.Length; i++)
                {
                    TunyNet.Common.Censors.DeleteCensor(eventIDs[i]);

                }

                this.Context.Response.Redirect(wlContext.RawUrl, true);
            }

        }

        /// <summary>
        /// 得到已选择的ID
        /// </summary>
        /// <returns></returns>
        protected string[] GetSelectedIDs()
        {
            // Walks the rows in order and collects the value attribute of each ticked checkbox,
            // which holds the word set in ItemDataBound, so that attribute must still be present
            // on the postback. No selection yields an empty array, not null.
            System.Collections.ArrayList arr = new System.Collections.ArrayList();
            foreach (RepeaterItem item in sensitiveWordListRepeater.Items)
            {
                CheckBox thisItem = item.FindControl("Selector") as CheckBox;
                if (thisItem != null)
                {
                    if (thisItem.Checked)
                    {
                        string thisItemValue = Convert.ToString(thisItem.Attributes["value"]);
                        arr.Add(thisItemValue);
                    }
                }


            }
            string[] strArr = new string[arr.Count];
            arr.CopyTo(strArr);
            return strArr;
        }
        #endregion

    }
}
