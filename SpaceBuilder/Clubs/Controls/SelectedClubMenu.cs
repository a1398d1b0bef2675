/*
 * On load, writes the name of the selected club menu entry into Context.Items under
 * "SelectedClubMenu"; the selection defaults to Home.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Controls
{
	public class SelectedClubMenu : System.Web.UI.Control
	{
		public SelectedClubMenu()
		{
		}

		protected override void OnLoad( EventArgs e )
		{
			Context.Items[ "SelectedClubMenu" ] = Selected.ToString();
			base.OnLoad( e );
		}

		private ClubDomainMenuType _selected = ClubDomainMenuType.Home ;
		public ClubDomainMenuType Selected 
		{
			get { return _selected; }
			set { _selected = value; }
		}
	}
}
