/*
 * Renders an event's logo as an img tag. The linked event is kept in view state only by its ID and
 * reloaded when needed. The image source is the stored logo path under the attachment storage
 * location, or a default image. Class, width and height come from view-state properties, and
 * nothing is rendered when no event is set.
 */
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Utils;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Events.Configuration;
using TunyNet.Utils;

namespace SpaceBuilder.Events.Controls
{
	/// <summary>
	/// 用来显示主题的活动标志
	/// </summary>
	public class EventLogo : PlaceHolder
	{
		private EventThread _thread;
		/// <summary>
		/// Only the event ID survives postbacks; the getter reloads the thread from that ID the
		/// first time it is read in a request, and setting null removes the stored ID.
		/// </summary>
		public EventThread EventThread
		{
			get
			{
				if (_thread == null)
				{
					object eventIDObj = this.ViewState["EventID"];

					if (eventIDObj != null)
					{
						int eventID = (int)eventIDObj;
						_thread = SpaceBuilder.Events.Components.Events.GetEvent(eventID);
					}
				}

				return _thread;
			}
			set
			{
				_thread = value;
				if (_thread != null)
				{
					this.ViewState["EventID"] = _thread.EventID;
				}
				else
				{
					this.ViewState.Remove("EventID");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether pad image.
		/// </summary>
		/// <value><c>true</c> if pad image; otherwise, <c>false</c>.</value>
		[System.ComponentModel.DefaultValue(true)]
		public virtual bool PadImage
		{
			// Returns false until a value is stored in view state; when true, Render writes
			// whitespace before the image.
			get
			{
				object obj = this.ViewState["PadImage"];
				if (obj != null)
					return (bool)obj;
				else
					return false;
			}
			set
			{
				this.ViewState["PadImage"] = value;
			}
		}

		public string CssClass
		{
			get
			{
				object obj = this.ViewState["CssClass"];
				if (obj != null)
					return (string)obj;
				else
					return string.Empty;
			}
			set
			{
				this.ViewState["CssClass"] = value;
			}
		}


		public virtual int Height
		{
			get
			{
				object obj = this.ViewState["Height"];
				if (obj != null)
					return (int)obj;
				else
					return 0;
			}
			set
			{
				this.ViewState["Height"] = value;
			}
		}

		public virtual int Width
		{
			get
			{
				object obj = this.ViewState["Width"];
				if (obj != null)
					return (int)obj;
				else
					return 0;
			}
			set
			{
				this.ViewState["Width"] = value;
			}
		}

		string eventDefaultLogo = @"~/Utility/Images/event_nophoto.gif";
		/// <summary>
		/// 活动的默认标志
		/// </summary>
		public string EventDefaultLogo
		{
			get { return eventDefaultLogo; }
			set { eventDefaultLogo = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			HtmlImage image = new HtmlImage();
			Literal label = new Literal();

			//活动的标识
			if (this.EventThread != null)
			{
				if (PadImage)
				{
					writer.Write(Formatter.Whitespace(2, 0, true, true));
				}

				if (!ValueHelper.IsNullOrEmpty(this.EventThread.LogoUrl))
					image.Src = EventAttachmentSettings.FileSystemStorageLocation + this.EventThread.LogoUrl;
				else
					image.Src = eventDefaultLogo;

				if (!ValueHelper.IsNullOrEmpty(this.CssClass))
					image.Attributes["class"] = this.CssClass;

				// Zero means unset for Width and Height, so the image keeps its natural size in
				// that dimension.
				if (this.Width != 0)
					image.Width = this.Width;
				if (this.Height != 0)
					image.Height = this.Height;
				image.RenderControl(writer);
			}
		}
	}
}
