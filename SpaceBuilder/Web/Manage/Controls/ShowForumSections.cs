/*
 * Lists a forum group's sections in a repeater for management, showing indentation by depth,
 * moderator names, and edit, add-child and delete buttons on each row. The list arrives through
 * ChildeForumSections and is bound in OnPreRender, so changes made during load or event handling
 * appear on the page. Edit and Add redirect to management pages for the row's section. Delete
 * removes the section and reloads the group through ReBindData, using the ForumGroupID kept in
 * view state.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;
    using SpaceBuilder.Forums.Components;
    using SpaceBuilder.Posts.Components;
    using SpaceBuilder.Forums;

    public class ShowForumSections : ForumBaseControl
    {
        /// <summary>
        /// This list is held only in a field and not in view state, so it is null on each request
        /// until something sets it.
        /// </summary>
        private IList<Forum> childeForumSections = null;
        private Repeater forumSectionListRepeater;

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Forums/Skin-ShowForumSections.ascx";
            }

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            forumSectionListRepeater = this.FindControl("ForumSectionListRepeater") as Repeater;
            // Handlers are attached without a null check, so the skin must contain
            // ForumSectionListRepeater.
            forumSectionListRepeater.ItemDataBound += new RepeaterItemEventHandler(forumSectionListRepeater_ItemDataBound);
            forumSectionListRepeater.ItemCommand += new RepeaterCommandEventHandler(forumSectionListRepeater_ItemCommand);
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.EnsureChildControls();

            // Binding this late lets ReBindData, run by a Delete command, replace the list first;
            // in that case the repeater is bound twice in one request.
            BindData();

            base.OnPreRender(e);
        }

        private void BindData()
        {
            // A null list leaves the repeater unbound.
            if (ChildeForumSections == null) return;

            if (forumSectionListRepeater != null)
            {
                forumSectionListRepeater.DataSource = ChildeForumSections;
                forumSectionListRepeater.DataBind();
            }
        }

        private void forumSectionListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if ((e.Item.ItemType != ListItemType.Item) && (e.Item.ItemType != ListItemType.AlternatingItem)) return;

            Forum section = (Forum)e.Item.DataItem;
            if (section == null) return;

            Literal prefix = e.Item.FindControl("Prefix") as Literal;
            if (prefix != null)
            {
                prefix.Text = PrefixForDepth(section.Depth);
            }

            Literal sSortOrder = e.Item.FindControl("SortOrder") as Literal;
            if (sSortOrder != null)
            {
                sSortOrder.Text = section.SortOrder.ToString();
            }

            Literal sSectionName = e.Item.FindControl("ForumSectionName") as Literal;
            if (sSectionName != null)
            {
                sSectionName.Text = section.SectionName;
            }

            Literal sSectionOwner = e.Item.FindControl("SectionOwner") as Literal;
            if (sSectionOwner != null)
            {
                string text = string.Empty;
                // Moderator names are joined with commas and the trailing comma is removed, so A
                // and B become "A,B". A section with no moderators gets an empty string.
                if (section.Moderators.Count > 0)
                {
                    foreach (ForumModerator moderator in section.Moderators)
                    {
                        text = text + moderator.DisplayName + ",";
                    }

                    if (text.EndsWith(",")) text = text.Substring(0, text.Length - 1);
                }

                sSectionOwner.Text = text;
            }

            Literal sDescription = e.Item.FindControl("Description") as Literal;
            if (sDescription != null)
            {
                sDescription.Text = section.Description;
            }

            LinkButton editButton = e.Item.FindControl("EditButton") as LinkButton;
            if (editButton != null)
            {
                // The section ID carried by the Edit, Delete and Add buttons reaches ItemCommand
                // as CommandArgument and is parsed back with Convert.ToInt32.
                editButton.CommandArgument = section.SectionID.ToString();
            }

            LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
            if (deleteButton != null)
            {
                deleteButton.CommandArgument = section.SectionID.ToString();
                // When the section has children, the confirmation states their count, e.g. 3, and
                // says they are deleted too. Returning false cancels the postback.
                if (section.ChildCount > 0)
                {
                    deleteButton.Attributes["onclick"] = string.Format("if(!confirm(\"此版块下的{0}个子版块将同时删除，您还确认要删除此版块吗？\")) return false;", section.ChildCount);
                }
                else
                    deleteButton.Attributes["onclick"] = "if(!confirm(\"确认要删除此版块吗？\")) return false;";
            }

            LinkButton addButton = e.Item.FindControl("AddButton") as LinkButton;
            if (addButton != null)
            {
                addButton.CommandArgument = section.SectionID.ToString();
            }
        }

        /// <summary>
        /// Adds two full-width spaces per depth level, so depth 2 yields four spaces and depth 0 or
        /// less yields an empty string.
        /// </summary>
        private string PrefixForDepth(int p)
        {
            string text = string.Empty;
            for (int i = 0; i < p; i++)
            {
                text += "　　";
            }

            return text;
        }

        private void forumSectionListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Edit":
                    this.Context.Response.Redirect(ForumUrls.Instance().Manage_EditForumSection(Convert.ToInt32(e.CommandArgument)));
                    break;
                case "Delete":
                    // A section that no longer exists is skipped, but the list is still reloaded.
                    Forum targetSection = Forums.GetForum(Convert.ToInt32(e.CommandArgument));
                    if (targetSection != null)
                    {
                        Forums.Delete(targetSection);
                    }

                    ReBindData();
                    break;
                case "Add":
                    this.Context.Response.Redirect(ForumUrls.Instance().Manage_AddChildForumSection(Convert.ToInt32(e.CommandArgument)));
                    break;
            }
        }

        private void ReBindData()
        {
            // ForumGroupID defaults to -1, so when no group is set the reload is skipped and the
            // current list stays.
            if (ForumGroupID > 0)
            {
                ForumQuery query = new ForumQuery();
                query.ClubID = ForumGroupID;
                query.ForumType = ForumType.Normal;
                // The indented organisation matches the depth prefixes drawn on each row.
                // ActiveStatus.All includes inactive sections.
                query.OrganizeOption = ForumsOrganizeOption.Indented;
                query.SortBy = SortSectionsBy.SortOrder;
                query.ActiveStatus = ActiveStatus.All;
                IList<SpaceBuilder.Forums.Components.Forum> list = Forums.GetForumsByClubID(query);
                this.ChildeForumSections = list;
                this.BindData();
            }
        }

        public IList<Forum> ChildeForumSections
        {
            get { return childeForumSections; }
            set { childeForumSections = value; }
        }

        public int ForumGroupID
        {
            get
            {
                // Kept in view state so the group survives the postback that carries a Delete
                // command; -1 means unset.
                object num = ViewState["ForumGroupID"];
                if (num != null) return (int)num;
                else return -1;
            }

            set
            {
                ViewState["ForumGroupID"] = value;
            }
        }
    }
}
