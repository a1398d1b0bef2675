/*
 * Attaches a handler to the global user-change event. When a Person-type user is created and the
 * file configuration enables auto-creation, the handler creates an active, searchable, RSS-enabled
 * file section keyed by that user's UserName. Init must run for anything to happen.
 */
using System.Xml;
using TunyNet.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Files.Configuration;

namespace SpaceBuilder.Files.Components
{
	/// <summary>
	/// 文件模块增加新用户事件监听器
	/// </summary>
	public class AutoCreateFileGallery : IGlobalModule
	{
		public AutoCreateFileGallery()
		{
		}


        #region IGlobalModule Members

        public void Init(GlobalEventManager pa, XmlNode node)
        {
            // Only AfterUserChange is observed, so the section is created after the user itself
            // has been stored.
            pa.AfterUserChange += new SBUserEventHandler(pa_PostUserUpdate);
        }

        private void pa_PostUserUpdate(User user, GlobalEventArgs e)
        {
            // Null users, non-Person user types and update or delete events all fall through
            // without effect.
            if (user != null && user.UserType == UserType.Person && e.State == ObjectState.Create)
            {
                FileSectionConfiguration config = FileSectionConfiguration.Instance();
                if (config.EnableAutoCreate)
                {
                    FileSection newFileSection = new FileSection();
                    newFileSection.ApplicationKey = user.UserName;
                    newFileSection.SectionName = string.Format("{0}的文件", user.DisplayName);
                    newFileSection.IsActive = true;
                    newFileSection.IsSearchable = true;
                    newFileSection.EnableRssSyndication = true;

                    FileSections.Create(newFileSection);
                }
            }
        }

        #endregion

    }
}
