/*
 * Subscribes to user-change events and, when a new person account is created while auto-creation
 * is enabled in the weblog configuration, creates an active, searchable weblog keyed by the user
 * name and titled from the display name.
 */
using System.Xml;

using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Blogs.Components {
	public class AutoCreateBlog : IGlobalModule {
		public void Init(GlobalEventManager pa, XmlNode node) {
			pa.AfterUserChange += new SBUserEventHandler(pa_PostUserUpdate);
		}
		void pa_PostUserUpdate(User user, GlobalEventArgs e) {
			if (user != null && user.UserType == UserType.Person && e.State == ObjectState.Create) {
				WeblogConfiguration bc = WeblogConfiguration.Instance();
				if (bc.EnableAutoCreate) {
					Weblog w = new Weblog();
					w.ApplicationKey = user.UserName;
					w.SectionName = user.DisplayName + "的博客";
					w.IsActive = true;
					w.IsSearchable = true;
					w.EnableAggBugs = true;
					// Create returns the new section ID, which is written back onto the local
					// object.
					w.SectionID = Weblogs.Create(w);
				}
			}
		}
	}
}
