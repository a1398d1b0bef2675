/*
 * Drives the console's private-message and trade-record pages through a signed-in Site client and
 * checks the results both in the returned HTML and directly through the component APIs. The
 * message tests send or seed a message and find it in the console's outbox or inbox. They open it,
 * then delete it by ticking its row's checkbox, and check through Inbox what each party still
 * holds. The trade test seeds 22 records through NewTrade, walks the list's paging and status
 * filters, changes one record's status and deletes another. Each test makes its own users and
 * unique subjects through the ClubTests helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using SpaceBuilder.Components;
using SpaceBuilder.Pay.Account;
using SpaceBuilder.PrivateMessages.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>The console's message and trade record jobs (009 Manage controls) over HTTP, as the seeded administrator.</summary>
    public class ManageMessageTradeTests : ComponentTest
    {
        /// <summary>
        /// Reads up to 100 inbox items for the user straight from the component rather than through
        /// a page; callers using Single() then require exactly one item.
        /// </summary>
        private static List<PrivateMessageInboxItem> Inbox(int userID)
        {
            return PrivateMessages.Components.PrivateMessages.GetPrivateMessagesFromInbox(new PrivateMessageInboxItemQuery { UserID = userID, PageSize = 100 }).Records;
        }

        /// <summary>Ticks the message's box in the list and deletes the ticked messages.</summary>
        private static void DeleteTicked(Site site, int threadID)
        {
            // Finds the checkbox whose value is the thread ID and captures only the tail of its
            // generated name, such as "ctl03$Selector" out of "...$ctl03$Selector"; if no box
            // matches, the group's value is empty.
            string selector = Regex.Match(site.Html, "name=\"[^\"]*\\$(ctl\\d+\\$Selector)\" value=\"" + threadID + "\"").Groups[1].Value;
            // Posting that box's name with the thread ID as its value ticks it, and the
            // batch-delete button then acts on the ticked rows.
            site.PostBack("BatchDeleteButton", selector, threadID.ToString());
        }

        [Fact]
        public void MessageIsSentToAMemberListedInTheOutboxOpenedAndDeleted()
        {
            User member = ClubTests.NewUser();
            string subject = ClubTests.Unique("消息");
            Site site = ManageMemberTests.Admin();
            // The send page is addressed by user name in the query string and shows the recipient
            // before anything is posted.
            site.Get("Manage/SendMessage.aspx?ToUserName=" + member.UserName);
            Assert.Contains("收件人 会员", site.Html);
            site.PostBack("SendButton", "Subject", subject, "Body", "<p>请更新资料</p>");
            ManageMemberTests.AssertClosed(site);
            // The member is new, so exactly one inbox item exists, and it is unread with the
            // service name as sender, not the administrator's own name.
            PrivateMessageInboxItem received = Inbox(member.UserID).Single();
            Assert.Equal(subject, received.MostRecentPostSubject);
            Assert.Equal("客服", received.Sender);
            Assert.False(received.IsRead);

            site.Get("Manage/MessageOutbox.aspx");
            // The outbox row carries the subject as its title and links to ShowMessage by thread
            // ID.
            Assert.Contains("title=\"" + subject + "\" href=\"/Manage/ShowMessage.aspx?ThreadID=" + received.ThreadID + "\"", site.Html);
            site.Get("Manage/ShowMessage.aspx?ThreadID=" + received.ThreadID);
            Assert.Contains(subject, site.Html);
            Assert.Contains("<p>请更新资料</p>", site.Html);

            site.Get("Manage/MessageOutbox.aspx");
            // Deleting from the administrator's outbox removes it from the list, yet the member's
            // inbox still holds the same thread.
            DeleteTicked(site, received.ThreadID);
            Assert.DoesNotContain(subject, site.Html);
            Assert.Equal(received.ThreadID, Inbox(member.UserID).Single().ThreadID);
        }

        [Fact]
        public void ReportToTheServiceIsListedInTheInboxOpenedRepliedToAndDeleted()
        {
            User member = ClubTests.NewUser(), reported = ClubTests.NewUser();
            string subject = ClubTests.Unique("举报");
            // The report is seeded by calling SendMessage directly, with receiver -102 and the
            // violation type; RelativeItemID and RelativeItemName carry the reported user that
            // ShowMessage later prints.
            PrivateMessage report = PrivateMessages.Components.PrivateMessages.SendMessage(new PrivateMessage
            {
                SenderUserID = member.UserID, ReceiverUserID = -102, Subject = subject, Body = "他发广告",
                MessageType = PrivateMessageType.ViolationMessage, RelativeItemID = reported.UserID, RelativeItemName = reported.UserName
            });

            Site site = ManageMemberTests.Admin();
            site.Get("Manage/MessageInbox.aspx");
            // Splits the page on "<div id=" and takes the first chunk containing the subject, so
            // the unread marker and report label are checked within that message's own row.
            string row = Regex.Split(site.Html, "<div id=").First(r => r.Contains(subject));
            Assert.Contains("title=\"未读\"", row);
            Assert.Contains("举报", row);
            site.Get("Manage/ShowMessage.aspx?ThreadID=" + report.ThreadID);
            Assert.Contains("被举报人：", site.Html);
            Assert.Contains(">" + reported.UserName + "</a>", site.Html);
            Assert.Contains("他发广告", site.Html);
            // Merely opening the message in the console marks -102's inbox item as read.
            Assert.True(Inbox(-102).Single(m => m.ThreadID == report.ThreadID).IsRead);

            // The reply goes back to the reporting member as a new unread item whose body is the
            // posted HTML.
            site.PostBack("ReplyButton", "TextBoxReplyMessage", "<p>已处理</p>");
            Assert.Contains("<p>已处理</p>", site.Html);
            PrivateMessageInboxItem answer = Inbox(member.UserID).Single();
            Assert.Equal("<p>已处理</p>", answer.MostRecentPostBody);
            Assert.False(answer.IsRead);

            site.Get("Manage/MessageInbox.aspx");
            DeleteTicked(site, report.ThreadID);
            Assert.DoesNotContain(subject, site.Html);
            // Unlike the outbox delete above, deleting from this inbox removes the item from
            // -102's inbox.
            Assert.DoesNotContain(Inbox(-102), m => m.ThreadID == report.ThreadID);
        }

        /// <summary>
        /// Only buyer, subject and status vary; amount 12.5, Alipay and seller 1 are fixed. The
        /// returned record carries the OrderNumber used to find it in the pages.
        /// </summary>
        private static TradeRecord NewTrade(User buyer, string subject, TradeStatus status)
        {
            return TradeRecords.CreateTradeRecord(new TradeRecord
            {
                Subject = subject, Body = "一件", TradeSum = 12.5m, PayType = PayType.Alipay, TradeStatus = status,
                BuyerUserID = buyer.UserID, Buyer = buyer.UserName, BuyerPayAccount = "buyer@pay", SellerUserID = 1, Seller = "admin"
            });
        }

        [Fact]
        public void TradeRecordsAreListedByStatusPagedAndShownByOrderNumber()
        {
            User buyer = ClubTests.NewUser();
            string subject = ClubTests.Unique("商品");
            // With 22 records listed newest first at 20 a page, page one holds done and
            // pending[20] down to pending[2], leaving pending[1] and pending[0] for page two, as
            // the asserts below expect.
            List<TradeRecord> pending = Enumerable.Range(0, 21).Select(i => NewTrade(buyer, subject + i.ToString("00"), TradeStatus.WaitBuyerPay)).ToList();
            TradeRecord done = NewTrade(buyer, subject + "done", TradeStatus.TradeSuccess);

            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageTradeRecords.aspx");
            Assert.Contains("<h3>支付宝交易</h3>", site.Html);
            Assert.Contains(">" + done.OrderNumber + "<", site.Html);
            Assert.Contains(">" + pending[2].OrderNumber + "<", site.Html);
            Assert.DoesNotContain(pending[1].OrderNumber, site.Html);
            // Pending records link to the payment gateway with pay_type and out_trade_no; "&amp;"
            // is the HTML-encoded ampersand.
            Assert.Contains("/gateway?pay_type=Alipay&amp;out_trade_no=" + pending[20].OrderNumber, site.Html);
            site.Get("Manage/ManageTradeRecords.aspx?PageIndex=2");
            Assert.Contains(pending[0].OrderNumber, site.Html);
            // The finished filter shows only the successful record and the underway filter only
            // pending ones.
            site.PostBack("FinishedTradeButton");
            Assert.Contains(done.OrderNumber, site.Html);
            Assert.DoesNotContain(pending[20].OrderNumber, site.Html);
            site.PostBack("UnderwayTradeButton");
            Assert.Contains(pending[20].OrderNumber, site.Html);
            Assert.DoesNotContain(done.OrderNumber, site.Html);

            site.Get("Manage/ShowTradeRecord.aspx?OrderNumber=" + pending[20].OrderNumber);
            Assert.Contains(subject + "20", site.Html);
            Assert.Contains("金额 12.50 支付方式 支付宝", site.Html);
            // Posts BuyerPayed's integer value from the dropdown; saving also appends a status
            // line to PayLog.
            site.PostBack("SaveButton", "TradeStatusDropDownList", ((int)TradeStatus.BuyerPayed).ToString());
            ManageMemberTests.AssertShows(site, "交易状态设置成功");
            TradeRecord paid = TradeRecords.GetTradeRecord(pending[20].OrderNumber);
            Assert.Equal(TradeStatus.BuyerPayed, paid.TradeStatus);
            Assert.Contains("设置交易状态为：买家已付款等待卖家发货", paid.PayLog);

            site.Get("Manage/ShowTradeRecord.aspx?OrderNumber=" + done.OrderNumber);
            // A record already in TradeSuccess renders its save button disabled, but deleting it
            // still works and GetTradeRecord then returns null.
            Assert.Contains("value=\"保存\" disabled=\"disabled\"", site.Html);
            site.PostBack("DeleteButton");
            Assert.Null(TradeRecords.GetTradeRecord(done.OrderNumber));
        }
    }
}
