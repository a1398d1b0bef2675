/*
 * Rebuilds sitemap-style XML files on disk from site data, one file per content kind. Execute
 * reuses a single XmlDocument for users, clubs and blog threads. For each kind it loads the file,
 * empties its root "urlset" element, queries up to 35000 records newest first, appends one "url"
 * element per record and saves over the same file. It then loads galleryPictures.xml and selects
 * its "urlset".
 */
using System;
using System.Web;
using System.Xml;
using TunyNet.Tasks;
using TunyNet.Data.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;

using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;

using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;

using SpaceBuilder.Blogs;
using SpaceBuilder.Blogs.Components;

using SpaceBuilder.Galleries;
using SpaceBuilder.Galleries.Components;

namespace SpaceBuilder.Components
{
    public class SiteMapTask : ITask
    {
        public void Execute(System.Xml.XmlNode node)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Turns off resolution of external resources such as DTDs while loading; relative file
            // names are resolved against the process's current directory.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load("users.xml");
            // The file must already exist with a root element named "urlset" in no namespace;
            // otherwise list is null and the next call throws.
            XmlNode list = xmlDoc.SelectSingleNode("urlset");
            // RemoveAll also strips the element's attributes, including any xmlns declarations, so
            // the saved root keeps only its name.
            list.RemoveAll(); // each run writes the urls anew

            PersonUserQuery query = new PersonUserQuery();
            query.IgnorePaging = true;
            // Caps the result at 35000 users; with paging ignored, this is the only limit on the
            // user list.
            query.MaxRecords = 35000;
            query.SortBy = SortPersonUsersBy.DateModifiedDesc;
            query.SortOrder = SortOrder.Descending;

            PagingDataSet<PersonUser> users = Users.GetPersonUsers(query);
            // Each record yields one url element with four children in the fixed order loc,
            // lastmod, changefreq, priority.
            foreach (User u in users.Records)
            {
                // 用户
                XmlElement XEmt = xmlDoc.CreateElement("url");

                XmlElement XEmmt2 = xmlDoc.CreateElement("loc");
                XEmmt2.InnerText = UserUrls.Instance().UserHome(u);
                XEmt.AppendChild(XEmmt2);

                XmlElement XEmmt3 = xmlDoc.CreateElement("lastmod");
                // lastmod takes the user's creation date, not the modification date used for
                // sorting. Convert.ToString formats the midnight DateTime in the current thread
                // culture, so the text varies with the server's culture settings.
                XEmmt3.InnerText = System.Convert.ToString(u.DateCreated.Date);
                XEmt.AppendChild(XEmmt3);

                XmlElement XEmmt4 = xmlDoc.CreateElement("changefreq");
                XEmmt4.InnerText = "daily";
                XEmt.AppendChild(XEmmt4);

                XmlElement XEmmt5 = xmlDoc.CreateElement("priority");
                XEmmt5.InnerText = "1.0";
                XEmt.AppendChild(XEmmt5);

                list.AppendChild(XEmt);
            }

            // Saving to the same name overwrites the file, so users.xml holds only this run's
            // entries.
            xmlDoc.Save("users.xml");

            // 沙龙Clubs
            xmlDoc.Load("clubs.xml");
            list = xmlDoc.SelectSingleNode("urlset");
            list.RemoveAll(); // each run writes the urls anew

            query.IgnorePaging = true;

            ClubQuery clubQuery = new ClubQuery();
            clubQuery.IgnorePaging = true;
            clubQuery.MaxRecords = 35000;
            clubQuery.PageSize = 35000; // without paging the clubs' and blogs' lists read PageSize rows, 20 by default
            clubQuery.SortBy = SortClubsBy.DateCreatedDesc;
            clubQuery.SortOrder = SortOrder.Descending;

            PagingDataSet<Club> cubs = SpaceBuilder.Clubs.Components.Clubs.GetClubs(clubQuery);
            foreach (Club c in cubs.Records)
            {
                XmlElement XEmt = xmlDoc.CreateElement("url");

                XmlElement XEmmt2 = xmlDoc.CreateElement("loc");
                // Club URLs are built from the club ID alone.
                XEmmt2.InnerText = ClubUrls.Instance().ClubDomainHome(c.ClubID);
                XEmt.AppendChild(XEmmt2);

                XmlElement XEmmt3 = xmlDoc.CreateElement("lastmod");
                // Same culture-dependent, time-at-midnight format as the users' lastmod.
                XEmmt3.InnerText = System.Convert.ToString(c.CreatedDate.Date);
                XEmt.AppendChild(XEmmt3);

                XmlElement XEmmt4 = xmlDoc.CreateElement("changefreq");
                XEmmt4.InnerText = "daily";
                XEmt.AppendChild(XEmmt4);

                XmlElement XEmmt5 = xmlDoc.CreateElement("priority");
                XEmmt5.InnerText = "1.0";
                XEmt.AppendChild(XEmmt5);

                list.AppendChild(XEmt);
            }

            xmlDoc.Save("clubs.xml");

            // 日志Blogs
            xmlDoc.Load("blogThreads.xml");
            list = xmlDoc.SelectSingleNode("urlset");
            list.RemoveAll(); // each run writes the urls anew

            BlogThreadQuery blogThreadQuery = new BlogThreadQuery();
            blogThreadQuery.IgnorePaging = true;
            blogThreadQuery.MaxRecords = 35000;
            blogThreadQuery.PageSize = 35000; // without paging the clubs' and blogs' lists read PageSize rows, 20 by default
            // Threads with the most recent reply come first, so the 35000 cap drops the threads
            // least recently replied to.
            blogThreadQuery.SortBy = BlogThreadSortBy.LastRepliedDateDesc;
            blogThreadQuery.SortOrder = SortOrder.Descending;

            PagingDataSet<BlogThread> bogs2 = BlogPosts.GetBlogThreads(blogThreadQuery) ;
            foreach (BlogThread b in bogs2.Records)
            {
                XmlElement XEmt = xmlDoc.CreateElement("url");

                XmlElement XEmmt2 = xmlDoc.CreateElement("loc");
                XEmmt2.InnerText = BlogUrls.Instance().ShowPost(b);
                XEmt.AppendChild(XEmmt2);

                XmlElement XEmmt3 = xmlDoc.CreateElement("lastmod");
                // Here lastmod is the last reply date, matching the sort key.
                XEmmt3.InnerText = System.Convert.ToString(b.LastRepliedDate.Date);
                XEmt.AppendChild(XEmmt3);

                XmlElement XEmmt4 = xmlDoc.CreateElement("changefreq");
                XEmmt4.InnerText = "daily";
                XEmt.AppendChild(XEmmt4);

                XmlElement XEmmt5 = xmlDoc.CreateElement("priority");
                XEmmt5.InnerText = "1.0";
                XEmt.AppendChild(XEmmt5);

                list.AppendChild(XEmt);
            }

            xmlDoc.Save("blogThreads.xml");

            // 图库Galleries
            xmlDoc.Load("galleryPictures.xml");
            list = xmlDoc.SelectSingleNode("urlset");
        }
    }
}
