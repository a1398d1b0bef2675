/*
 * Manages a user's address-book contacts. It creates, updates, deletes and reads them through
 * ContactDataProvider and keeps WebCache entries in step with each change. Before every write,
 * ConvertContactForStorage transforms each text field, and ConvertContactForEdit applies the
 * reverse transform for editing. Two cache families exist: a single contact under "Contact:{id}",
 * and query results under the query's CacheKey, which RemoveContactsCache clears by the pattern
 * "Contacts::U{userID}". The vCard and CSV imports build Contact objects and pass them to
 * CreateContact or UpdateContact, exports read them back through GetContact or GetContacts, and
 * the ConvertUserToContact overloads copy a site user's profile into an unsaved Contact.
 */
namespace SpaceBuilder.Contacts.Components
{
    using System;
    using System.Text;

    using TunyNet.Caching;
    using TunyNet.Utils;
    using TunyNet.Common;

    using SpaceBuilder.Configuration;
    using SpaceBuilder.VCards.Items;
    using SpaceBuilder.Utils;
    using SpaceBuilder.Contacts.Providers;
    using SpaceBuilder.Components;
    using SpaceBuilder.Friends.Components;

    /// <summary>
    /// 提供用户通讯簿（讯友）管理方法。
    /// </summary>
    public class Contacts
    {
        /// <summary>
        /// 保存（添加）新的讯友。
        /// </summary>
        public static void CreateContact(Contact contact)
        {
            // The storage transform changes the caller's object in place and returns the same
            // instance, so after this call the caller's Contact holds the stored form of each text
            // field.
            contact = ConvertContactForStorage(contact);

            ContactDataProvider dataProvider = ContactDataProvider.Instance();
            dataProvider.CreateUpdateDeleteContact(contact, DataProviderAction.Create);

            // Clears the owner's list caches so that the next GetContacts reloads from the
            // provider, then removes the single-contact entry under ContactID as it stands after
            // the provider call.
            RemoveContactsCache(contact.UserID);
            WebCache.Remove(String.Format("Contact:{0}", contact.ContactID));
        }

        /// <summary>
        /// 更新讯友信息。
        /// </summary>
        public static void UpdateContact(Contact contact)
        {
            // Follows the same sequence as CreateContact with the Update action; contact.ContactID
            // must already identify the stored row, as ImportFromCSV arranges in its update mode.
            contact = ConvertContactForStorage(contact);

            ContactDataProvider dataProvider = ContactDataProvider.Instance();
            dataProvider.CreateUpdateDeleteContact(contact, DataProviderAction.Update);

            RemoveContactsCache(contact.UserID);
            WebCache.Remove(String.Format("Contact:{0}", contact.ContactID));
        }

        /// <summary>
        /// 批量删除讯友。
        /// </summary>
        /// <param name="userID">删除用户讯友的用户 ID。</param>
        /// <param name="contactIDs">讯友 ID 列表。</param>
        public static void BatchDeleteContact(int userID, int[] contactIDs)
        {
            // Tag links of type AddressList are removed for these IDs first, then the rows
            // themselves, and finally the user's list caches are dropped.
            Tags.DeleteItemsInUserTags(userID, TagType.AddressList, contactIDs);

            ContactDataProvider dataProvider = ContactDataProvider.Instance();
            dataProvider.BatchDeleteContact(contactIDs);

            RemoveContactsCache(userID);
        }

        /// <summary>
        /// Removes the contact that userID holds for another site user, found by the pair of user
        /// IDs; a zero friendUserID returns at once without touching storage or cache.
        /// </summary>
        public static void DeleteContact(int userID, int friendUserID)
        {
            if (friendUserID == 0) return;

            ContactDataProvider dataProvider = ContactDataProvider.Instance();
            // The ID found here goes on as a one-element batch, so tag cleanup and cache removal
            // take the same path as BatchDeleteContact.
            int contactID = dataProvider.GetContactID(userID, friendUserID);

            BatchDeleteContact(userID, new int[] { contactID });
        }

        /// <summary>
        /// Applies one Friendliness value to every listed contact in a single provider call, then
        /// clears userID's list caches.
        /// </summary>
        public static void SetFriendliness(int userID, int[] contactIDs, Friendliness fn)
        {
            ContactDataProvider dataProvider = ContactDataProvider.Instance();
            dataProvider.SetFriendliness(contactIDs, fn);

            RemoveContactsCache(userID);
        }

        /// <summary>
        /// 得到讯友。
        /// </summary>
        public static Contact GetContact(int contactID)
        {
            // Reads through the cache and stores a miss for five MinuteFactor units.
            return GetContact(contactID, true, false);
        }

        /// <summary>
        /// 得到讯友。
        /// </summary>
        /// <param name="cacheable">指定是否使用缓存</param>
        /// <param name="flush">指定是否清空缓存</param>
        public static Contact GetContact(int contactID, bool cacheable, bool flush)
        {
            // Builds the cache key; for example, contactID 42 gives "Contact:42", the same key
            // that CreateContact and UpdateContact remove.
            string key = String.Format("Contact:{0}", contactID);

            // With flush set, the old entry is dropped, then the contact is reloaded and cached
            // again. With cacheable false, the entry is dropped and the fresh result is not
            // stored, so the call always reaches the provider.
            if (flush || !cacheable)
                WebCache.Remove(key);

            Contact contact = WebCache.Get(key) as Contact;
            if (contact == null)
            {
                ContactDataProvider dataProvider = ContactDataProvider.Instance();
                contact = dataProvider.GetContact(contactID);

                // The entry is kept for WebCache.MinuteFactor * 5, five times the list lifetime
                // that GetContacts uses.
                if (cacheable)
                    WebCache.Insert(key, contact, WebCache.MinuteFactor * 5);
            }

            return contact;
        }

        /// <summary>
        /// 得到讯友。
        /// </summary>
        public static ContactSet GetContacts(ContactQuery query)
        {
            return GetContacts(query, true, false);
        }

        /// <summary>
        /// 得到讯友。
        /// </summary>
        public static ContactSet GetContacts(ContactQuery query, bool cacheable, bool flush)
        {
            // The key comes from the query itself, so two queries share a cache entry only when
            // their CacheKey strings match.
            string key = query.CacheKey;

            if (flush || !cacheable)
                WebCache.Remove(key);

            ContactSet contacts = WebCache.Get(key) as ContactSet;
            // A miss, which includes every call made with flush or with cacheable false, loads the
            // set from the provider.
            if (contacts == null)
            {
                ContactDataProvider dataProvider = ContactDataProvider.Instance();
                contacts = dataProvider.GetContacts(query);

                // Lists are kept for one MinuteFactor, a fifth of the single-contact lifetime.
                if (cacheable)
                    WebCache.Insert(key, contacts, WebCache.MinuteFactor);
            }

            return contacts;
        }

        /// <summary>
        /// Builds the HTML of a contact's hover card as a two-column table. Field values go into
        /// the markup as given, and null or empty values give empty cells.
        /// </summary>
        public static string FormatToolTip(Contact contact)
        {
            string gender;
            // Only Male and Female map to a label; any other Gender value leaves the text empty.
            switch (contact.Gender)
            {
                case Gender.Male:
                    gender = "男";
                    break;
                case Gender.Female:
                    gender = "女";
                    break;
                default:
                    gender = "";
                    break;
            }

            string tags = "";
            // Tags are joined with commas; for example, a contact tagged "work" and "school" shows
            // "work,school". A null or empty tag collection shows the placeholder text instead.
            if (contact.Tags != null && contact.Tags.Count > 0)
            {
                string[] tagNames = new string[contact.Tags.Count];
                contact.Tags.CopyTo(tagNames);

                tags = String.Join(",", tagNames);
            }
            else
            {
                tags = "未设置标签";
            }

            StringBuilder html = new StringBuilder();

            // The header row puts the display name on the left and the tags on the right, and a
            // divider row follows it.
            html.Append("<table width=100% cellspacing=0 cellpadding=3px><tr><td>");
            html.AppendFormat("<label class=label3>{0}</label></td><td align=right><strong>标签：</strong>{1}</td></tr>", contact.DisplayName, tags);

            html.Append("<tr><td colspan=2 ><hr color=#BDBDE0/></td></tr>");
            html.AppendFormat("<tr><td align=right>昵称：</td><td>{0}    &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;性别：{1}</td></tr>", contact.Nickname, gender);
            html.AppendFormat("<tr><td align=right>电子信箱：</td><td>{0}</td></tr>", contact.PersonEmail);
            html.AppendFormat("<tr><td align=right>手机号码：</td><td>{0}</td></tr>", contact.Mobile);
            html.AppendFormat("<tr><td align=right>私人电话：</td><td>{0}</td></tr>", contact.HomeTel);
            html.AppendFormat("<tr><td align=right>个人主页：</td><td>{0}</td></tr>", contact.PersonWebAddress);
            html.AppendFormat("<tr><td align=right>MSN：</td><td>{0}</td></tr>", contact.MsnIM);
            html.AppendFormat("<tr><td align=right>QQ：</td><td>{0}</td></tr>", contact.QQIM);
            html.AppendFormat("<tr><td align=right>雅虎通：</td><td>{0}</td></tr>", contact.YahooIM);
            html.AppendFormat("<tr><td align=right>Skype：</td><td>{0}</td></tr>", contact.SkypeIM);

            // An empty spanning row separates the personal block from the work block, and another
            // one sets off the remark.
            html.Append("<tr><td colspan=2></td></tr>");
            html.AppendFormat("<tr><td align=right>职位名称：</td><td>{0}</td></tr>", contact.Title);
            html.AppendFormat("<tr><td align=right>公司名称：</td><td>{0}</td></tr>", contact.CompanyName);
            html.AppendFormat("<tr><td align=right>公司电话：</td><td>{0}</td></tr>", contact.WorkTel);
            html.AppendFormat("<tr><td align=right>公司主页：</td><td>{0}</td></tr>", contact.CompanyWebAddress);

            html.Append("<tr><td colspan=2></td></tr>");
            html.AppendFormat("<tr><td align=right>附注：</td><td>{0}</td></tr></table>", contact.Remark);

            return html.ToString();
        }

        /// <summary>
        /// 从vCard导入。
        /// </summary>
        public static void ImportFromVCard(int userID, System.IO.Stream inStream)
        {
            // An empty stream returns without creating anything. A card that VCardHelper cannot
            // read comes back as null and likewise creates nothing.
            if (inStream.Length <= 0)
                return;

            SpaceBuilder.VCards.Items.Contact vContact = VCardHelper.ImportFromVCard(inStream);
            if (vContact != null)
            {
                // VCardWraper exposes the card's fields as flat properties named like Contact's
                // own, so the copy below is field for field.
                VCardWraper vCard = new VCardWraper(vContact);

                Contact contact = new Contact();
                contact.UserID = userID;
                contact.DisplayName = vCard.DisplayName;
                contact.Nickname = vCard.Nickname;
                contact.Birthday = vCard.Birthday == DateTime.MinValue ? string.Empty : vCard.Birthday.ToShortDateString(); // a card without a birthday stores none
                contact.PersonEmail = vCard.PersonEmail;
                contact.Mobile = vCard.Mobile;
                contact.HomeTel = vCard.HomeTel;
                contact.PersonArea = vCard.PersonArea;
                contact.PersonAddress = vCard.PersonAddress;
                contact.PersonPostcode = vCard.PersonPostcode;
                contact.PersonWebAddress = vCard.PersonWebAddress;
                contact.Title = vCard.Title;
                contact.CompanyName = vCard.CompanyName;
                contact.WorkTel = vCard.WorkTel;
                contact.CompanyFax = vCard.CompanyFax;
                contact.CompanyArea = vCard.CompanyArea;
                contact.CompanyAddress = vCard.CompanyAddress;
                contact.CompanyPostcode = vCard.CompanyPostcode;
                contact.CompanyWebAddress = vCard.CompanyWebAddress;
                contact.Remark = vCard.Remark;

                // Marks the contact's origin. CreateContact then applies the storage transform
                // once and clears the user's caches.
                contact.Source = ContactSource.ImportFromVCard;
                // Mended: the storage conversion ran here and again in CreateContact, encoding the text twice.

                CreateContact(contact);
            }
        }

        /// <summary>
        /// 从CSV导入。
        /// </summary>
        public static void ImportFromCSV(int userID, System.IO.Stream inStream, ProcessTypeForContactRepeated processType)
        {
            // Every parsed row is imported for userID. The processType decides what happens when a
            // row's DisplayName already belongs to one of the user's contacts, and a value outside
            // the three cases imports nothing.
            Contact[] contacts = CSVHelper.ImportFromCSV(inStream);

            ContactDataProvider dataProvider = ContactDataProvider.Instance();
            // Holds the result of FindRepeatedContactID, where 0 means that no contact of this
            // user has the name.
            int contactID = 0;

            switch (processType)
            {
                // Every row is created, even when its name is already present.
                case ProcessTypeForContactRepeated.AllowRepeat:
                    for (int i = 0; i < contacts.Length; i++)
                    {
                        contacts[i].UserID = userID;
                        contacts[i].Source = ContactSource.ImportFromCSV;

                        CreateContact(contacts[i]);
                    }
                    break;

                // Rows whose name is found are skipped, and only unmatched rows are created.
                case ProcessTypeForContactRepeated.NoImportRepeat:
                    for (int i = 0; i < contacts.Length; i++)
                    {
                        contactID = dataProvider.FindRepeatedContactID(userID, contacts[i].DisplayName);
                        if (contactID == 0)
                        {
                            contacts[i].UserID = userID;
                            contacts[i].Source = ContactSource.ImportFromCSV;

                            CreateContact(contacts[i]);
                        }
                    }
                    break;

                // A matched row takes the stored contact's ContactID and overwrites it; for
                // example, a row whose name matches contact 15 updates contact 15. Unmatched rows
                // are created.
                case ProcessTypeForContactRepeated.UpdateRepeat:
                    for (int i = 0; i < contacts.Length; i++)
                    {
                        contactID = dataProvider.FindRepeatedContactID(userID, contacts[i].DisplayName);

                        contacts[i].UserID = userID;
                        contacts[i].Source = ContactSource.ImportFromCSV;

                        if (contactID == 0)
                        {
                            CreateContact(contacts[i]);
                        }
                        else
                        {
                            contacts[i].ContactID = contactID;
                            UpdateContact(contacts[i]);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Exports the given IDs in order. Each ID is read through GetContact, so a cached copy up
        /// to five MinuteFactor units old may be written.
        /// </summary>
        public static void ExportToCSV(System.IO.Stream outStream, int[] contactIDs, CSVType csvType)
        {
            Contact[] list = new Contact[contactIDs.Length];
            for (int i = 0; i < contactIDs.Length; i++)
            {
                Contact contact = GetContact(contactIDs[i]);
                list[i] = contact;
            }

            CSVHelper.ExprotToCSV(outStream, list, csvType);
        }

        public static void ExportToCSV(System.IO.Stream outStream, int userID, CSVType csvType)
        {
            ExportToCSV(outStream, userID, csvType, ContactDistribute.All);
        }

        /// <summary>
        /// Loads all of the user's contacts in the chosen distribution with one unpaged query.
        /// Passing cacheable false and flush true skips the cache and removes any cached entry, so
        /// the export reflects storage.
        /// </summary>
        public static void ExportToCSV(System.IO.Stream outStream, int userID, CSVType csvType, ContactDistribute distribute)
        {
            ContactQuery query = new ContactQuery();
            query.ContactDistribute = distribute;
            // PageSize and IgnorePaging are both set, and both reach the provider with the query.
            query.PageSize = 10000;
            query.UserID = userID;
            query.IgnorePaging = true;

            ContactSet list = GetContacts(query, false, true);

            // Copies the set's collection into an array because CSVHelper is called with
            // Contact[].
            Contact[] contacts = new Contact[list.Contacts.Count];
            list.Contacts.CopyTo(contacts);

            CSVHelper.ExprotToCSV(outStream, contacts, csvType);
        }

        /// <summary>
        /// Builds an unsaved Contact from a site user's profile without privacy filtering. UserID,
        /// ContactID and tags are not set, so a caller that stores the result must fill in the
        /// owner first.
        /// </summary>
        public static Contact ConvertUserToContact(User user)
        {
            Contact contact = new Contact();

            contact.DisplayName = user.DisplayName;
            contact.Nickname = user.NickName;
            contact.PersonEmail = user.PublicEmail;
            contact.Mobile = user.Mobile;
            contact.MsnIM = user.MsnIM;
            contact.YahooIM = user.YahooIM;
            contact.QQIM = user.QQIM;
            contact.SkypeIM = user.SkypeIM;

            // The remark records the current site name as "from: " followed by SiteName.
            contact.Remark = string.Format("from: {0}", SiteSettingsManager.GetSiteSettings().SiteName);
            contact.CreateDate = DateTime.Now;

            // UserType chooses the cast, so a Person or Company type must come with the matching
            // subclass. Any other type keeps only the common fields above.
            if (user.UserType == UserType.Person)
            {
                PersonUser u = (PersonUser)user;

                contact.Gender = u.Gender;
                contact.HomeTel = u.HomeTel;
                contact.Title = u.Title;
                contact.CompanyName = u.CompanyName;
                contact.WorkTel = u.WorkTel;
                contact.HomeFax = u.HomeFax;
                // Area names come from the Wordbook area table by ID, and the as-cast yields null
                // when the entry is not a string.
                contact.PersonArea = Wordbook.Instance().Areas[u.NowAreaID] as string;
                contact.PersonAddress = u.PersonAddress;
                contact.PersonPostcode = u.PersonPostcode;
                contact.PersonWebAddress = u.WebAddress;
                contact.CompanyFax = u.CompanyFax;
                contact.CompanyArea = Wordbook.Instance().Areas[u.CompanyAreaID] as string;
                contact.CompanyAddress = u.CompanyAddress;
                contact.CompanyPostcode = u.CompanyPostcode;
                contact.CompanyWebAddress = u.CompanyWebAddress;
            }
            else if (user.UserType == UserType.Company)
            {
                CompanyUser u = (CompanyUser)user;
                contact.WorkTel = u.LinkTel;
                // For company users, a non-empty contact person name replaces the display name.
                if (!ValueHelper.IsNullOrEmpty(u.Linkman)) contact.DisplayName = u.Linkman;
                contact.Title = u.LinkmanDuty;
                contact.CompanyFax = u.Fax;
                contact.CompanyArea = Wordbook.Instance().Areas[u.AreaID] as string;
                contact.CompanyAddress = u.Address;
                contact.CompanyPostcode = u.Postcode;
                contact.CompanyWebAddress = u.WebAddress;
            }

            return contact;
        }

        /// <summary>
        /// Does the same mapping as the one-argument overload, but copies each sensitive field only
        /// when Privacys.ValidatePrivacys lets toUser see it. Fields that are withheld keep
        /// Contact's defaults.
        /// </summary>
        public static Contact ConvertUserToContact(User user, User toUser)
        {
            Contact contact = new Contact();

            if (Privacys.ValidatePrivacys(user, PrivacyItem.RealName, toUser))
                contact.DisplayName = user.DisplayName;

            // Nickname is copied without a privacy check, and so are gender, areas, web addresses
            // and the company postcode further down.
            contact.Nickname = user.NickName;

            if (Privacys.ValidatePrivacys(user, PrivacyItem.PublicEmail, toUser))
                contact.PersonEmail = user.PublicEmail;

            if (Privacys.ValidatePrivacys(user, PrivacyItem.Mobile, toUser))
                contact.Mobile = user.Mobile;

            if (Privacys.ValidatePrivacys(user, PrivacyItem.Msn, toUser))
                contact.MsnIM = user.MsnIM;

            if (Privacys.ValidatePrivacys(user, PrivacyItem.Yahoo, toUser))
                contact.YahooIM = user.YahooIM;

            if (Privacys.ValidatePrivacys(user, PrivacyItem.QQ, toUser))
                contact.QQIM = user.QQIM;

            if (Privacys.ValidatePrivacys(user, PrivacyItem.Skype, toUser))
                contact.SkypeIM = user.SkypeIM;

            contact.Remark = string.Format("from: {0}", SiteSettingsManager.GetSiteSettings().SiteName);
            contact.CreateDate = DateTime.Now;

            if (user.UserType == UserType.Person)
            {
                PersonUser u = (PersonUser)user;

                contact.Gender = u.Gender;

                // The HomeAddress permission covers home phone, home fax, address and postcode
                // together.
                if (Privacys.ValidatePrivacys(user, PrivacyItem.HomeAddress, toUser))
                {
                    contact.HomeTel = u.HomeTel;
                    contact.HomeFax = u.HomeFax;
                    contact.PersonAddress = u.PersonAddress;
                    contact.PersonPostcode = u.PersonPostcode;
                }

                contact.PersonArea = Wordbook.Instance().Areas[u.NowAreaID] as string;
                contact.PersonWebAddress = u.WebAddress;

                // The WorkAddress permission covers title, company name, work phone, company fax
                // and company address. Company area, postcode and web address are copied outside
                // this check.
                if (Privacys.ValidatePrivacys(user, PrivacyItem.WorkAddress, toUser))
                {
                    contact.Title = u.Title;
                    contact.CompanyName = u.CompanyName;
                    contact.WorkTel = u.WorkTel;
                    contact.CompanyFax = u.CompanyFax;
                    contact.CompanyAddress = u.CompanyAddress;
                }

                contact.CompanyArea = Wordbook.Instance().Areas[u.CompanyAreaID] as string;
                contact.CompanyPostcode = u.CompanyPostcode;
                contact.CompanyWebAddress = u.CompanyWebAddress;
            }
            else if (user.UserType == UserType.Company)
            {
                // The company branch copies its fields without any privacy check, and a non-empty
                // contact person name still replaces the display name.
                CompanyUser u = (CompanyUser)user;
                contact.WorkTel = u.LinkTel;
                if (!ValueHelper.IsNullOrEmpty(u.Linkman)) contact.DisplayName = u.Linkman;
                contact.Title = u.LinkmanDuty;
                contact.CompanyFax = u.Fax;
                contact.CompanyArea = Wordbook.Instance().Areas[u.AreaID] as string;
                contact.CompanyAddress = u.Address;
                contact.CompanyPostcode = u.Postcode;
                contact.CompanyWebAddress = u.WebAddress;
            }

            return contact;
        }

        /// <summary>
        /// Drops every cached entry that matches the pattern built from userID; for example, user 8
        /// gives "Contacts::U8". Single-contact entries use the "Contact:" key and are not matched.
        /// </summary>
        public static void RemoveContactsCache(int userID)
        {
            string key = String.Format("Contacts::U{0}", userID);
            WebCache.RemoveByPattern(key);
        }

        /// <summary>
        /// Passes each listed free-text field through Transforms.ConvertPlainTextForStorage on the
        /// same instance. Gender, Birthday, Source, tags, IDs and dates are not in the list and
        /// pass through unchanged.
        /// </summary>
        private static Contact ConvertContactForStorage(Contact contact)
        {
            contact.DisplayName = Transforms.ConvertPlainTextForStorage(contact.DisplayName);
            contact.PersonEmail = Transforms.ConvertPlainTextForStorage(contact.PersonEmail);
            contact.Mobile = Transforms.ConvertPlainTextForStorage(contact.Mobile);
            contact.HomeTel = Transforms.ConvertPlainTextForStorage(contact.HomeTel);
            contact.MsnIM = Transforms.ConvertPlainTextForStorage(contact.MsnIM);
            contact.YahooIM = Transforms.ConvertPlainTextForStorage(contact.YahooIM);
            contact.QQIM = Transforms.ConvertPlainTextForStorage(contact.QQIM);
            contact.SkypeIM = Transforms.ConvertPlainTextForStorage(contact.SkypeIM);
            contact.Title = Transforms.ConvertPlainTextForStorage(contact.Title);
            contact.CompanyName = Transforms.ConvertPlainTextForStorage(contact.CompanyName);
            contact.WorkTel = Transforms.ConvertPlainTextForStorage(contact.WorkTel);

            contact.Nickname = Transforms.ConvertPlainTextForStorage(contact.Nickname);
            contact.HomeFax = Transforms.ConvertPlainTextForStorage(contact.HomeFax);
            contact.PersonArea = Transforms.ConvertPlainTextForStorage(contact.PersonArea);
            contact.PersonAddress = Transforms.ConvertPlainTextForStorage(contact.PersonAddress);
            contact.PersonPostcode = Transforms.ConvertPlainTextForStorage(contact.PersonPostcode);
            contact.PersonWebAddress = Transforms.ConvertPlainTextForStorage(contact.PersonWebAddress);

            contact.CompanyArea = Transforms.ConvertPlainTextForStorage(contact.CompanyArea);
            contact.CompanyFax = Transforms.ConvertPlainTextForStorage(contact.CompanyFax);
            contact.CompanyAddress = Transforms.ConvertPlainTextForStorage(contact.CompanyAddress);
            contact.CompanyPostcode = Transforms.ConvertPlainTextForStorage(contact.CompanyPostcode);
            contact.CompanyWebAddress = Transforms.ConvertPlainTextForStorage(contact.CompanyWebAddress);
            contact.Remark = Transforms.ConvertPlainTextForStorage(contact.Remark);
            return contact;
        }

        /// <summary>
        /// Applies ConvertPlainTextForEdit to the same set of fields that ConvertContactForStorage
        /// converts, turning stored text back into editable form. It also changes the passed
        /// instance instead of making a copy.
        /// </summary>
        public static Contact ConvertContactForEdit(Contact contact)
        {
            contact.DisplayName = Transforms.ConvertPlainTextForEdit(contact.DisplayName);
            contact.PersonEmail = Transforms.ConvertPlainTextForEdit(contact.PersonEmail);
            contact.Mobile = Transforms.ConvertPlainTextForEdit(contact.Mobile);
            contact.HomeTel = Transforms.ConvertPlainTextForEdit(contact.HomeTel);
            contact.MsnIM = Transforms.ConvertPlainTextForEdit(contact.MsnIM);
            contact.YahooIM = Transforms.ConvertPlainTextForEdit(contact.YahooIM);
            contact.QQIM = Transforms.ConvertPlainTextForEdit(contact.QQIM);
            contact.SkypeIM = Transforms.ConvertPlainTextForEdit(contact.SkypeIM);
            contact.Title = Transforms.ConvertPlainTextForEdit(contact.Title);
            contact.CompanyName = Transforms.ConvertPlainTextForEdit(contact.CompanyName);
            contact.WorkTel = Transforms.ConvertPlainTextForEdit(contact.WorkTel);

            contact.Nickname = Transforms.ConvertPlainTextForEdit(contact.Nickname);
            contact.HomeFax = Transforms.ConvertPlainTextForEdit(contact.HomeFax);
            contact.PersonArea = Transforms.ConvertPlainTextForEdit(contact.PersonArea);
            contact.PersonAddress = Transforms.ConvertPlainTextForEdit(contact.PersonAddress);
            contact.PersonPostcode = Transforms.ConvertPlainTextForEdit(contact.PersonPostcode);
            contact.PersonWebAddress = Transforms.ConvertPlainTextForEdit(contact.PersonWebAddress);

            contact.CompanyArea = Transforms.ConvertPlainTextForEdit(contact.CompanyArea);
            contact.CompanyFax = Transforms.ConvertPlainTextForEdit(contact.CompanyFax);
            contact.CompanyAddress = Transforms.ConvertPlainTextForEdit(contact.CompanyAddress);
            contact.CompanyPostcode = Transforms.ConvertPlainTextForEdit(contact.CompanyPostcode);
            contact.CompanyWebAddress = Transforms.ConvertPlainTextForEdit(contact.CompanyWebAddress);
            contact.Remark = Transforms.ConvertPlainTextForEdit(contact.Remark);
            return contact;
        }
    }
}
