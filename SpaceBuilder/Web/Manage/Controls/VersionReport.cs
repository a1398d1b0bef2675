/*
 * Shows an administrator the installed license's details: the licensee, the product, the issuer
 * and the constraints. The club and user limits appear next to the site's current counts. The
 * static constructor obtains the license once per application domain through LicenseManager, using
 * the provider named in the class attribute, and keeps it in a static field shared by every
 * instance. AttachChildControls finds one label per field in the skin, and BindData fills them on
 * the first request only; on postbacks the labels keep their text through view state.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.License;
using SpaceBuilder.Configuration;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// Tells LicenseManager which provider supplies the license for this type.
    /// </summary>
    [LicenseProvider(typeof(SpaceBuilderLicenseProvider))]
    public class VersionReport : ManageBaseControl
    {
        #region 私有变量

        private SBContext wlContext;
        /// <summary>
        /// Assigned only by the static constructor and shared by all requests and instances.
        /// </summary>
        static SpaceBuilderLicense license = null;

        private Label UserName;
        private Label UserOrganization;
        private Label UserEmail;
        private Label ProductName;
        private Label ProductFullName;
        private Label ProductVersion;
        private Label ProductLicenseID;
        private Label ProductDeveloper;
        private Label ProductDescription;
        private Label IssuerName;
        private Label IssuerFullName;
        private Label IssuerWWW;
        private Label IssuerEmail;
        private Label ConstraintsLevel;
        private Label ConstraintsUserType;
        private Label ConstraintsDomainName;
        private Label ConstraintsClubCount;
        private Label ConstraintsUserCount;
        private Label ConstraintsBlogModule;
        private Label ConstraintsBookMarkModule;
        private Label ConstraintsClubModule;
        private Label ConstraintsEventModule;
        private Label ConstraintsFileModule;
        private Label ConstraintsForumModule;
        private Label ConstraintsGaloryModule;
        private Label ConstraintsSNSModule;
        private Label ConstraintsIndexModule;
        private Label ConstraintsVersion;

        #endregion

        /// <summary>
        /// Runs once, before the type is first used. If it throws, the type cannot be initialised,
        /// and every later use of VersionReport in the same application domain fails with a
        /// TypeInitializationException.
        /// </summary>
        static VersionReport()
        {
            object context = new object();
            System.ComponentModel.License lic = null;
            // The boolean result is not used; only whether a license object came back decides
            // between throwing and continuing.
            LicenseManager.IsValid(typeof(VersionReport), context, out lic);
            if (lic == null) { throw new SBException(SBExceptionType.License); }
            license = (SpaceBuilderLicense)lic;
        }

        #region 重载的方法

        protected override void Authorize()
        {
            base.Authorize();
            if(!SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.InvalidPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Settings/Skin-VersionReport.ascx";
            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            if (!Page.IsPostBack)
            {
              
                 BindData();
            }
        }
       
        protected override void AttachChildControls()
        {
            UserName = this.FindControl("UserName") as Label;
            UserOrganization = this.FindControl("UserOrganization") as Label;
            UserEmail = this.FindControl("UserEmail") as Label;
            ProductName = this.FindControl("ProductName") as Label;
            ProductFullName = this.FindControl("ProductFullName") as Label;
            ProductVersion = this.FindControl("ProductVersion") as Label;
            ProductLicenseID = this.FindControl("ProductLicenseID") as Label;
            ProductDeveloper = this.FindControl("ProductDeveloper") as Label;
            ProductDescription = this.FindControl("ProductDescription") as Label;
            IssuerName = this.FindControl("IssuerName") as Label;
            IssuerFullName = this.FindControl("IssuerFullName") as Label;
            IssuerWWW = this.FindControl("IssuerWWW") as Label;
            IssuerEmail = this.FindControl("IssuerEmail") as Label;
            ConstraintsLevel = this.FindControl("ConstraintsLevel") as Label;
            ConstraintsUserType = this.FindControl("ConstraintsUserType") as Label;
            ConstraintsDomainName = this.FindControl("ConstraintsDomainName") as Label;
            ConstraintsClubCount = this.FindControl("ConstraintsClubCount") as Label;
            ConstraintsUserCount = this.FindControl("ConstraintsUserCount") as Label;
            ConstraintsBlogModule = this.FindControl("ConstraintsBlogModule") as Label;
            ConstraintsBookMarkModule = this.FindControl("ConstraintsBookMarkModule") as Label;
            ConstraintsClubModule = this.FindControl("ConstraintsClubModule") as Label;
            ConstraintsEventModule = this.FindControl("ConstraintsEventModule") as Label;
            ConstraintsFileModule = this.FindControl("ConstraintsFileModule") as Label;
            ConstraintsForumModule = this.FindControl("ConstraintsForumModule") as Label;
            ConstraintsGaloryModule = this.FindControl("ConstraintsGaloryModule") as Label;
            ConstraintsSNSModule = this.FindControl("ConstraintsSNSModule") as Label;
            ConstraintsIndexModule = this.FindControl("ConstraintsIndexModule") as Label;
            ConstraintsVersion = this.FindControl("ConstraintsVersion") as Label;

        }

        #endregion

        #region private methods

        private void BindData()
        {
            UserName.Text = license.User.Name;           
            UserOrganization.Text  = license.User.Organization;
            UserEmail.Text = license.User.Email;

            ProductDescription.Text = license.Product.Description;
            ProductDeveloper.Text = license.Product.Developer;
            ProductFullName.Text = license.Product.FullName;
            ProductLicenseID.Text = license.Product.LicenseID;
            ProductName.Text = license.Product.Name;
            // Shows the running configuration's version; the license's own product version feeds
            // only the series line at the end.
            ProductVersion.Text = SBConfiguration.Instance().SpaceBuilderVersion.ToString();
            
            IssuerEmail.Text = license.Issuer.Email;
            IssuerFullName.Text = license.Issuer.FullName;
            IssuerName.Text = license.Issuer.Name;
            IssuerWWW.Text = license.Issuer.WWW;
            ConstraintsBlogModule.Text = GetModuleInfo(license.Constraints.IsUseBlogModule);
            ConstraintsBookMarkModule.Text = GetModuleInfo(license.Constraints.IsUseBookMarkModule);
            ConstraintsClubModule.Text = GetModuleInfo(license.Constraints.IsUseClubModule);
            ConstraintsEventModule.Text = GetModuleInfo(license.Constraints.IsUseEventModule);
            ConstraintsFileModule.Text = GetModuleInfo(license.Constraints.IsUseFileModule);
            ConstraintsForumModule.Text = GetModuleInfo(license.Constraints.IsUseForumModule);
            ConstraintsGaloryModule.Text = GetModuleInfo(license.Constraints.IsUseGaloryModule);
            ConstraintsIndexModule.Text = GetModuleInfo(license.Constraints.IsUseIndexModule);
            ConstraintsSNSModule.Text = GetModuleInfo(license.Constraints.IsUseSNSModule);
            
            // Loaded once per bind to supply the used counts; for example, a limit of 100 clubs
            // with 37 in use reads "最多100(已用37)".
            SiteStatistics stat = SiteStatistics.LoadSiteStatistics();
           
            ConstraintsClubCount.Text = string.Format("最多{0}(已用{1})",license.Constraints.ClubCount,stat.TotalClubs);
            ConstraintsUserCount.Text = string.Format("最多{0}(已用{1})",license.Constraints.UserCount,stat.TotalUsers); 
            ConstraintsLevel.Text = license.Constraints.Level;
            
            ConstraintsDomainName.Text = GetDomainName();
            ConstraintsUserType.Text = license.Constraints.UserType;
            int version = 1; 
            // The major version is the text before the first dot, so "3.2" gives 3. A version with
            // no dot, or one starting with a dot, keeps the default of 1, so "10" also shows as 1.
            if(license.Product.Version.IndexOf('.') > 0){
                version = Convert.ToInt32(license.Product.Version.Substring(0,license.Product.Version.IndexOf('.')));
            }
            ConstraintsVersion.Text = string.Format("本授权文件适用于{0}.x 系列产品", version.ToString());
        }

        /// <summary>
        /// Static because it reads only the static license field.
        /// </summary>
        private static string GetDomainName()
        {
            // When domains are not limited, a fixed "no domain limit" text is shown instead of a
            // list.
            if (!license.Constraints.IsDomainNameLimited)
            {
                return "未限制域名";
            }
            string[] lDomains = license.Constraints.DomainName;
           
            string tempstr = string.Empty;
            // Appends each domain followed by ";"; for example, {"x","y"} becomes "x;y;", and the
            // trailing ";" is removed below to give "x;y".
            for (int i = 0; i < lDomains.Length; i++)
            {
                tempstr += lDomains[i] + ";";
            }

            // A limited license with an empty domain list is shown as "localhost".
            if (tempstr== string.Empty)
                tempstr = "localhost";

            if (tempstr.EndsWith(";"))
                tempstr = tempstr.TrimEnd(';');        

            return tempstr;
        }

        /// <summary>
        /// Maps the module flag to the "enabled" (启用) or "not enabled" (未启用) text.
        /// </summary>
        private string GetModuleInfo(bool isUsable)
        {
            if(isUsable){
                return "启用";           
            }else{
                return "未启用";
            }
        }

        #endregion
    }
}
