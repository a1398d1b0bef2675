using System;
using Lucene.Net.Documents;
using SpaceBuilder.Components;

namespace SpaceBuilder.LuceneSearch
{
    /// <summary>
    /// 会员的全文索引
    /// The members' full-text index.
    /// </summary>
    public static class UserSearch
    {
        private static readonly PersonUserIndexServer personUserIndexServer = new PersonUserIndexServer();

        public static PersonUserIndexServer PersonUserIndexServer
        {
            get { return personUserIndexServer; }
        }
    }

    /// <summary>
    /// 把会员写入索引：用户名、昵称和显示名可以搜索
    /// Writes members into an index; their user names, nick names and shown names are searched.
    /// </summary>
    public class PersonUserIndexServer : IndexServer<PersonUser>
    {
        protected override Document ToDocument(PersonUser user)
        {
            Document document = new Document();
            document.Add(new StringField("UserID", user.UserID.ToString(), Field.Store.YES));
            document.Add(new TextField("UserName", user.UserName ?? string.Empty, Field.Store.YES));
            document.Add(new TextField("NickName", user.NickName ?? string.Empty, Field.Store.YES));
            document.Add(new TextField("DisplayName", user.DisplayName ?? string.Empty, Field.Store.YES));
            return document;
        }
    }
}
