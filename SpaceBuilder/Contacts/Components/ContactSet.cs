using System;
using System.Collections.Generic;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Contacts.Components
{
    /// <summary>
    /// 一页讯友和讯友总数
    /// One page of contacts, with the count of all of them.
    /// </summary>
    [Serializable]
    public class ContactSet : PagingDataSet<Contact>
    {
        /// <summary>
        /// 当前页的讯友
        /// The contacts of this page.
        /// </summary>
        public List<Contact> Contacts
        {
            get { return Records; }
        }
    }
}
