using System;
namespace SpaceBuilder.VCards.Items
{
	/// <summary>
	/// VCard 地理信息
	/// </summary>
	[Serializable]
	public class GeographicalInformation:System.Object
	{
		/// <summary>Getter and Setter of time zone</summary>
		virtual public TimeZone TimeZone
		{
			set
			{
				m_TZ = value;
			}
			
			get
			{
				return m_TZ;
			}
			
		}
		/// <summary>Getter and Setter of longitude</summary>
		virtual public double Longitude
		{
			set
			{
				this.m_Longitude = value;
			}
			
			get
			{
				return m_Longitude;
			}
			
		}
		/// <summary>Getter and Setter of latitude</summary>
		virtual public double Latitude
		{
			set
			{
				this.m_Latitude = value;
			}
			
			get
			{
				return m_Latitude;
			}
			
		}
		/// <summary>
		/// This constant is not used in this class.
		/// </summary>
		internal const long	serialVersionUID = 3662516535101194217L;
		
		/// <summary>time zone</summary>
		protected internal System.TimeZone m_TZ = System.TimeZone.CurrentTimeZone;
		/// <summary>latitude</summary>
		protected internal double m_Latitude;
		/// <summary>longitude</summary>
		protected internal double m_Longitude;
	}
}
