/*
 * Collects vCard property names, parameter names and parameter values as public static strings,
 * plus a list of the property names treated as card items. The fields are plain static strings,
 * not constants, so any code can reassign them at run time.
 */
using System.Web;

using SpaceBuilder.VCards.Utils;
using SpaceBuilder.Contacts.Components;

namespace SpaceBuilder.VCards
{
	/// <summary>
	/// Tokens used in vCard files.
	/// </summary>
	public class VCardToken
	{
		public VCardToken()
		{
		}
		#region  constants

        public static string VCARD = "VCARD";
        public static string VCALENDAR = "VCALENDAR";
		/// <summary>
		/// BEGIN and END open and close a component and are paired with VCARD or VCALENDAR, as in
		/// BEGIN:VCARD.
		/// </summary>
		public  static string START = "BEGIN";
		public  static string END = "END";

        public static string VERSION = "VERSION";
		/// <summary>
		/// Values of the VERSION property for the two vCard versions named here.
		/// </summary>
		public  static string VCARD_VERSION_2 = "2.1";
		public  static string VCARD_VERSION_3 = "3.0";

        public static string N = "N";
        public static string FN = "FN";
        public static string SORTSTRING = "SORT-STRING";
        public static string NICKNAME = "NICKNAME";
		public  static string PHOTO = "PHOTO";
        public static string BDAY = "BDAY";
        public static string ADR = "ADR";
        public static string LABEL = "LABEL";
        public static string TEL = "TEL";
        public static string EMAIL = "EMAIL";
		public  static string MAILER = "MAILER";
        public static string TZ = "TZ";
		public  static string GEO = "GEO";
        public static string TITLE = "TITLE";
		public  static string ROLE = "ROLE";
		public  static string LOGO = "LOGO";
        public static string AGENT = "AGENT";
		public  static string ORG = "ORG";
		public  static string CATEGORIES = "CATEGORIES";
        public static string NOTE = "NOTE";
		public  static string REV = "REV";
		public  static string SOUND = "SOUND";
		public  static string URL = "URL";
		public  static string URI = "URI";

        public static string CLASS = "CLASS";
		public  static string UID = "UID";
		public  static string KEY = "KEY";
		public  static string PRODID = "PRODID";

		// extension key
		public  static string EXTENSION_PREFIX = "X-";
        /// <summary>
        /// Static initializers run in textual order, so EXTENSION_PREFIX must stay above this line.
        /// If it were moved below, it would still be null here and XORGURL would be just "ORG-URL".
        /// </summary>
        public static string XORGURL = EXTENSION_PREFIX + "ORG-URL";
		// parameter keys
		public  static string DEFAULT = "DEFAULT";
		public  static string VALUE = "VALUE";
		public  static string ENCODING = "ENCODING";

		// encoding values
		public  static string ENCODING_B = "B";
		/// <summary>
		/// Two spellings for base64-encoded values, as in ENCODING=BASE64. QUOTED-PRINTABLE marks
		/// text that uses =XX escapes.
		/// </summary>
		public  static string ENCODING_BASE64 = "BASE64";
		public  static string ENCODING_QUOTEDPRINTABLE = "QUOTED-PRINTABLE";

        // key param TYPE
        public static string TYPE = "TYPE";
	    /// <summary>
	    /// Values for the TYPE parameter, as in TEL;TYPE=WORK,VOICE. X509 and PGP further down name
	    /// key formats.
	    /// </summary>
	    public static string TYPE_PREF = "PREF";
	    public static string TYPE_DOM = "DOM";
	    public static string TYPE_INTL = "INTL";
	    public static string TYPE_POSTAL = "POSTAL";
	    public static string TYPE_PARCEL = "PARCEL";

	    public static string TYPE_HOME = "HOME";
	    public static string TYPE_WORK = "WORK";
	    public static string TYPE_VOICE = "VOICE";
	    public static string TYPE_FAX = "FAX";
	    public static string TYPE_MSG = "MSG";
	    public static string TYPE_CELL = "CELL";
	    public static string TYPE_PAGER = "PAGER";
	    public static string TYPE_BBS = "BBS";
	    public static string TYPE_MODEM = "MODEM";
	    public static string TYPE_CAR = "CAR";
	    public static string TYPE_ISDN = "ISDN";
	    public static string TYPE_VIDEO = "VIDEO";
	    public static string TYPE_PCS = "PCS";
	    public static string TYPE_INTERNET = "INTERNET";
	    public static string TYPE_X400 = "X400";

	    public static string TYPE_X509 = "X509";
	    public static string TYPE_PGP = "PGP";



        /// <summary>
        /// Holds 26 names copied from the fields above at type initialization, so reassigning a
        /// field later does not change this array. VERSION, PRODID, URI and X-ORG-URL are not in
        /// the list, and the array's elements can themselves be overwritten.
        /// </summary>
        public static string[] VCARD_ITEM_LIST =
        { 
             VCardToken.N, VCardToken.FN, VCardToken.SORTSTRING, VCardToken.NICKNAME,
             VCardToken.PHOTO, VCardToken.BDAY, 
             VCardToken.ADR, VCardToken.LABEL, VCardToken.TEL, VCardToken.EMAIL,
             VCardToken.MAILER, VCardToken.TZ, VCardToken.GEO, VCardToken.TITLE, VCardToken.ROLE,
             VCardToken.LOGO, VCardToken.AGENT, VCardToken.ORG, VCardToken.CATEGORIES,
             VCardToken.NOTE, VCardToken.REV, VCardToken.UID, VCardToken.SOUND, VCardToken.URL,
             VCardToken.CLASS, VCardToken.KEY
        };

		#endregion

	}
}
