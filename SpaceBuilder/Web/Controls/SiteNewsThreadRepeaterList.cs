/*
 * Web control that lists site-level forums through a skinned Repeater and hosts one
 * SiteNewsThreadRepeater per forum. OnInit picks the skin, AttachChildControls finds the
 * "repeater" control and hooks ItemDataBound, and on the first request only OnLoad runs BindList.
 * BindList queries forums with ClubID 0 and the filter properties. Each bound item passes the
 * forum's SectionID and DisplayItemCount to its child repeater, and hides that child when the ID
 * appears in CategoryIDExculed. The filter properties keep their values in ViewState and fall back
 * to defaults.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Tasks;

using SpaceBuilder.Components;

using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Controls;

namespace SpaceBuilder.Web.Controls
{
    public class SiteNewsThreadRepeaterList : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
    {
        /// <summary>
        /// Set only by BindList, so it stays null on postbacks, and Entities returns null then.
        /// </summary>
        private IList<Forum> forums;
        
        private SBContext wlContext;
        
        /// <summary>
        /// The skin must contain a Repeater with ID "repeater"; if it does not, this stays null and
        /// BindList throws.
        /// </summary>
        private Repeater repeater;
        
        public IList<Forum> Entities
        {
            get { return forums; }
        }
        
        
        /// <summary>
        /// Stored under the ViewState key "CategoryIDExcule". It holds section IDs separated by
        /// ',', ';' or the full-width '，', and returns an empty string when unset.
        /// </summary>
        public string CategoryIDExculed
        {
	        get 
	        {
                object obj = ViewState["CategoryIDExcule"];
                if ( obj != null ) return (string)obj;
                return string.Empty;
	        }
	        set 
	        { 
                ViewState["CategoryIDExcule"] = value;
	        }
        }
        
        public SpaceBuilder.Components.ActiveStatus ActiveStatus
        {
	        get 
	        {
                object obj = ViewState["ActiveStatus"];
                if ( obj != null ) return (SpaceBuilder.Components.ActiveStatus)obj;
                // Unset means only active forums are requested.
                return SpaceBuilder.Components.ActiveStatus.Actived;
	        }
	        set 
	        { 
                ViewState["ActiveStatus"] = value;
	        }
        }
        
        
        public bool OnlyTopLevel
        {
	        get 
	        {
                object obj = ViewState["OnlyTopLevel"];
                if ( obj != null ) return (bool)obj;
                // Defaults to true, so only top-level forums are listed unless set otherwise.
                return true;
	        }
	        set 
	        { 
                ViewState["OnlyTopLevel"] = value;
	        }
        }
        
        public SpaceBuilder.Posts.Components.SortSectionsBy SortBy
        {
	        get 
	        {
                object obj = ViewState["SortSectionsBy"];
                if ( obj != null ) return (SpaceBuilder.Posts.Components.SortSectionsBy)obj;
                return SpaceBuilder.Posts.Components.SortSectionsBy.Default;
	        }
	        set 
	        { 
                ViewState["SortSectionsBy"] = value;
	        }
        }
        
        public virtual SpaceBuilder.Forums.Components.ForumType ForumType
        {
	        get 
	        {
                object obj = ViewState["ForumType"];
                if ( obj != null ) return (SpaceBuilder.Forums.Components.ForumType)obj;
                return SpaceBuilder.Forums.Components.ForumType.Normal;
	        }
	        set 
	        { 
                ViewState["ForumType"] = value;
	        }
        }
        
        /// <summary>
        /// A plain field, not ViewState, so it reverts to 20 on each request unless markup or code
        /// sets it again.
        /// </summary>
        private int displayItemCount = 20;
        
        public int DisplayItemCount
        {
	        get { return displayItemCount; }
	        set { displayItemCount = value; }
        }
        
        
        protected override void OnInit(EventArgs e)
        {
            // With no SkinName, the default news skin file is used.
            if (this.SkinName == null) this.ExternalSkinFileName = "News/Skin-NewsThreadRepeaterList.ascx";
            else ExternalSkinFileName = this.SkinName;
            
            wlContext = SBContext.Current;
            
            base.OnInit(e);
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Child controls, and with them the repeater lookup, must exist before BindList uses
            // repeater.
            this.EnsureChildControls();
            
            if (!this.Page.IsPostBack)
            {
                BindList();
            }
        }
        
        protected override void AttachChildControls()
        {
            repeater = this.FindControl( "repeater" ) as Repeater;
            
            if( repeater != null )
            {
                repeater.ItemDataBound += new RepeaterItemEventHandler(repeater_ItemDataBound);
            }
        }
        
        private void repeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no Forum, so only data rows are handled.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
            {
                return;
            }

            Forum f = e.Item.DataItem as Forum;

            SiteNewsThreadRepeater c = e.Item.FindControl("SiteNewsThreadRepeater") as SiteNewsThreadRepeater;
            if (c != null)
            {
                c.ForumID = f.SectionID;
                // Every child repeater gets the same count.
                c.DisplayItemCount = displayItemCount;

                if (!string.IsNullOrEmpty(CategoryIDExculed))
                {
                    // Matching is exact string equality on each piece. For example, "3,7" hides
                    // forums 3 and 7, but "3, 7" gives " 7", which does not match forum 7.
                    string[] catearray = CategoryIDExculed.Split(new char[] { ',', ';', '，' });
                    for (int i = 0; i < catearray.Length; i++)
                    {
                        if (catearray[i] == f.SectionID.ToString())
                        {
                            // Only the child repeater is hidden; any other markup in the item
                            // template still renders.
                            c.Visible = false;
                            break;
                        }
                    }
                }
            }
        }
        
        
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            
            BindPagingInfo();
        }
        
        #region Helper Methods
        
        private void BindPagingInfo()
        {   
        }
        
        private void BindList()
        {
            ForumQuery wlQuery = new ForumQuery();
            // Club ID 0 combined with the four ViewState-backed filters selects the forums to
            // show.
            wlQuery.ClubID = 0;
            wlQuery.ForumType = ForumType;
            wlQuery.ActiveStatus = ActiveStatus;
            wlQuery.OnlyTopLevel = OnlyTopLevel;
            wlQuery.SortBy = SortBy;
            
            forums = SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(wlQuery);
            
            // Binding even when no forums are returned clears any items the repeater held before.
            if( forums.Count > 0 )
            {
                repeater.DataSource = forums;
                repeater.DataBind();
            }
            else
            {
                repeater.DataSource = null;
                repeater.DataBind();
            }
        }
        
        #endregion
    }
}
