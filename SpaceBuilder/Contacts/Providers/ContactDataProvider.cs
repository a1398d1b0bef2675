using System;
using System.Data;

using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Configuration;

using SpaceBuilder.Components;
using SpaceBuilder.Contacts.Components;
using SpaceBuilder.Friends.Components;

namespace SpaceBuilder.Contacts.Providers
{
    /// <summary>
    /// 讯友（通讯簿）的数据提供者
    /// Abstract data access for users' contacts (address books).
    /// </summary>
    public abstract class ContactDataProvider
    {
        #region Instance

        public static readonly string ContactDataProviderName = "ContactDataProvider";

        private static ContactDataProvider _defaultInstance = null;

        static ContactDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider dataProvider = (Provider)config.Providers[ContactDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(dataProvider) as ContactDataProvider;
        }

        public static ContactDataProvider Instance()
        {
            return _defaultInstance;
        }

        public static ContactDataProvider Instance(Provider dataProvider)
        {
            ContactDataProvider provider = WebCache.Get(dataProvider.Name) as ContactDataProvider;
            if (provider == null)
            {
                provider = DataProviders.Invoke(dataProvider) as ContactDataProvider;
                WebCache.Max(dataProvider.Name, provider);
            }
            return provider;
        }

        #endregion

        #region 抽象方法 Abstract methods

        /// <summary>
        /// 创建、更新或删除讯友；创建时设置 ContactID
        /// Creates, updates or deletes a contact; a created one gets its ContactID.
        /// </summary>
        public abstract void CreateUpdateDeleteContact(Contact contact, DataProviderAction action);

        public abstract void BatchDeleteContact(int[] contactIDs);

        public abstract void SetFriendliness(int[] contactIDs, Friendliness fn);

        /// <summary>
        /// 获取讯友，没有时返回 null
        /// The contact, or null.
        /// </summary>
        public abstract Contact GetContact(int contactID);

        public abstract ContactSet GetContacts(ContactQuery query);

        /// <summary>
        /// 用户为某会员保存的讯友的 ID，没有时为 0
        /// The ID of the contact that the user keeps for the member friendUserID; 0 when none.
        /// </summary>
        public abstract int GetContactID(int userID, int friendUserID);

        /// <summary>
        /// 用户的讯友中同名（不区分大小写）的第一个的 ID，没有时为 0
        /// The ID of the user's first contact with this name (case ignored); 0 when none.
        /// </summary>
        public abstract int FindRepeatedContactID(int userID, string displayName);

        #endregion

        /// <summary>
        /// 从数据行读取讯友（不含标签）
        /// Reads a contact from a row (without its tags).
        /// </summary>
        public static Contact PopulateContactFromIDataReader(IDataReader dr)
        {
            Contact contact = new Contact(Convert.ToInt32(dr["ContactID"]));
            contact.UserID = Convert.ToInt32(dr["UserID"]);
            contact.DisplayName = Convert.ToString(dr["DisplayName"]);
            contact.Gender = (Gender)Convert.ToInt32(dr["Gender"]);
            contact.PersonEmail = Convert.ToString(dr["PersonEmail"]);
            contact.Mobile = Convert.ToString(dr["Mobile"]);
            contact.HomeTel = Convert.ToString(dr["HomeTel"]);
            contact.MsnIM = Convert.ToString(dr["MsnIM"]);
            contact.YahooIM = Convert.ToString(dr["YahooIM"]);
            contact.QQIM = Convert.ToString(dr["QQIM"]);
            contact.SkypeIM = Convert.ToString(dr["SkypeIM"]);
            contact.Title = Convert.ToString(dr["Title"]);
            contact.CompanyName = Convert.ToString(dr["CompanyName"]);
            contact.WorkTel = Convert.ToString(dr["WorkTel"]);
            contact.Source = (ContactSource)Convert.ToInt32(dr["Source"]);
            contact.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            contact.Friendliness = Convert.ToInt32(dr["Friendliness"]);
            contact.FriendUserID = Convert.ToInt32(dr["FriendUserID"]);
            contact.MatchUserID = Convert.ToInt32(dr["MatchUserID"]);
            contact.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));
            return contact;
        }
    }
}
