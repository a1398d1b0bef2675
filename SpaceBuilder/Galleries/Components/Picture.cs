/*
 * Models a gallery picture as a post whose width and height are read from its attachment, and
 * whose mime type is stored with HTML tags stripped.
 */
using System;
using System.Data.Common;

using TunyNet.Utils;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
	/// Represents a picture
	/// </summary>
	public partial class Picture : SpaceBuilder.Posts.Components.Post
	{
		
		public Picture() : base()
        {
        }

        public Picture(DbDataReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Width and Height follow whatever the attachment currently records, including later
        /// rescaling.
        /// </summary>
        public override int Width
        {
            get { return Attachment.Width; }
        }

        public override int Height
        {
            get { return Attachment.Height; }
        }

        #region Post Properties        

		private string mimeType = String.Empty;
		/// <summary>
		/// Gets or sets the mime type
		/// </summary>   
		public string MimeType
		{
			get
			{
				return mimeType;
			}
			set
			{
                // Every assigned value is filtered here, so markup never reaches the stored mime
                // type.
                mimeType = HtmlUtils.StripSpaceHtmlTags(value);
			}
		}
		
		        
        #endregion
	}
}
