/*
 * Check box list of the clubs a user takes part in, laid out horizontally in LineSize columns, 4
 * by default. Bind queries the clubs for UserID and adds one item per club. Each item's value is
 * the club ID, and its text is the encoded club name followed by a link to the club's home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    public class MyClubsCheckBoxList : CheckBoxList
    {
        private int userID=0;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private int lineSize = 4;

        public int LineSize
        {
            get { return lineSize; }
            set { lineSize = value; }
        }

        public MyClubsCheckBoxList()
        {
        }

        public void Bind()
        {
            // UserID 0 means no user, so nothing is bound. When the query returns no clubs,
            // existing items are kept, because Clear only runs for a non-empty result.
            if (UserID == 0) return;

            ClubQuery cq = new ClubQuery();
            cq.ActorUserID = UserID;

            IList<Club> clubList = SpaceBuilder.Clubs.Components.Clubs.GetClubs(cq).Records;

            if (clubList.Count > 0)
            {
                this.Items.Clear();
                this.RepeatDirection = RepeatDirection.Horizontal;
                this.RepeatColumns = LineSize;
                foreach (Club club in clubList)
                {
                    string clinkstr = String.Format("<a href='{0}' target='_blank'>查看</a>", ClubUrls.Instance().ClubDomainHome(club.DomainName));
                    // The item text is HTML, so only the club name is encoded and the link markup
                    // is left as is.
                    this.Items.Add(new ListItem(HttpUtility.HtmlEncode(club.ClubName) + "(" + clinkstr + ")", club.ClubID.ToString()));
                }

            }
        }
    }
}
