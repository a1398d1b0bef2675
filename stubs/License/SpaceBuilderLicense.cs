// 替身：SpaceBuilder 的授权（授权文件和它的校验）在这里无法获得。这个提供者从不发放授权，
// 所以授权检查（例如版本报告 VersionReport）总是失败，显示授权错误。
// Stand-in: SpaceBuilder's licence (the licence file and its check) can't be had here. This
// provider never grants a licence, so the licence check (the version report, VersionReport)
// always fails and shows the licence error; the check stays in force.
using System;
using System.ComponentModel;

namespace SpaceBuilder.License
{
    /// <summary>
    /// SpaceBuilder 的授权：被授权的用户、产品、发放者和限制
    /// A SpaceBuilder licence: who holds it, the product, the issuer and the constraints.
    /// </summary>
    public class SpaceBuilderLicense : System.ComponentModel.License
    {
        private readonly string licenseKey;

        public SpaceBuilderLicense(string licenseKey)
        {
            this.licenseKey = licenseKey;
        }

        public override string LicenseKey
        {
            get { return licenseKey; }
        }

        public LicenseUser User = new LicenseUser();
        public LicenseProduct Product = new LicenseProduct();
        public LicenseIssuer Issuer = new LicenseIssuer();
        public LicenseConstraints Constraints = new LicenseConstraints();

        public override void Dispose()
        {
        }
    }

    /// <summary>被授权的用户 Who holds the licence</summary>
    public class LicenseUser
    {
        public string Name = string.Empty;
        public string Organization = string.Empty;
        public string Email = string.Empty;
    }

    /// <summary>授权的产品 The licensed product</summary>
    public class LicenseProduct
    {
        public string Name = string.Empty;
        public string FullName = string.Empty;
        public string Version = string.Empty;
        public string LicenseID = string.Empty;
        public string Developer = string.Empty;
        public string Description = string.Empty;
    }

    /// <summary>授权的发放者 Who issued the licence</summary>
    public class LicenseIssuer
    {
        public string Name = string.Empty;
        public string FullName = string.Empty;
        public string WWW = string.Empty;
        public string Email = string.Empty;
    }

    /// <summary>授权的限制 What the licence allows</summary>
    public class LicenseConstraints
    {
        public string Level = string.Empty;
        public string UserType = string.Empty;
        public bool IsDomainNameLimited = true;
        public string[] DomainName = new string[0];
        public int ClubCount = 0;
        public int UserCount = 0;
        public bool IsUseBlogModule = false;
        public bool IsUseBookMarkModule = false;
        public bool IsUseClubModule = false;
        public bool IsUseEventModule = false;
        public bool IsUseFileModule = false;
        public bool IsUseForumModule = false;
        public bool IsUseGaloryModule = false;
        public bool IsUseSNSModule = false;
        public bool IsUseIndexModule = false;
    }

    /// <summary>
    /// 授权的提供者（替身）：没有授权文件，总是拒绝
    /// The licence provider, a stand-in: there is no licence file, and it always refuses.
    /// </summary>
    public class SpaceBuilderLicenseProvider : LicenseProvider
    {
        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No SpaceBuilder licence is installed.");
            return null;
        }
    }
}
