/*
 * Presents a vCard Contact as flat string and date properties for the site's contact records.
 * Sub-objects of the contact are cached in fields, and a null field means that part is absent, so
 * getters return String.Empty or DateTime.MinValue instead of dereferencing. Setters first call
 * the matching LazyCreate method, which builds the sub-object, flags it and attaches it to the
 * contact, so later writes and VContact see it. The constructors either start an empty contact,
 * index the parts of an existing vCard, or copy a site Contact through the setters.
 */
using System;
using SpaceBuilder.VCards.Items;

namespace SpaceBuilder.Contacts
{
	/// <summary>
	/// VCard的包裹器。
	/// 目的是为了解决在编程过程中多次反复的进行空对象的判断。
	/// 如果该VCard在相应的域上有对象，则提取入成员变量；
	/// 如果没有，则该成员变量保持为null。
	/// 在对Property的get时，将首先实施判断。（通过提取出来的成员变量判断是否为空来判断是否该项为空）
	/// 在对Property的set前，应当首先调用相应的Lazy方法来实施非空对象的初始化。
	/// </summary>
	public class VCardWraper
	{
		//联系人对象
		private Contact			  vContact;
			//通讯对象
			private SpaceBuilder.VCards.Items.Communications		vCOMM;
				//电话号码
				private PhoneNumber vHomeNumber;
				private PhoneNumber vWorkNumber;
				private PhoneNumber vPagerNumber;
				private PhoneNumber vMobileNumber;
				private PhoneNumber vFaxNumber;
				//电子邮件
				private EmailAddress vEmail;
			//个人认同
			private PersonalIdentity	vPID;
			//组织认同
			private OrganizationalIdentity	vOID;
				//组织
				private Organization vOrg;
			//地址
			private Address			vWorkAddress;
			private Address			vHomeAddress;

		/// <summary>
		/// Starts with a blank contact, and every cached field stays null until a setter triggers
		/// its LazyCreate method.
		/// </summary>
		public VCardWraper()
		{	
			vContact = new Contact();
		}

		/// <summary>
		/// 包裹一个VCard联系人对象。
		/// </summary>
		/// <param name="ct">VCard</param>
		public VCardWraper(Contact ct)
		{
			vContact = ct;
			// Only parts the vCard already has are cached. Absent ones stay null, so getters
			// report empty values and setters create those parts on demand.
			if(ct.HasPersonalIdentity())
			{
				vPID = ct.PersonalIdentity;
			}
			//提取组织认同
			if(ct.HasOrganizationalIdentity())
			{
				vOID = ct.OrganizationalIdentity;
				if(vOID.HasOrganization())
				{
					vOrg = vOID.Organization;
				}
			}
			//查找通讯对象
			if(ct.HasCommunications())
			{
				vCOMM = ct.Communications;
				System.Collections.ArrayList v = vCOMM.PhoneNumbers;
				// When several numbers share a kind, the last one in the list is the one cached
				// and edited.
				for(int i=0;i<v.Count;i++)
				{
					PhoneNumber PN = (PhoneNumber)v[i];
					// The else-if chain gives one kind per number: a fax is kept as the fax whatever
					// else it is flagged, and a number flagged both Home and Work only as the home
					// number.
					if(PN.Fax) { vFaxNumber = PN; }
					else if(PN.Home) { vHomeNumber = PN; }
					else if(PN.Work) { vWorkNumber = PN; }
					else if(PN.Pager) { vPagerNumber = PN; }
					else if(PN.Cellular) { vMobileNumber = PN; }
				}
				// Only one address is exposed through PersonEmail, and the others stay in the
				// vCard untouched.
				if(vCOMM.EmailAddressCount > 0) //只读取首选电子邮件地址，没有首选时读取首项。
				{
					vEmail = vCOMM.PreferredEmail;
					if(vEmail == null)
						vEmail = (EmailAddress)vCOMM.EmailAddresses[0];
				}
			}
			//查找地址
			System.Collections.ArrayList l = vContact.Addresses;
			// Addresses are indexed like the numbers: an entry flagged both home and work counts
			// as home, and a later entry of the same kind replaces an earlier one.
			for(int i=0;i<l.Count;i++)
			{
				Address ap = (Address)l[i];
				if(ap.Home) { vHomeAddress = ap; }
				else if(ap.Work) { vWorkAddress = ap; }
			}
		}
		/// <summary>
		/// Copies a site contact into a fresh vCard through the property setters, so each setter's
		/// LazyCreate rules apply. Setters other than DisplayName and Nickname run with no
		/// emptiness check, so their sub-objects are created and attached even for empty values.
		/// </summary>
		public VCardWraper(SpaceBuilder.Contacts.Components.Contact ct)
		{
			vContact = new Contact();
			DisplayName = ct.DisplayName;
			Nickname = ct.Nickname;

			// A missing birthday, or one that DateTime.Parse rejects under the current culture,
			// skips the Birthday setter. The exception is swallowed so the rest of the copy still
			// runs.
			if(!TunyNet.Utils.ValueHelper.IsNullOrEmpty(ct.Birthday))
			{
				try
				{
					Birthday = DateTime.Parse(ct.Birthday);
				}
				catch
				{}
			}
			PersonEmail = ct.PersonEmail;
			Mobile = ct.Mobile;
			HomeTel = ct.HomeTel;
			PersonArea = ct.PersonArea;
			PersonAddress = ct.PersonAddress;
			PersonPostcode = ct.PersonPostcode;
			PersonWebAddress = ct.PersonWebAddress;
			Title = ct.Title;
			CompanyName = ct.CompanyName;
			WorkTel = ct.WorkTel;
			CompanyFax = ct.CompanyFax;
			CompanyArea = ct.CompanyArea;
			CompanyAddress = ct.CompanyAddress;
			CompanyPostcode = ct.CompanyPostcode;
			CompanyWebAddress = ct.CompanyWebAddress;
			Remark = ct.Remark;
		}
		#region Properties
		public string DisplayName
		{
			get
			{
				if(vPID != null)
					return vPID.FormattedName;
				return String.Empty;
			}
			set
			{
				// A null or empty name never creates the personal identity; it only blanks an
				// existing one.
				if(value != null && value.Length > 0)
				{
					LazyCreatePID();
					vPID.FormattedName = value;
				}
				else
				{
					if(vPID != null)
					{
						vPID.FormattedName = String.Empty;
					}
				}
			}
		}
		public string Nickname
		{
			get
			{
				if(vPID != null && vPID.NicknameCount > 0)
				{
					return vPID.GetNickname(0);
				}
				return String.Empty;
			}
			set
			{
				if(value != null && value.Length > 0)
				{
					LazyCreatePID();
					// Clearing first keeps exactly one nickname, which matches the getter reading
					// index 0.
					vPID.RemoveAllNicknames();
					vPID.AddNickname(value);
				}
				else
				{
					if(vPID != null)
					{
						vPID.RemoveAllNicknames();
					}
				}
			}
		}
		public DateTime Birthday
		{
			get
			{
				if(vPID != null)
				{
					return vPID.BirthDate;
				}
				return DateTime.MinValue;
			}
			set
			{
				// Creates the personal identity even for MinValue, which
				// BDAYItemHandler.CreateItems treats as no birthday.
				LazyCreatePID();
				vPID.BirthDate = value;
			}
		}
		public string PersonEmail
		{
			get
			{
				if(vEmail != null)
					return vEmail.Address;
				return String.Empty;
			}
			set
			{
				LazyCreateEmail();
				vEmail.Address = value;
			}
		}
		public string Mobile
		{
			get
			{
				if(vMobileNumber != null)
					return vMobileNumber.Number;
				return String.Empty;
			}
			set
			{
				LazyCreateMobileNumber();
				vMobileNumber.Number = value;
			}
		}
		public string HomeTel
		{
			get
			{
				if(vHomeNumber != null)
					return vHomeNumber.Number;
				return String.Empty;
			}
			set
			{
				LazyCreateHomeNumber();
				vHomeNumber.Number = value;
			}
		}
		public string PersonArea
		{
			get
			{
				if(vHomeAddress != null)
				{
					// The parts are joined with no separator. For example, country China, an empty
					// region and city Beijing read as "ChinaBeijing". The setter below writes only
					// City.
					return vHomeAddress.Country + vHomeAddress.Region + vHomeAddress.City;
				}
				return String.Empty;
			}
			set
			{
				LazyCreateHomeAddress();
				vHomeAddress.City = value;
			}
		}
		public string PersonAddress
		{
			get
			{
				if(vHomeAddress != null)
				{
					return vHomeAddress.Street;
				}
				return String.Empty;
			}
			set
			{
				LazyCreateHomeAddress();
				vHomeAddress.Street = value;
			}
		}
		public string PersonPostcode
		{
			get
			{
				if(vHomeAddress != null)
					return vHomeAddress.PostalCode;
				return String.Empty;
			}
			set
			{
				LazyCreateHomeAddress();
				vHomeAddress.PostalCode = value;
			}
		}
		public string PersonWebAddress
		{
			get
			{
				// Returned as stored on the contact, without the String.Empty substitution the
				// other getters apply.
				return vContact.URL;
			}
			set
			{
				vContact.URL = value;
			}
		}
		public string Title
		{
			get
			{
				if(vOID != null)
					return vOID.Title;
				return String.Empty;
			}
			set
			{
				LazyCreateOID();
				vOID.Title = value;
			}
		}
		public string CompanyName
		{
			get
			{
				if(vOrg != null)
					return vOrg.Name;
				return String.Empty;
			}
			set
			{
				LazyCreateOrg();
				vOrg.Name = value;
			}
		}
		public string WorkTel
		{
			get
			{
				if(vWorkNumber != null)
					return vWorkNumber.Number;
				return String.Empty;
			}
			set
			{
				LazyCreateWorkNumber();
				vWorkNumber.Number = value;
			}
		}
		public string CompanyFax
		{
			get
			{
				if(vFaxNumber != null)
					return vFaxNumber.Number;
				return String.Empty;
			}
			set
			{
				LazyCreateFaxNumber();
				vFaxNumber.Number = value;
			}
		}
		public string CompanyArea
		{
			get
			{
				if(vWorkAddress != null)
					return vWorkAddress.City;
				return String.Empty;
			}
			set
			{
				LazyCreateWorkAddress();
				vWorkAddress.City = value;
			}
		}
		public string CompanyAddress
		{
			get
			{
				if(vWorkAddress != null)
				{
					// Reads Region plus Street, while the setter writes Street alone.
					return vWorkAddress.Region + vWorkAddress.Street;
				}
				return String.Empty;
			}
			set
			{
				LazyCreateWorkAddress();
				vWorkAddress.Street = value;
			}
		}
		public string CompanyPostcode
		{
			get
			{
				if(vWorkAddress != null)
				{
					return vWorkAddress.PostalCode;
				}
				return String.Empty;
			}
			set
			{
				LazyCreateWorkAddress();
				vWorkAddress.PostalCode = value;
			}
		}
		public string CompanyWebAddress
		{
			get
			{
				if(vOrg != null)
				{
					return vOrg.URL;
				}
				return String.Empty;
			}
			set
			{
				LazyCreateOrg();
				vOrg.URL = value;
			}
		}
		public string Remark
		{
			get
			{
				return vContact.Note != null?vContact.Note:String.Empty;
			}
			set
			{
				// Null is stored as String.Empty, so the getter and the note on the contact never
				// hold null after a set.
				if(value == null) value = String.Empty;
				vContact.Note = value;
			}
		}
		/// <summary>
		/// The wrapped contact, carrying every sub-object the setters attached. Read it after
		/// setting properties to get the populated vCard contact.
		/// </summary>
		public SpaceBuilder.VCards.Items.Contact VContact
		{
			get
			{
				return vContact;
			}
		}
		#endregion

		/// <summary>
		/// Each LazyCreate method builds and attaches its object only while the cached field is
		/// null, so repeated setter calls reuse the same instance.
		/// </summary>
		private void LazyCreatePID()
		{
			if(vPID == null)
			{
				vPID = new PersonalIdentity();
				vContact.PersonalIdentity = vPID;
			}
		}
		private void LazyCreateOID()
		{
			if(vOID == null)
			{
				vOID = new OrganizationalIdentity();
				vContact.OrganizationalIdentity = vOID;
			}
		}
		/// <summary>
		/// An organization hangs off the organizational identity, so the identity is created first.
		/// </summary>
		private void LazyCreateOrg()
		{
			if(vOrg == null)
			{
				LazyCreateOID();
				vOrg = new Organization();
				vOID.Organization = vOrg;
			}
		}
		private void LazyCreateCOMM()
		{
			if(vCOMM == null)
			{
				vCOMM = new SpaceBuilder.VCards.Items.Communications();
				vContact.Communications = vCOMM;
			}
		}
		/// <summary>
		/// New numbers carry the flag that the constructor's scan reads, so a wrapper built later
		/// over this contact indexes them the same way.
		/// </summary>
		private void LazyCreateHomeNumber()
		{
			if(vHomeNumber == null)
			{
				LazyCreateCOMM();
				vHomeNumber = new PhoneNumber();
				vHomeNumber.Home = true;
				vCOMM.AddPhoneNumber(vHomeNumber);
			}
		}
		private void LazyCreateWorkNumber()
		{
			if(vWorkNumber == null)
			{
				LazyCreateCOMM();
				vWorkNumber = new PhoneNumber();
				// Home is cleared explicitly because the constructor's scan classifies any number
				// flagged Home as the home number.
				vWorkNumber.Home = false;
				vWorkNumber.Work = true;
				vCOMM.AddPhoneNumber(vWorkNumber);
			}
		}
		private void LazyCreatePagerNumber()
		{
			if(vPagerNumber == null)
			{
				LazyCreateCOMM();
				vPagerNumber = new PhoneNumber();
				vPagerNumber.Pager = true;
				vCOMM.AddPhoneNumber(vPagerNumber);
			}
		}
		private void LazyCreateFaxNumber()
		{
			if(vFaxNumber == null)
			{
				LazyCreateCOMM();
				vFaxNumber = new PhoneNumber();
				vFaxNumber.Fax = true;
				vCOMM.AddPhoneNumber(vFaxNumber);
			}
		}
		private void LazyCreateMobileNumber()
		{
			if(vMobileNumber == null)
			{
				LazyCreateCOMM();
				vMobileNumber = new PhoneNumber();
				vMobileNumber.Cellular = true;
				vCOMM.AddPhoneNumber(vMobileNumber);
			}
		}
		/// <summary>
		/// Addresses attach to the contact itself, not to the communications object.
		/// </summary>
		private void LazyCreateWorkAddress()
		{
			if(vWorkAddress == null)
			{
				vWorkAddress = new Address();
				vWorkAddress.Work = true;
				vContact.AddAddress(vWorkAddress);
			}
		}
		private void LazyCreateHomeAddress()
		{
			if(vHomeAddress == null)
			{
				vHomeAddress = new Address();
				vHomeAddress.Home = true;
				vContact.AddAddress(vHomeAddress);
			}
		}
		private void LazyCreateEmail()
		{
			if(vEmail == null)
			{
				// Marking it preferred makes a later wrapper over the same contact pick this
				// address again.
				LazyCreateCOMM();
				vEmail = new EmailAddress();
				vCOMM.AddEmailAddress(vEmail);
				vCOMM.PreferredEmail = vEmail;
			}
		}
	}//class VCardWraper
}// namespace
