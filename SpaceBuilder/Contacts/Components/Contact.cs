/*
 * Holds one address-book contact that belongs to a user. Core details are plain backing fields:
 * names, phones, instant-messaging handles and work data. These start as empty strings rather than
 * null. Less common details have no field of their own. These are the nickname, birthday,
 * addresses, faxes, web addresses, remark and match description, and they live in the inherited
 * extended attributes under fixed string keys. The ID constructor only presets ContactID, and
 * every other value keeps its initializer until it is set.
 */
using System;
using System.Collections;

using TunyNet.Common;
using TunyNet.Serialization;

using SpaceBuilder.Components;

namespace SpaceBuilder.Contacts.Components
{
	public class Contact : ExtendedAttributes
	{
        #region Fields
        private int contactID;
        private int userID;
        /// <summary>
        /// Each string field starts as "", so the getters on a new contact return empty strings,
        /// but the setters accept null without any check.
        /// </summary>
        private string displayName = "";
        private Gender gender = Gender.X;
        private string personEmail = "";
        private string mobile = "";
        private string homeTel = "";
        private string msnIM = "";
        private string yahooIM = "";
        private string qqIM = "";
        private string skypeIM = "";
        private string title = "";
        private string companyName = "";
        private string workTel = "";
        /// <summary>
        /// Without an explicit Source, a contact reports SingleCreate.
        /// </summary>
        private ContactSource source = ContactSource.SingleCreate;
        /// <summary>
        /// Has no initializer, so CreateDate stays DateTime.MinValue until it is assigned.
        /// </summary>
        private DateTime createDate;
        /// <summary>
        /// Starts at 500, and the setter applies no range check.
        /// </summary>
        private int friendliness = 500;
        /// <summary>
        /// The value 0 means no linked user, and IsInside is derived from this field alone.
        /// </summary>
        private int friendUserID = 0;
        private int matchUserID = 0;

        /// <summary>
        /// The list is created once per instance and exposed only through a getter. Callers change
        /// tags through the returned reference and cannot replace the list itself. It is an untyped
        /// ArrayList, so elements of any type can be added.
        /// </summary>
        private ArrayList tags = new ArrayList();
    
		#endregion

		public Contact()
		{
		}

        public Contact(int contactID)
        {
            this.contactID = contactID;
        }

        #region Properties

        public int ContactID 
        {
            get { return contactID; }
            set { contactID = value; }
        }

        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        public string PersonEmail
        {
            get { return personEmail; }
            set { personEmail = value; }
        }

        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        public string HomeTel
        {
            get { return homeTel; }
            set { homeTel = value; }
        }

        public string MsnIM
        {
            get { return msnIM; }
            set { msnIM = value; }
        }

        public string YahooIM
        {
            get { return yahooIM; }
            set { yahooIM = value; }
        }

        public string QQIM
        {
            get { return qqIM; }
            set { qqIM = value; }
        }

        public string SkypeIM
        {
            get { return skypeIM; }
            set { skypeIM = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string WorkTel
        {
            get { return workTel; }
            set { workTel = value; }
        }

        public ContactSource Source
        {
            get { return source; }
            set { source = value; }
        }

        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        public int Friendliness
        {
            get { return friendliness; }
            set { friendliness = value; }
        }

        public int FriendUserID
        {
            get { return friendUserID; }
            set { friendUserID = value; }
        }

        /// <summary>
        /// True for any non-zero FriendUserID, negative ones included. For example, 0 gives false
        /// and 42 gives true.
        /// </summary>
        public bool IsInside
        {
            get {  return this.friendUserID == 0 ? false : true; }
        }

        public int MatchUserID
        {
            get { return matchUserID; }
            set { matchUserID = value; }
        }

        public ArrayList Tags
        {
            get { return tags; }
        }
        
        /// <summary>
        /// The getter and setter must keep the same key string, here "NickName" with a capital N,
        /// for a written value to be read back. The same holds for every extended-attribute
        /// property below.
        /// </summary>
        public string Nickname
        { 
            get { return base.GetString("NickName", string.Empty); }
            set { base.SetExtendedAttribute("NickName", value); }
        }

        /// <summary>
        /// The birthday is stored as free text rather than a DateTime, so nothing here checks that
        /// it is a valid date.
        /// </summary>
        public string Birthday
        { 
            get { return base.GetString("Birthday", string.Empty); }
            set { base.SetExtendedAttribute("Birthday", value); }
        }

        public string HomeFax 
        { 
            get { return base.GetString("HomeFax", string.Empty); }
            set { base.SetExtendedAttribute("HomeFax", value); }
        }

        public string PersonArea
        { 
            get { return base.GetString("PersonArea", string.Empty);}
            set { base.SetExtendedAttribute("PersonArea", value); }
        }
        public string PersonAddress
        { 
            get { return base.GetString("PersonAddress", string.Empty);}
            set { base.SetExtendedAttribute("PersonAddress", value); }
        }
        public string PersonPostcode
        { 
            get { return base.GetString("PersonPostcode", string.Empty);}
            set { base.SetExtendedAttribute("PersonPostcode", value); }
        }
        public string PersonWebAddress
        { 
            get { return base.GetString("PersonWebAddress", string.Empty);}
            set { base.SetExtendedAttribute("PersonWebAddress", value); }
        }
        public string CompanyArea
        { 
            get { return base.GetString("CompanyArea", string.Empty);}
            set { base.SetExtendedAttribute("CompanyArea", value); }
        }
        public string CompanyFax
        {
            get { return base.GetString("CompanyFax", string.Empty); }
            set { base.SetExtendedAttribute("CompanyFax", value); }
        }
        public string CompanyAddress
        { 
            get { return base.GetString("CompanyAddress", string.Empty);}
            set { base.SetExtendedAttribute("CompanyAddress", value); }
        }
        public string CompanyPostcode
        {
            get { return base.GetString("CompanyPostcode", string.Empty); }
            set { base.SetExtendedAttribute("CompanyPostcode", value); }
        }
        public string CompanyWebAddress
        { 
            get { return base.GetString("CompanyWebAddress", string.Empty);}
            set { base.SetExtendedAttribute("CompanyWebAddress", value); }
        }
        public string Remark
        { 
            get { return base.GetString("Remark", string.Empty); }
            set { base.SetExtendedAttribute("Remark", value); }
        }
        /// <summary>
        /// Another extended attribute, stored under its own key name and returned as "" when the
        /// getter's fallback applies.
        /// </summary>
        public string MatchDescription
        { 
            get { return base.GetString("MatchDescription", string.Empty); }
            set { base.SetExtendedAttribute("MatchDescription", value); }
        }

        #endregion
	}
}
