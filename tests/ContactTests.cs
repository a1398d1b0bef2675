/*
 * Drives the contacts component through creating, editing, deleting, paging and filtering
 * contacts. It also covers CSV import and export, vCard import, turning users into contacts, and
 * the friend and bookmark URL builders. Small helpers create a contact, read back every contact of
 * a user, and wrap text as a GB2312 CSV stream. The tests show that stored text fields come back
 * HTML-encoded, while ConvertContactForEdit and CSV export give the raw text. Several tests rely
 * on All returning contacts in creation order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Contacts;
using SpaceBuilder.Contacts.Components;
using SpaceBuilder.Friends.Components;
using SpaceBuilder.Bookmarks;
using Xunit;
using ContactsApi = SpaceBuilder.Contacts.Components.Contacts;

namespace SpaceBuilder.Tests
{
    /// <summary>Contacts through Contacts and the CSV and vCard readers, with the SQL provider behind them.</summary>
    public class ContactTests : ComponentTest
    {
        /// <summary>
        /// CSV input is encoded with this code page and exported CSV is decoded with it, so Chinese
        /// headers and values round-trip.
        /// </summary>
        private static readonly Encoding GB2312 = Encoding.GetEncoding("GB2312");

        /// <summary>
        /// CreateContact fills ContactID on the passed object, which later steps read.
        /// </summary>
        private static Contact Create(int userID, string name, int friendUserID = 0, string mobile = "")
        {
            Contact contact = new Contact { UserID = userID, DisplayName = name, FriendUserID = friendUserID, Mobile = mobile, Nickname = "nick " + name };
            ContactsApi.CreateContact(contact);
            return contact;
        }

        private static Contact[] All(int userID)
        {
            // IgnorePaging returns every contact of the user in one list, whatever the page size.
            return ContactsApi.GetContacts(new ContactQuery { UserID = userID, IgnorePaging = true }, false, false).Contacts.ToArray();
        }

        private static MemoryStream Csv(string text)
        {
            return new MemoryStream(GB2312.GetBytes(text));
        }

        [Fact]
        public void ContactsAreAddedEditedAndDeleted()
        {
            int user = TestData.NewUserID();
            Contact a = Create(user, "张三 & Co", mobile: "139");
            Contact b = Create(user, "李四", friendUserID: 42);
            Assert.True(a.ContactID > 0);

            // Text is HTML-encoded on the way out ("&" becomes "&amp;"), a new contact gets
            // Friendliness 500, and a contact with FriendUserID 0 is not inside.
            Contact read = ContactsApi.GetContact(a.ContactID, false, false);
            Assert.Equal("张三 &amp; Co", read.DisplayName);
            Assert.Equal("nick 张三 &amp; Co", read.Nickname);
            Assert.Equal(500, read.Friendliness);
            Assert.False(read.IsInside);

            // ConvertContactForEdit decodes the fields back to raw text. Saving the edit must not
            // encode twice, so the name still reads "&amp;" rather than "&amp;amp;".
            Contact edit = ContactsApi.ConvertContactForEdit(read);
            Assert.Equal("张三 & Co", edit.DisplayName);
            edit.Mobile = "138";
            edit.Remark = "a <friend>";
            ContactsApi.UpdateContact(edit);
            read = ContactsApi.GetContact(a.ContactID);
            Assert.Equal("138", read.Mobile);
            Assert.Equal("a &lt;friend&gt;", read.Remark);
            Assert.Equal("张三 &amp; Co", read.DisplayName);

            ContactsApi.SetFriendliness(user, new[] { a.ContactID, b.ContactID }, Friendliness.GoodFriend);
            Assert.All(All(user), c => Assert.Equal((int)Friendliness.GoodFriend, c.Friendliness));

            // The second argument matches a contact's FriendUserID, not its ContactID. Zero
            // removes nothing, and 42 removes b, which was created with friend 42.
            ContactsApi.DeleteContact(user, 0);
            ContactsApi.DeleteContact(user, 43); // no contact for this member: nothing is deleted
            Assert.Equal(2, All(user).Length);
            ContactsApi.DeleteContact(user, 42);
            Assert.Equal(new[] { a.ContactID }, All(user).Select(c => c.ContactID).ToArray());

            Contact c3 = Create(user, "王五");
            // BatchDeleteContact works on ContactIDs, and GetContact then returns null for a
            // removed contact.
            ContactsApi.BatchDeleteContact(user, new[] { a.ContactID, c3.ContactID });
            Assert.Empty(All(user));
            Assert.Null(ContactsApi.GetContact(c3.ContactID, false, false));
        }

        [Fact]
        public void ContactsAreListedAndQueriedByPage()
        {
            int user = TestData.NewUserID();
            // The names are in the same order by creation and by case-insensitive spelling. Alice
            // and Carol have friend ids and so are inside; bob alone has a mobile number.
            Contact[] c = { Create(user, "Alice", 1001), Create(user, "bob", mobile: "555-0100"), Create(user, "Carol", 1003), Create(user, "dave"), Create(user, "Eve") };
            string tag = TestData.Unique();
            Tags.PasteUserTag(c[3].ContactID, new[] { Tags.CreateUserTag(new UserTag { UserID = user, TagName = tag, TagType = TagType.AddressList }) });
            ContactsApi.SetFriendliness(user, new[] { c[4].ContactID }, Friendliness.BosomFriend);

            Func<ContactQuery, string[]> names = q => { q.UserID = user; return ContactsApi.GetContacts(q).Contacts.Select(x => x.DisplayName).ToArray(); };
            // PageIndex is zero-based: with 2 per page, index 1 holds the third and fourth
            // contacts, and index 2 holds only Eve.
            ContactSet page = ContactsApi.GetContacts(new ContactQuery { UserID = user, PageSize = 2, PageIndex = 1 });
            Assert.Equal(5, page.TotalRecords);
            Assert.Equal(new[] { "Carol", "dave" }, page.Contacts.Select(x => x.DisplayName).ToArray());
            Assert.Equal(new[] { "Eve" }, names(new ContactQuery { PageSize = 2, PageIndex = 2 }));

            Assert.Equal(new[] { "Alice", "Carol" }, names(new ContactQuery { ContactDistribute = ContactDistribute.Inside }));
            Assert.Equal(new[] { "bob", "dave", "Eve" }, names(new ContactQuery { ContactDistribute = ContactDistribute.Outside }));
            // Keyword matches part of the mobile number and, as "CAR" finding Carol shows, the
            // display name without regard to case.
            Assert.Equal(new[] { "bob" }, names(new ContactQuery { Keyword = "555-01" }));
            Assert.Equal(new[] { "Carol" }, names(new ContactQuery { Keyword = "CAR" }));
            // Eve is the only contact raised to BosomFriend, so she heads the friendliness order.
            Assert.Equal(new[] { "Eve", "Alice" }, names(new ContactQuery { SortBy = SortContactsBy.Friendliness, PageSize = 2 }));
            Assert.Equal(new[] { "Eve", "dave" }, names(new ContactQuery { SortOrder = SortOrder.Descending, PageSize = 2 }));

            // Filtering by the address-list tag pasted on dave returns only him, and Tags lists
            // tag names.
            ContactSet tagged = ContactsApi.GetContacts(new ContactQuery { UserID = user, TagID = Tags.GetUserTags(user, TagType.AddressList, false, true).Single().TagID });
            Assert.Equal(new[] { tag }, tagged.Contacts.Single().Tags.Cast<string>().ToArray());
            Assert.Equal(new[] { tag }, ContactsApi.GetContact(c[3].ContactID, false, false).Tags.Cast<string>().ToArray());
        }

        [Fact]
        public void CsvImportHandlesRepeatedContactsAsAsked()
        {
            int user = TestData.NewUserID();
            // Columns are matched by header name: surname and given name join into DisplayName,
            // country and city join into PersonArea, and the unknown last column is ignored.
            string header = "\"姓\",\"名\",\"移动电话\",\"住宅地址 国家/地区\",\"住宅地址 市/县\",\"附注\",\"不认识的列\"\r\n";
            // The quoted note holds a comma, doubled quotes and a bare newline. It must stay one
            // field, and the quotes come back encoded as "&quot;".
            ContactsApi.ImportFromCSV(user, Csv(header + "张,三,111,中国,北京,\"a, \"\"quoted\"\"\nnote\",x\r\n李,四,222,,,,\r\n"), ProcessTypeForContactRepeated.AllowRepeat);
            Contact[] all = All(user);
            Assert.Equal(new[] { "张三", "李四" }, all.Select(c => c.DisplayName).ToArray());
            Assert.Equal("111", all[0].Mobile);
            Assert.Equal("中国北京", all[0].PersonArea);
            Assert.Equal("a, &quot;quoted&quot;\nnote", all[0].Remark);
            Assert.All(all, c => Assert.Equal(ContactSource.ImportFromCSV, c.Source));

            string again = header + "张,三,333,,,,\r\n王,五,444,,,,\r\n";
            // Repeats are matched by name, since 张三 with a new mobile counts as a repeat.
            // NoImportRepeat keeps the stored 111 and adds only 王五.
            ContactsApi.ImportFromCSV(user, Csv(again), ProcessTypeForContactRepeated.NoImportRepeat);
            Assert.Equal(new[] { "111:张三", "222:李四", "444:王五" }, All(user).Select(c => c.Mobile + ":" + c.DisplayName).ToArray());

            // UpdateRepeat overwrites each matched contact in place, keeping its ContactID. The
            // empty area cells clear PersonArea, and no rows are added.
            ContactsApi.ImportFromCSV(user, Csv(again), ProcessTypeForContactRepeated.UpdateRepeat);
            Contact[] updated = All(user);
            Assert.Equal(new[] { "333:张三", "222:李四", "444:王五" }, updated.Select(c => c.Mobile + ":" + c.DisplayName).ToArray());
            Assert.Equal(all[0].ContactID, updated[0].ContactID);
            Assert.Equal("", updated[0].PersonArea);

            // AllowRepeat adds both rows again, taking the count from 3 to 5.
            ContactsApi.ImportFromCSV(user, Csv(again), ProcessTypeForContactRepeated.AllowRepeat);
            Assert.Equal(5, All(user).Length);

            // An empty stream, a blank line and an all-empty row each add nothing.
            ContactsApi.ImportFromCSV(user, new MemoryStream(), ProcessTypeForContactRepeated.AllowRepeat);
            ContactsApi.ImportFromCSV(user, Csv(header + "\r\n,,,,,,\r\n"), ProcessTypeForContactRepeated.AllowRepeat);
            Assert.Equal(5, All(user).Length);
        }

        [Fact]
        public void ContactsAreExportedToCsvInEachLayoutAndDistribute()
        {
            int user = TestData.NewUserID();
            // This name holds "&" and double quotes to test CSV escaping; FriendUserID 1001 makes
            // the contact inside.
            Contact inside = Create(user, "AT&T \"Inside\"", 1001, "139");
            Contact outside = Create(user, "李四");
            Func<CSVType, ContactDistribute, string[]> export = (type, distribute) =>
            {
                MemoryStream stream = new MemoryStream();
                ContactsApi.ExportToCSV(stream, user, type, distribute);
                return GB2312.GetString(stream.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            };

            // The Outlook layout writes the whole display name in the first column, leaves the
            // surname column empty, doubles embedded quotes, and writes raw rather than
            // HTML-encoded text. Inside gives the header plus one row.
            string[] outlook = export(CSVType.Outlook_CN, ContactDistribute.Inside);
            Assert.StartsWith("\"名\",\"姓\",\"昵称\",\"生日\",\"性别\",\"电子邮件地址\",\"移动电话\"", outlook[0]);
            Assert.Equal(2, outlook.Length);
            Assert.StartsWith("\"AT&T \"\"Inside\"\"\",\"\",\"nick AT&T \"\"Inside\"\"\",\"\",\"\",\"\",\"139\"", outlook[1]);
            Assert.Equal(new[] { "\"李四\"" }, export(CSVType.OutlookExpress_CN, ContactDistribute.Outside).Skip(1).Select(l => l.Split(',')[0]));
            Assert.StartsWith("\"名\",\"姓\",\"昵称\",\"电子邮件地址\",\"街道\"", export(CSVType.OutlookExpress_CN, ContactDistribute.All)[0]);
            Assert.Equal(3, export(CSVType.OutlookExpress_CN, ContactDistribute.All).Length);

            MemoryStream byID = new MemoryStream();
            // Export by ids skips -1 and follows the given order, so the copy user receives 李四
            // first. Position must be reset because writing leaves the stream at its end.
            ContactsApi.ExportToCSV(byID, new[] { outside.ContactID, -1, inside.ContactID }, CSVType.OutlookExpress_CN);
            int copy = TestData.NewUserID();
            byID.Position = 0;
            ContactsApi.ImportFromCSV(copy, byID, ProcessTypeForContactRepeated.AllowRepeat);
            Assert.Equal(new[] { "李四", "AT&amp;T &quot;Inside&quot;" }, All(copy).OrderBy(c => c.ContactID).Select(c => c.DisplayName).ToArray());
            Assert.Equal("nick AT&amp;T &quot;Inside&quot;", All(copy).Single(c => c.Mobile == "139").Nickname);
        }

        [Fact]
        public void VCardIsImportedAsAContact()
        {
            int user = TestData.NewUserID();
            // The card has two home-type numbers, two e-mails and two addresses, which tests how
            // each property is routed and which e-mail wins.
            string card = "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:王小明\r\nNICKNAME:小明\r\nBDAY:1980-05-12\r\n"
                + "TEL;TYPE=CELL:13900000000\r\nTEL;TYPE=HOME,VOICE:010-1234\r\nTEL;TYPE=WORK:010-5678\r\nTEL;TYPE=FAX:010-9999\r\n"
                + "EMAIL;TYPE=INTERNET:first@example.com\r\nEMAIL;TYPE=INTERNET,PREF:pref@example.com\r\n"
                + "ADR;TYPE=HOME:;;长安街1号;北京;北京市;100000;中国\r\nADR;TYPE=WORK:;;科技园;深圳;广东;518000;中国\r\n"
                + "ORG:AT&T;研发部\r\nTITLE:工程师\r\nURL:http://example.com/xm\r\nNOTE:老同学\r\nEND:VCARD\r\n";
            ContactsApi.ImportFromVCard(user, new MemoryStream(Encoding.UTF8.GetBytes(card)));

            Contact c = All(user).Single();
            // The PREF e-mail is chosen over the first one. CELL, HOME, WORK and FAX phones go to
            // mobile, home, work and fax, and BDAY becomes a short date string.
            Assert.Equal(new[] { "王小明", "小明", new DateTime(1980, 5, 12).ToShortDateString(), "pref@example.com", "13900000000", "010-1234", "010-5678", "010-9999" },
                new[] { c.DisplayName, c.Nickname, c.Birthday, c.PersonEmail, c.Mobile, c.HomeTel, c.WorkTel, c.CompanyFax });
            // Home ADR parts give PersonArea as country, region and locality joined, with street
            // and postcode stored apart. For the work ADR, CompanyArea is the locality and
            // CompanyAddress is region plus street.
            Assert.Equal(new[] { "中国北京市北京", "长安街1号", "100000", "深圳", "广东科技园", "518000" },
                new[] { c.PersonArea, c.PersonAddress, c.PersonPostcode, c.CompanyArea, c.CompanyAddress, c.CompanyPostcode });
            // ORG keeps only its first part, HTML-encoded.
            Assert.Equal(new[] { "AT&amp;T", "工程师", "http://example.com/xm", "老同学" }, new[] { c.CompanyName, c.Title, c.PersonWebAddress, c.Remark });
            Assert.Equal(ContactSource.ImportFromVCard, c.Source);

            // An empty stream adds nothing, and a card without BDAY gives an empty Birthday,
            // leaving two contacts in all.
            ContactsApi.ImportFromVCard(user, new MemoryStream());
            ContactsApi.ImportFromVCard(user, new MemoryStream(Encoding.UTF8.GetBytes("BEGIN:VCARD\r\nFN:No Birthday\r\nEND:VCARD\r\n")));
            Assert.Equal("", All(user).Single(x => x.DisplayName == "No Birthday").Birthday);
            Assert.Equal(2, All(user).Length);
        }

        [Fact]
        public void UserIsTurnedIntoAContact()
        {
            PersonUser person = new PersonUser { UserName = "p", NickName = "Pat", Mobile = "139", QQIM = "10001", HomeTel = "010-1", Title = "经理",
                CompanyName = "ACME", NowAreaID = 440300, CompanyAreaID = 110000, PersonAddress = "深南大道" };
            // NickName fills both DisplayName and Nickname. Both area ids come back as area names,
            // and Remark names the site.
            Contact c = ContactsApi.ConvertUserToContact(person);
            Assert.Equal(new[] { "Pat", "Pat", "139", "10001", "010-1", "经理", "ACME", "深圳市", "北京市", "深南大道" },
                new[] { c.DisplayName, c.Nickname, c.Mobile, c.QQIM, c.HomeTel, c.Title, c.CompanyName, c.PersonArea, c.CompanyArea, c.PersonAddress });
            Assert.Equal("from: " + SiteSettingsManager.GetSiteSettings().SiteName, c.Remark);

            // For a company user, Linkman and LinkTel become DisplayName and WorkTel, and AreaID
            // 999 leaves CompanyArea empty.
            Contact company = ContactsApi.ConvertUserToContact(new CompanyUser { UserName = "co", Linkman = "Lee", LinkTel = "020-1", AreaID = 999 });
            Assert.Equal(new[] { "Lee", "020-1", "" }, new[] { company.DisplayName, company.WorkTel, company.CompanyArea });

            // With a viewer, the two-argument overload returns empty name, mobile and home phone
            // for a blank User, but filled fields for the signed-in member.
            Assert.Equal(new[] { "", "", "" }, Fields(ContactsApi.ConvertUserToContact(person, new User())));
            Assert.Equal(new[] { "Pat", "139", "010-1" }, Fields(ContactsApi.ConvertUserToContact(person, SignIn("member"))));

            User admin = SignIn("admin");
            // A contact whose FriendUserID is a real user reads as inside once saved.
            Contact saved = ContactsApi.ConvertUserToContact(admin, SignIn("member"));
            saved.UserID = TestData.NewUserID();
            saved.FriendUserID = admin.UserID;
            ContactsApi.CreateContact(saved);
            Assert.Equal("管理员", ContactsApi.GetContact(saved.ContactID).DisplayName);
            Assert.True(ContactsApi.GetContact(saved.ContactID).IsInside);
        }

        private static string[] Fields(Contact c)
        {
            return new[] { c.DisplayName, c.Mobile, c.HomeTel };
        }

        [Fact]
        public void FriendAndBookmarkUrlsResolveTheirKeys()
        {
            User user = new User { UserID = 5 };
            Assert.Equal("/PersonUser/SimpleManageFriends.aspx?UserDomainName=amy&Friendliness=1&TagID=3",
                FriendUrls.Instance().PersonUserManageFriends(user, "amy", Friendliness.GoodFriend, 3));
            Assert.Equal("/PersonUser/ExportContactsToCSV.aspx?UserDomainName=amy&ContactIDs=1,2", FriendUrls.Instance().PersonUserExportContactToCSV("amy", "1,2"));
            Assert.Equal("/PersonUser/ListUserBookmarks.aspx?UserDomainName=amy&Category=22", BookmarkUrls.Instance().ListBookmarksByCategory("amy", 22));
            Assert.Equal("/User/CreateUserBookmark.aspx?BookmarkID=7", BookmarkUrls.Instance().CopyBookmark(7));

            // Builds a sample argument for each parameter type: "amy" for strings, the test user
            // for User, value 1 for any enum, and boxed 1 otherwise.
            Func<Type, object> arg = t => t == typeof(string) ? "amy" : t == typeof(User) ? user : t.IsEnum ? Enum.ToObject(t, 1) : (object)1;
            // Calls every public string-returning method declared on each URL class with these
            // arguments, and expects each result to be a site-relative path starting with "/".
            foreach (object urls in new object[] { FriendUrls.Instance(), BookmarkUrls.Instance() })
                foreach (var method in urls.GetType().GetMethods().Where(m => m.DeclaringType == urls.GetType() && m.ReturnType == typeof(string)))
                    Assert.StartsWith("/", (string)method.Invoke(urls, method.GetParameters().Select(p => arg(p.ParameterType)).ToArray()));
        }
    }
}
