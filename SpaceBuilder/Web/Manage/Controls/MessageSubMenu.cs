/*
 * Renders the inbox and outbox links of the management message submenu and gives the one matching
 * SeletedMenu the navSubCurrent class. Access is limited to users allowed into the control panel.
 * The selection comes from the integer SelectedManageSubMenu stores in Context.Items during its
 * OnLoad. When that item is absent, the value set through the setter is used.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;

    public class MessageSubMenu : ManageBaseControl
    {
        private SBContext sbContext;

        private HyperLink messageInbox;
        private HyperLink messageOutbox;

        protected override void Authorize()
        {
            // A null user is treated as lacking control-panel access.
            if (!(SBContext.Current.User == null ? false : SBContext.Current.User.AllowViewControlPanel))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) SkinName = "Skin-MessageSubMenu.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            messageInbox = this.FindControl("MessageInbox") as HyperLink;
            messageOutbox = this.FindControl("MessageOutbox") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            messageInbox.NavigateUrl = ManagerUrls.Instance().MessageInbox();
            messageOutbox.NavigateUrl = ManagerUrls.Instance().MessageOutbox();
            // A selection for another submenu matches neither case and leaves both links plain.
            switch (SeletedMenu)
            {
                case ManageSubMenuItem.MessageInbox:
                    messageInbox.Attributes["class"] = "navSubCurrent";
                    break;
                case ManageSubMenuItem.MessageOutbox:
                    messageOutbox.Attributes["class"] = "navSubCurrent";
                    break;
            }
        }

        private ManageSubMenuItem? seletedMenu = null;

        public ManageSubMenuItem? SeletedMenu
        {
            get
            {
                // The request item wins over any value set directly. An item that cannot be parsed
                // is dropped by the empty catch, and the stored field is returned unchanged.
                if (Context.Items["SelectedManageSubMenu"] != null)
                {
                    try
                    {
                        seletedMenu = (ManageSubMenuItem)Int32.Parse(Context.Items["SelectedManageSubMenu"].ToString());
                    }
                    catch { }
                }

                return seletedMenu;
            }
            set { seletedMenu = value; }
        }
    }
}
