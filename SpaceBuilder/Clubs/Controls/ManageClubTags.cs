/*
 * Lists the current club's tags for its administrator, with edit and delete buttons on each row
 * and a create link in the footer. Rows are bound on the first load. ItemDataBound fills each row
 * and stores the tag ID in both buttons' CommandArgument, and ItemCommand reads it back. Edit and
 * Create redirect to the matching tag page. Delete removes the tag and rebinds the list in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Clubs.Controls
{
    public class ManageClubTags : ClubAdminControl
    {
        private SBContext wlContext = null;
        private Literal pageTitle = null;
        private Repeater clubTagsList = null;

        protected override void OnInit(EventArgs e)
        {
            if( this.SkinName == null )
                SkinName = "Admin/Skin-ManageClubTags.ascx";

            base.OnInit(e);

            wlContext = SBContext.Current;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            
            EnsureChildControls();
            // Binding only on the first load lets the repeater rebuild its items from view state
            // on postback, which ItemCommand needs in order to raise the clicked button's command.
            if ( !Page.IsPostBack )
                DataBind();
        }

        override public void DataBind()
        {
            base.DataBind();
            this.BindClubTags();
            SetPageTitle( "管理圈子标签" );
            // The PageTitle literal is optional in the skin, hence the null check; ClubTagsList,
            // by contrast, is used directly.
            if ( pageTitle != null )
                pageTitle.Text = "管理圈子标签";
        }

        protected override void AttachChildControls()
        {
            this.pageTitle      = this.FindControl( "PageTitle" ) as Literal;
            this.clubTagsList   = this.FindControl( "ClubTagsList" ) as Repeater;

            // Handlers are wired here, before any binding or postback event can fire.
            this.clubTagsList.ItemDataBound += new RepeaterItemEventHandler( ClubTagsList_ItemDataBound );
            this.clubTagsList.ItemCommand += new RepeaterCommandEventHandler( ClubTagsList_ItemCommand );
        }

        private void BindClubTags()
        {
            IList<ClubTag> clubTags = Tags.GetClubTags( CurrentClub.ClubID );

            clubTagsList.DataSource = clubTags;
            clubTagsList.DataBind();
        }

        private void ClubTagsList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            switch (  e.Item.ItemType )
            {
                case ListItemType.Item:
                case ListItemType.AlternatingItem:
                    ClubTag clubTag = e.Item.DataItem as ClubTag;
                    // Rows whose data item is not a ClubTag are left as the skin renders them.
                    if ( clubTag == null )
                        return ;
                    Literal TagName = (Literal)e.Item.FindControl( "TagName" );
                    Literal ItemCount = (Literal)e.Item.FindControl( "ItemCount" );
                    Literal CreateDate = (Literal)e.Item.FindControl( "CreateDate" );
                    
                    // Tag names are HTML-encoded because a Literal writes its text into the page
                    // as raw markup.
                    TagName.Text = HttpUtility.HtmlEncode( clubTag.TagName ) ;
                    ItemCount.Text = clubTag.ItemCount.ToString() ;
                    CreateDate.Text = Formatter.FormatDate( clubTag.CreatedDate ).ToString() ;

                    ImageButton editButton = (ImageButton)e.Item.FindControl( "Edit" );
                    ImageButton deleteButton = (ImageButton)e.Item.FindControl( "Delete" );

                    // The tag ID stored here is what ItemCommand parses to find which tag was
                    // clicked.
                    editButton.CommandArgument = clubTag.TagID.ToString();
                    editButton.ImageUrl = "~/Utility/Icons/icon_edit.gif";
                    editButton.ToolTip = "编辑标签";

                    deleteButton.CommandArgument = clubTag.TagID.ToString();
                    deleteButton.ImageUrl = "~/Utility/Icons/icon_delete2.gif";
                    deleteButton.ToolTip = "删除标签";
                    // The client-side confirm returns false on cancel, which stops the postback,
                    // so no Delete command is raised.
                    deleteButton.Attributes["onclick"] = "if ( !confirm('确认删除此标签吗？')) {return false; } ";
                    break;

                case ListItemType.Footer:
                    LinkButton create = (LinkButton)e.Item.FindControl( "Create" );
                    // The footer link text comes from ResourceManager under the key "Create".
                    create.Text = ResourceManager.GetString( "Create" );
                    break;
                default:
                    break;
            }
        }

        private void ClubTagsList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int tagID ;
            
            switch ( e.CommandName )
            {
                case "Edit":
                    // CommandArgument holds the tag ID as a string; for example, "42" parses to
                    // 42.
                    tagID = int.Parse(( string )e.CommandArgument);
                    this.Context.Response.Redirect( ClubUrls.Instance().UpdateClubTag( this.CurrentClub.DomainName , tagID ) , true );
                    break;
                case "Delete":
                    tagID = int.Parse(( string )e.CommandArgument);
                    // The delete is scoped by club ID, and rebinding removes the deleted row in
                    // the same response.
                    Tags.DeleteClubTag( tagID , this.CurrentClub.ClubID );
                    this.BindClubTags();
                    break;
                case "Create":
                    this.Context.Response.Redirect( ClubUrls.Instance().CreateClubTag( this.CurrentClub.DomainName ) , true );
                    break;
                default:
                    break;
            }
        }
    }
}
