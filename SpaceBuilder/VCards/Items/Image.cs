using System;
using System.IO;

namespace SpaceBuilder.VCards.Items
{
	
	/// <summary>
	/// VCard 图像（interface）
	/// </summary>
	public interface Image
	{
		/// <summary>Getter and Setter of the content type</summary>
		string ContentType
		{
			// The content type describes the image data.
			set;
			get;
		}
		/// <summary>Input stream of the image</summary>
		
		System.IO.Stream InputStream
		{
			get;
		}
		/// <summary>Getter of the data from the uri</summary>
		sbyte[] DataFromURI
		{
			// The bytes fetched from the URI, used when the image is given as a URI.
			get;
		}
		/// <summary>Query if the image data is indicated as a URI</summary>
		/// <returns> True if the data is indicated as a URI
		/// </returns>
		bool IsURI();
		
		/// <summary>Gets the uri of the image data</summary>
		/// <returns> URI or empty string
		/// </returns>
		string GetURI();
		
		/// <summary>Sets the uri of the image data</summary>
		/// <param name="uri">uri
		/// </param>
		void  SetURI(string uri);
		
		/// <summary>Query if the image data is indicated as binary data</summary>
		/// <returns> True if the data is indicated as binary data
		/// </returns>
		bool IsData();
		
		/// <summary>Gets the binary data of the image</summary>
		/// <returns> Binary data or null
		/// </returns>
		sbyte[] GetData();
		
		/// <summary>Sets the binary data and the external encoding of the image</summary>
		/// <param name="data">data
		/// </param>
		void  SetData(sbyte[] data);
		
		/// <summary>Sets the uri</summary>
		/// <param name="uri">uri
		/// </param>
		void  SetData(System.String uri);
	}

}
