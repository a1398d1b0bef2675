/*
 * Placeholder that renders a single img tag for a club. It picks the club logo or photo URL under
 * the configured photos path, depending on whether the small or large form is wanted, and falls
 * back to a stock image. The club is kept in view state only as its domain name and is fetched
 * again when a postback needs it. Explicit Width and Height values override any size that the
 * configuration sets.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;

using TunyNet.Utils;

using SpaceBuilder.Components;

using SpaceBuilder.Configuration;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 显示圈子标志图片的控件
    /// </summary>
    public class ClubLogo: PlaceHolder
    {
        private Club _club;
        public Club Club 
        {
            get
            {
                // After a postback the field is empty, so the club is looked up again by the
                // domain name saved in view state.
                if (_club == null)
                {
                    object val = this.ViewState["ClubDomainName"];
                    if (val != null)
                    {
                        string domainName = (string)val;
                        _club = SpaceBuilder.Clubs.Components.Clubs.GetClub(domainName);
                    }

                }

                return _club;
            }
            set 
            { 
                _club = value;
                // Only the domain name is persisted; setting null removes the key, so the getter
                // then returns null.
                if (_club != null)
                {
                    this.ViewState["ClubDomainName"] = _club.DomainName;
                }
                else
                    this.ViewState.Remove("ClubDomainName");
            }
        }

        

        /// <summary>
        /// A plain field, not view state, so it must be set again on every request, markup
        /// included.
        /// </summary>
        private bool showSmalllogo = false;
        /// <summary>
        /// 显示小logo
        /// </summary>
        public bool ShowSmallLogo 
        {
            get { return this.showSmalllogo; }
            set { this.showSmalllogo = value; }
        }

        
        [DefaultValue(false)]
        public virtual bool PadImage
        {
            get
            {

                // Stored in view state and read back as false when never set.
                object value = this.ViewState["PadImage"];
                if (value != null)
                {

                    return (bool)value;

                }
                return false;
            }

            set
            {

                this.ViewState["PadImage"] = value;

            }

        }

        [DefaultValue(0)]
        public virtual int Border
        {
            get
            {
                // Used as the img border; 0 when never set.
                object value = this.ViewState["Border"];
                if (value != null)
                {
                    return (int)value;
                }
                return 0;
            }

            set
            {
                this.ViewState["Border"] = value;
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public virtual int Height
        {
            get { 
                // 0 means no explicit height, and the configured or natural height applies.
                object val = this.ViewState["Height"];
                if ( val != null)
                    return (int)val;
                return 0;
            }
            set { this.ViewState["Height"] = value; }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public virtual int Width
        {
            get {
                object val = this.ViewState["Width"];
                if (val != null)
                    return (int)val; 
                return 0;
            }
            set { this.ViewState["Width"] = value; }
        }



        protected override void Render(HtmlTextWriter writer)
        {
            HtmlImage e = new HtmlImage();
                       
            // Nothing is written at all when no club can be resolved.
            if (this.Club != null)
            {
                // Small form prefers PhotoUrl. If only LogoUrl exists, the logo is shown narrowed
                // to ClubCustomizedPhotoWidth. With neither, club_nophoto.gif is used.
                if (this.ShowSmallLogo)
                {
                    if (!ValueHelper.IsNullOrEmpty(Club.PhotoUrl))
                        e.Src = ClubDomainConfiguration.Instance().ClubPhotosPath + Club.PhotoUrl;
                    else
                    {
                        if (!ValueHelper.IsNullOrEmpty(Club.LogoUrl))
                        {
                            e.Src = ClubDomainConfiguration.Instance().ClubPhotosPath + Club.LogoUrl;
                            e.Width = ClubDomainConfiguration.Instance().ClubCustomizedPhotoWidth;
                        }
                        else
                        {
                            e.Src = "~/Utility/Images/club_nophoto.gif";
                        }
                    }


                }
                else
                {
                    // Large form prefers LogoUrl. If only PhotoUrl exists, the photo is shown at
                    // ClubLogoHeight. With neither, club_nophoto.gif is used.
                    if (!ValueHelper.IsNullOrEmpty(Club.LogoUrl))
                        e.Src = ClubDomainConfiguration.Instance().ClubPhotosPath + Club.LogoUrl;
                    else
                    {
                        if (!ValueHelper.IsNullOrEmpty(Club.PhotoUrl))
                        {
                            e.Src = ClubDomainConfiguration.Instance().ClubPhotosPath + Club.PhotoUrl;
                            e.Height = ClubDomainConfiguration.Instance().ClubLogoHeight;
                        }
                        else
                        {
                            e.Src = "~/Utility/Images/club_nophoto.gif";
                        }
                    }
                }
                e.Border = this.Border;
                // A nonzero Width or Height replaces any size chosen above, for example Width 80
                // overrides ClubCustomizedPhotoWidth.
                if (this.Width != 0)
                    e.Width = this.Width;
                if (this.Height != 0)
                    e.Height = this.Height;

                e.RenderControl(writer);

            }
        }
    }
}
