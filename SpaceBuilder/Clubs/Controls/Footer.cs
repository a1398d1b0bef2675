/*
 * Loads the club footer skin: SkinName if it is set, otherwise "Skin-Footer.ascx".
 */
namespace SpaceBuilder.Clubs.Controls
{
	public class Footer : ClubDomainThemedControl
	{
        public Footer()
		{
            if (this.SkinName == null)
                ExternalSkinFileName = "Skin-Footer.ascx";
            else
                ExternalSkinFileName = this.SkinName;
		}

		protected override void AttachChildControls()
		{
		}
    }
}
