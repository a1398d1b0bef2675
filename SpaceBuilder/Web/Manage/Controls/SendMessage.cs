/*
 * Lets a message administrator send a private message to the one user named in the ToUserName
 * query string. On the first load, BindData looks that user up and stores the display name in a
 * literal and the user ID in a hidden field. The send handler checks the body length and page
 * validity, builds a PrivateMessage from those stored values and the form, passes it to
 * PrivateMessages.SendMessage, and closes the modal page. The receiver reaches the postback only
 * through those two controls' persisted values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using TunyNet.Web;
using TunyNet.Utils;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class SendMessage : ManageBaseControl
    {
        SBContext sbContext;

        Literal receivers;
        HiddenField receiverUserIDs;
        TextBox messageSubject;
        Button sendButton;
        Button cancelButton;
        Editor body;
        CustomValidator bodyCustomValidator;

        protected override void Authorize()
        {
            base.Authorize();
            // base.Authorize runs first; then anyone who is not a message administrator goes
            // through the no-authorization path.
            if (!SBContext.Current.User.IsMessageAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAuthorization);
        }

        protected override void OnInit(EventArgs e)
        {
            //默认皮肤
            if (this.SkinName == null)
                this.SkinName = "Messages/Skin-SendMessage.ascx";

            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Creates the skin's controls before BindData writes the receiver fields.
            this.EnsureChildControls();

            SetPageTitle("发送消息");

            if (!Page.IsPostBack)
                BindData();
        }

        protected override void AttachChildControls()
        {
            receivers = this.FindControl("Receivers") as Literal;
            receiverUserIDs = this.FindControl("ReceiverUserIDs") as HiddenField;
            messageSubject = this.FindControl("Subject") as TextBox;

            sendButton = this.FindControl("SendButton") as Button;
            cancelButton = this.FindControl("CancelButton") as Button;

            body = this.FindControl("Body") as Editor;

            bodyCustomValidator = this.FindControl("BodyCustomValidator") as CustomValidator;

            sendButton.Click += new EventHandler(sendButton_Click);
            cancelButton.Click += new EventHandler(cancelButton_Click);
        }

        private void BindData()
        {
            string userName = string.Empty;

            userName = sbContext.GetStringFromQueryString("ToUserName", string.Empty);

            // If the name is missing or matches no user, both receiver fields stay empty, and the
            // send handler later skips sending.
            if (!ValueHelper.IsNullOrEmpty(userName))
            {
                User user = SpaceBuilder.Components.Users.FindUserByUsername(userName);

                if (user != null)
                {
                    receivers.Text = HttpUtility.HtmlEncode(user.DisplayName);
                    receiverUserIDs.Value = user.UserID.ToString();
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(Page);
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            // A body over 2900 characters, such as one of 3000, marks the custom validator
            // invalid. The handler then neither sends nor closes, so the form stays open with that
            // error.
            if (body.Text.Length > 2900)
            {
                bodyCustomValidator.IsValid = false;
            }
            else
            {
                // When Page.IsValid is false nothing is sent, but the close call below still runs.
                if (Page.IsValid)
                {
                    sendButton.Enabled = false;

                    if (!ValueHelper.IsNullOrEmpty(receiverUserIDs.Value))
                    {
                        //发送消息
                        SpaceBuilder.PrivateMessages.Components.PrivateMessage message = new SpaceBuilder.PrivateMessages.Components.PrivateMessage();

                        message.Subject = messageSubject.Text;
                        message.Body = body.Text;
                        // The sender ID is the fixed value -102, not the current user's ID.
                        message.SenderUserID = -102;
                        // The receiver name comes from the literal, so it holds the HTML-encoded
                        // display name set in BindData.
                        message.Receiver = receivers.Text;
                        // The hidden field holds the user ID written by BindData as a decimal
                        // string, which int.Parse turns back into the number.
                        message.ReceiverUserID = int.Parse(receiverUserIDs.Value);
                        message.MessageType = SpaceBuilder.PrivateMessages.Components.PrivateMessageType.Outbox;

                        SpaceBuilder.PrivateMessages.Components.PrivateMessages.SendMessage(message);

                        // Clears the editor after the send call.
                        body.Text = string.Empty;
                    }
                }
                // Reached in every case except an over-long body, whether or not a message was
                // sent.
                ModalHelper.ClosePage(Page);
            }
        }
    }
}
