/*
 * Publishes the chosen submenu entry for the request by storing it as an int in Context.Items
 * during OnLoad, where the submenus' SeletedMenu getters read it. The default is MessageInbox.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Web.UI;

    public class SelectedManageSubMenu : Control
    {
        protected override void OnLoad(EventArgs e)
        {
            Context.Items["SelectedManageSubMenu"] = (int)Selected;
            
            base.OnLoad(e);
        }

        private ManageSubMenuItem _selected = ManageSubMenuItem.MessageInbox;

        public ManageSubMenuItem Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }
    }
}
