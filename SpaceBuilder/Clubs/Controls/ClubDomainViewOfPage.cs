/*
 * Loads a skin file chosen from the View and optional Path properties, with no child controls of
 * its own to wire up. For example, View "Home" with no Path gives "Views/View-Home.ascx", and with
 * Path "Clubs" it gives "Views/Clubs/View-Home.ascx".
 */
using System;
using TunyNet.Utils;

namespace SpaceBuilder.Clubs.Controls
{
	public class ClubDomainViewOfPage : ClubDomainThemedControl
	{
        private string _view;
        private string path = null;

		public ClubDomainViewOfPage()
		{
		}

        public string View
        {
            set { _view = value; }
            get { return _view; }
        }

        public string Path
        {
            set { path = value; }
            get { return path; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Builds the skin's child controls during load; AttachChildControls has nothing to
            // attach.
            EnsureChildControls();
        }


        protected override string ExternalSkinFileName
        {
            get
            {
                // A null or empty Path leaves out the folder level.
                if (ValueHelper.IsNullOrEmpty(Path))
                    return string.Format("Views/View-{0}.ascx", this.View);
                else
                    return string.Format("Views/{0}/View-{1}.ascx", Path, this.View);
            }
        }


        protected override void AttachChildControls()
        {
        }

        /// <summary>
        /// Returns false for this control instead of the base class's setting.
        /// </summary>
        protected override bool EnableSourceMark
        {
            get
            {
                return false;
            }
        }
	}
}
