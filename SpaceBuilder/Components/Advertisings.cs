using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Configuration;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 一类所有者（全站或圈子）的广告的业务逻辑；所有者只能读写自己的广告
    /// The advertisements of one type of owner, the site or clubs; an owner reads and writes its
    /// own advertisements only.
    /// </summary>
    public class Advertisings
    {
        private AdvertisingOwnerType ownerType;

        public Advertisings(AdvertisingOwnerType ownerType)
        {
            this.ownerType = ownerType;
        }

        /// <summary>
        /// 全站的广告不分所有者，圈子的广告要比较所有者
        /// The site's advertisements have no owner to compare; a club's do.
        /// </summary>
        private bool IsOwnedBy(Advertising advertising, int ownerID)
        {
            if (advertising == null || advertising.OwnerType != ownerType)
                return false;
            return ownerType == AdvertisingOwnerType.General || advertising.OwnerID == ownerID;
        }

        #region 广告 Advertisements

        /// <summary>
        /// 一页广告
        /// A page of advertisements.
        /// </summary>
        public PagingDataSet<Advertising> GetAdvertisings(AdvertisingQuery query)
        {
            query.OwnerType = ownerType;
            if (ownerType == AdvertisingOwnerType.General)
                query.OwnerID = 0;
            return AdvertisingDataProvider.Instance().GetAdvertisings(query);
        }

        /// <summary>
        /// 广告；cacheable、flush 为缓存的读写（广告不缓存）
        /// The advertisement; cacheable and flush ask for the cache, which advertisements skip.
        /// </summary>
        public Advertising GetAdvertising(int advertisingID, bool cacheable, bool flush)
        {
            Advertising advertising = AdvertisingDataProvider.Instance().GetAdvertising(advertisingID);
            return advertising != null && advertising.OwnerType == ownerType ? advertising : null;
        }

        /// <summary>
        /// 所有者的广告，不属于它时为null
        /// The owner's advertisement; null when the advertisement is not the owner's.
        /// </summary>
        public Advertising GetAdvertisingByOwner(int advertisingID, int ownerID)
        {
            Advertising advertising = AdvertisingDataProvider.Instance().GetAdvertising(advertisingID);
            return IsOwnedBy(advertising, ownerID) ? advertising : null;
        }

        /// <summary>
        /// 创建广告，新的ID写入 advertising.AdvertisingID
        /// Creates the advertisement, its new ID going to advertising.AdvertisingID.
        /// </summary>
        public void CreateAdvertising(Advertising advertising)
        {
            advertising.OwnerType = ownerType;
            advertising.AdvertisingID = AdvertisingDataProvider.Instance().CreateUpdateDeleteAdvertising(advertising, DataProviderAction.Create);
        }

        /// <summary>
        /// 更新所有者的广告，不属于它时不更新并返回false
        /// Updates the owner's advertisement; false, with nothing updated, when it is not the owner's.
        /// </summary>
        public bool UpdateAdvertising(Advertising advertising, int ownerID)
        {
            Advertising stored = AdvertisingDataProvider.Instance().GetAdvertising(advertising.AdvertisingID);
            if (!IsOwnedBy(stored, ownerID))
                return false;
            advertising.OwnerType = stored.OwnerType;
            advertising.OwnerID = stored.OwnerID;
            AdvertisingDataProvider.Instance().CreateUpdateDeleteAdvertising(advertising, DataProviderAction.Update);
            return true;
        }

        /// <summary>
        /// 删除所有者的这些广告
        /// Deletes those of the advertisements that are the owner's.
        /// </summary>
        public void DeleteAdvertisings(int ownerID, int[] advertisingIDs)
        {
            foreach (int advertisingID in advertisingIDs)
            {
                Advertising advertising = AdvertisingDataProvider.Instance().GetAdvertising(advertisingID);
                if (IsOwnedBy(advertising, ownerID))
                    AdvertisingDataProvider.Instance().CreateUpdateDeleteAdvertising(advertising, DataProviderAction.Delete);
            }
        }

        /// <summary>
        /// 在广告位投放（isUsed 为 true）或撤下所有者的广告
        /// Shows the owner's advertisement in the position (isUsed true) or takes it off.
        /// </summary>
        public void CreateDeleteAdvertisingMapping(int advertisingID, int positionCode, bool isUsed, int ownerID)
        {
            if (IsOwnedBy(AdvertisingDataProvider.Instance().GetAdvertising(advertisingID), ownerID))
                AdvertisingDataProvider.Instance().CreateDeleteAdvertisingMapping(advertisingID, positionCode, isUsed);
        }

        #endregion

        #region 资源文件 Resource files

        /// <summary>
        /// 把上传的图片或 Flash 存为 SBConfiguration.AdvertisingResourcePath 中的 fileName 加上原来的扩展名，返回存下的文件名；没有上传文件时返回空
        /// Stores the uploaded picture or Flash movie in SBConfiguration.AdvertisingResourcePath as
        /// fileName with the upload's extension and returns the stored name; empty when nothing
        /// was uploaded.
        /// </summary>
        public static string UploadResource(string fileName, FileUpload fileUpload)
        {
            if (fileUpload == null || !fileUpload.HasFile)
                return string.Empty;
            string storedName = fileName + Path.GetExtension(fileUpload.FileName).ToLowerInvariant();
            string folder = Path.Combine(GlobalConfig.ConfigFolder, SBConfiguration.Instance().AdvertisingResourcePath.TrimStart('~', '/'));
            Directory.CreateDirectory(folder);
            fileUpload.SaveAs(Path.Combine(folder, storedName));
            return storedName;
        }

        #endregion
    }

    /// <summary>
    /// 各类所有者的广告
    /// The advertisements of each type of owner.
    /// </summary>
    public static class AdvertisingsManager
    {
        /// <summary>
        /// 这类所有者的广告
        /// The advertisements of this type of owner.
        /// </summary>
        public static Advertisings GetAdvertisings(AdvertisingOwnerType ownerType)
        {
            return new Advertisings(ownerType);
        }
    }
}
