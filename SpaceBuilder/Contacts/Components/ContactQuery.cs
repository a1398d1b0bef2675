using SpaceBuilder.Components;

namespace SpaceBuilder.Contacts.Components
{
    /// <summary>
    /// 讯友查询条件
    /// What to list of a user's contacts, and how.
    /// </summary>
    public class ContactQuery
    {
        /// <summary>
        /// 讯友所属的用户
        /// The user whose contacts are listed.
        /// </summary>
        public int UserID = -1;

        /// <summary>
        /// 注册用户、非注册用户或全部
        /// Registered members, others, or all.
        /// </summary>
        public ContactDistribute ContactDistribute = ContactDistribute.All;

        /// <summary>
        /// 只列出带此标签的讯友，不大于 0 时不作为条件
        /// Only the contacts with this tag; 0 or less lists them all.
        /// </summary>
        public int TagID = -1;

        /// <summary>
        /// 姓名、电子邮件、手机或公司中包含的关键字，空时不作为条件
        /// A word in the name, e-mail, mobile or company; empty lists them all.
        /// </summary>
        public string Keyword = string.Empty;

        public SortContactsBy SortBy = SortContactsBy.DisplayName;

        public SortOrder SortOrder = SortOrder.Ascending;

        /// <summary>
        /// 页次（从 0 开始），IgnorePaging 为 true 时无效
        /// The page, from 0; not used with IgnorePaging.
        /// </summary>
        public int PageIndex = 0;

        public int PageSize = 20;

        /// <summary>
        /// 忽略分页，返回全部讯友
        /// Returns all the contacts on one page.
        /// </summary>
        public bool IgnorePaging = false;

        /// <summary>
        /// 缓存键；以 "Contacts::U{UserID}" 开头，Contacts.RemoveContactsCache 按它移除
        /// The cache key; it starts with "Contacts::U{UserID}", which
        /// Contacts.RemoveContactsCache removes by.
        /// </summary>
        public string CacheKey
        {
            get
            {
                return string.Format("Contacts::U{0}-CD:{1}-Tag:{2}-KW:{3}-SB:{4}-SO:{5}-PI:{6}-PS:{7}-IP:{8}",
                    UserID, (int)ContactDistribute, TagID, Keyword, (int)SortBy, (int)SortOrder, PageIndex, PageSize, IgnorePaging);
            }
        }
    }
}
