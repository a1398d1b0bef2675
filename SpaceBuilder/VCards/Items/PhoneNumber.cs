namespace SpaceBuilder.VCards.Items
{
    using System;

    /// <summary>
    /// Telephone number.
    /// TEL;VOICE;HOME:...
    /// </summary>
    [Serializable]
    public class PhoneNumber : Identifiable
    {
        /// <summary>
        /// -1 means no fixed position, so the entry keeps the order in which it was added.
        /// </summary>
        protected internal int m_Index = - 1;
        /// <summary>
        /// Kept for serialized compatibility and not read by any shown code.
        /// </summary>
        internal const long serialVersionUID = 4681085614118423521L;
        protected internal string m_Number;
        protected internal bool m_Home;
        protected internal bool m_Work;
        protected internal bool m_Voice;
        protected internal bool m_Fax;
        protected internal bool m_Messaging;
        protected internal bool m_Cellular;
        protected internal bool m_Pager;
        protected internal bool m_BBS;
        protected internal bool m_MODEM;
        protected internal bool m_ISDN;

        protected internal bool m_Video;
        protected internal bool m_PCS;
        protected internal bool m_Car;
        protected internal bool m_Preferred;

        /// <summary>
        /// Index of this entry for reversed generation. Collection should delivery the entries in the same order as
        /// they have been added. If {@link #getIndex()} is bigger than -1 this entry will be placed at this position.
        /// </summary>
        public virtual int Index
        {
            get
            {
                return m_Index;
            }
            set
            {
                m_Index = value;
            }
        }

        /// <summary>
        /// The phone number in the format.
        /// one line: +11 (222) 333444 or 123/456 9933 or 12-123
        /// <b>not allowed:</b> 
        ///	1) new lines are not allowed
        /// </summary>
        public virtual System.String Number
        {
            get
            {
                return m_Number;
            }
            set
            {
                m_Number = value;
            }
        }

        /// <summary>
        /// If work is set then the number is related to work and business numbers.
        /// </summary>
        public virtual bool Work
        {
            get
            {
                return m_Work;
            }
            set
            {
                m_Work = value;
            }
        }

        /// <summary>
        /// If home is set then the number is related to home, residence and private numbers.
        /// </summary>
        public virtual bool Home
        {
            get
            {
                return m_Home;
            }
            set
            {
                m_Home = value;
            }
        }

        /// <summary>
        /// Tells that the number is monitored for phone calls. One of VOICE, FAX, PAGER or BBS is required!
        /// </summary>
        public virtual bool Voice
        {
            get
            {
                return m_Voice;
            }
            set
            {
                m_Voice = value;
            }
        }

        /// <summary>
        /// Describes a video phone number.	
        /// </summary>
        public virtual bool Video
        {
            get
            {
                return m_Video;
            }
            set
            {
                m_Video = value;
            }
        }

        /// <summary>
        /// Describes a FAX number.
        /// </summary>
        public virtual bool Fax
        {
            get
            {
                return m_Fax;
            }
            set
            {
                m_Fax = value;
            }
        }

        /// <summary>
        /// Describes a messaging service with the sender ad the number.
        /// For example: TEL;MSG,WORK,VOICE;VALUE=uri:...
        /// </summary>
        public virtual bool Messaging
        {
            get
            {
                return m_Messaging;
            }
            set
            {
                m_Messaging = value;
            }
        }

        /// <summary>
        /// Describes a mobile phone number.
        /// </summary>
        public virtual bool Cellular
        {
            get
            {
                return m_Cellular;
            }
            set
            {
                m_Cellular = value;
            }
        }

        /// <summary>
        /// Describes a pager number.
        /// </summary>
        public virtual bool Pager
        {
            get
            {
                return m_Pager;
            }
            set
            {
                m_Pager = value;
            }
        }

        /// <summary>
        /// The BBS is extracted from the X-BBS field.
        /// </summary>
        public virtual bool BBS
        {
            get
            {
                return m_BBS;
            }
            set
            {
                m_BBS = value;
            }
        }

        /// <summary>
        /// The MODEM is extracted from the X-MODEM field.
        /// </summary>
        public virtual bool MODEM
        {
            get
            {
                return m_MODEM;
            }
            set
            {
                m_MODEM = value;
            }
        }

        /// <summary>
        /// The ISDN is extracted from the X-ISDN field.
        /// </summary>
        public virtual bool ISDN
        {
            get
            {
                return m_ISDN;
            }
            set
            {
                m_ISDN = value;
            }
        }

        /// <summary>
        /// The PSC is extracted from the X-PCS field.
        /// </summary>
        public virtual bool PCS
        {
            get
            {
                return m_PCS;
            }
            set
            {
                m_PCS = value;
            }
        }

        /// <summary>
        /// The CAR is extracted from the X-CAR field.
        /// </summary>
        public virtual bool Car
        {
            get
            {
                return m_Car;
            }
            set
            {
                m_Car = value;
            }
        }

        /// <summary>
        /// The preferred flag is extracted from the PREF parameter.
        /// </summary>
        public virtual bool Preferred
        {
            get
            {
                return m_Preferred;
            }
            set
            {
                m_Preferred = value;
            }
        }

        /// <summary>
        /// Maps each type to its flag. Messaging and Preferred have no case here, so asking for any
        /// type without a case returns false.
        /// </summary>
        public virtual bool IsType(PhoneNumberType type)
        {
            switch (type)
            {
                case PhoneNumberType.Home: 
                    return this.Home;
                
                case PhoneNumberType.Work: 
                    return this.Work;
                
                case PhoneNumberType.BBS: 
                    return this.BBS;
                
                case PhoneNumberType.Cellular: 
                    return this.Cellular;
                
                case PhoneNumberType.Fax: 
                    return this.Fax;
                
                case PhoneNumberType.ISDN: 
                    return this.ISDN;
                
                case PhoneNumberType.Voice: 
                    return this.Voice;
                
                case PhoneNumberType.MODEM: 
                    return this.MODEM;
                
                case PhoneNumberType.Pager: 
                    return this.Pager;
                
                case PhoneNumberType.Video: 
                    return this.Video;
                
                case PhoneNumberType.Car:
                    return this.Car;
                
                case PhoneNumberType.PCS:
                    return this.PCS;

                default: 
                    return false;			
            }
        }
    }
}
