using System;
using System.Collections;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 个人认同：姓名（FN）、昵称（NICKNAME）、生日（BDAY）和排序字串（SORT-STRING）
    /// A vCard contact's personal identity: formatted name (FN), nicknames (NICKNAME), birthday
    /// (BDAY) and sort string (SORT-STRING).
    /// </summary>
    [Serializable]
    public class PersonalIdentity
    {
        private string formattedName = string.Empty;
        private ArrayList nicknames = new ArrayList();
        private DateTime birthDate = DateTime.MinValue;
        private string sortString = string.Empty;

        public string FormattedName
        {
            get { return formattedName; }
            set { formattedName = value; }
        }

        public void AddNickname(string nickname)
        {
            nicknames.Add(nickname);
        }

        public string GetNickname(int index)
        {
            return (string)nicknames[index];
        }

        public int NicknameCount
        {
            get { return nicknames.Count; }
        }

        public void RemoveAllNicknames()
        {
            nicknames.Clear();
        }

        /// <summary>
        /// 生日；DateTime.MinValue 表示没有
        /// The birthday; DateTime.MinValue when there is none.
        /// </summary>
        public DateTime BirthDate
        {
            get { return birthDate; }
            set { birthDate = value; }
        }

        public string SortString
        {
            get { return sortString; }
            set { sortString = value; }
        }
    }
}
