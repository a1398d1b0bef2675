/*
 * Admin detail page for one trade record, chosen by the OrderNumber query string, that shows the
 * parties, the amount, the payment data and the status. A member administrator or a site
 * administrator can change the status or delete the record. OnLoad reads the order number on every
 * request, so postback handlers act on the same record, and it calls DataBind only on the first
 * request; that runs BindData to fill the skin's literals and links. SaveButton_Click writes the
 * chosen status with a log line through TradeRecords.SetTradeStatus, and DeleteButton_Click
 * removes the record; both disable controls and show a success message instead of redirecting.
 */
namespace SpaceBuilder.Web.Manage.Controls {
	using System;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using SpaceBuilder.Pay;
	using SpaceBuilder.Pay.Account;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Utils;
using TunyNet.Utils;
using System.ComponentModel;

	public class ShowTradeRecord : ManageBaseControl {
       
        private SBContext wlContext;
        private Literal pageTitle;
        private StatusMessage statusMessage;
		private Literal orderNumber;
		private Literal createDate;
		private global::System.Web.UI.WebControls.HyperLink seller;
		private Literal sellerPayAccount;
		private global::System.Web.UI.WebControls.HyperLink buyer;
        private Literal buyerPayAccount;
        private global::System.Web.UI.WebControls.HyperLink Subject;
		private Literal body;
		private Literal tradeSum;
		private Literal payType;
		private Literal payLog;
		private DropDownList tradeStatusDropDownList;
		private Button saveButton;
        private Button deleteButton;
        /// <summary>
        /// Empty until OnLoad copies the query string value; while it is empty, BindData fills
        /// nothing.
        /// </summary>
        private string _orderNumber = string.Empty;

        protected override void Authorize() {
            // The base checks run first; after them, either administrator role is enough.
            base.Authorize();
            if ( !SBContext.Current.User.IsMemberAdministrator && !SBContext.Current.User.IsAdministrator )
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion( SBExceptionType.AnoymousForbidden );
        }

        protected override void OnInit( EventArgs e ) {
            if ( SkinName == null )
                SkinName = "Trades/Skin-ShowTradeRecord.ascx";

            this.wlContext = SBContext.Current;
            base.OnInit( e );
        }

        protected override void OnLoad( EventArgs e ) {
            base.OnLoad( e );

            // An absent or empty parameter keeps any value set earlier through the OrderNumber
            // property.
            if ( wlContext.GetStringFromQueryString( "OrderNumber", string.Empty ) != string.Empty )
                this.OrderNumber = wlContext.GetStringFromQueryString( "OrderNumber", string.Empty );

            if ( !Page.IsPostBack ) {
                this.DataBind();
            }
        }

        /// <summary>
        /// 覆盖DataBind，绑定交易记录数据
        /// </summary>
        public override void DataBind() {
            // Base binding runs first, then the record fields are filled.
            base.DataBind();
           
            BindData();
        }

        protected override void AttachChildControls() {
            this.pageTitle = this.FindControl( "PageTitle" ) as Literal;
			this.statusMessage = this.FindControl( "StatusMessage" ) as StatusMessage;
			this.orderNumber = this.FindControl("OrderNumber") as Literal;
			this.createDate = this.FindControl("CreateDate") as Literal;
			this.seller = this.FindControl("Seller") as global::System.Web.UI.WebControls.HyperLink;
			this.sellerPayAccount = this.FindControl("SellerPayAccount") as Literal;
			this.buyer = this.FindControl("Buyer") as global::System.Web.UI.WebControls.HyperLink;
            this.buyerPayAccount = this.FindControl("BuyerPayAccount") as Literal;
            this.Subject = this.FindControl( "Subject" ) as global::System.Web.UI.WebControls.HyperLink;
			this.body = this.FindControl("Body") as Literal;
			this.tradeSum = this.FindControl("TradeSum") as Literal;
			this.payType = this.FindControl("PayType") as Literal;
			this.payLog = this.FindControl("PayLog") as Literal;
			this.tradeStatusDropDownList = this.FindControl("TradeStatusDropDownList") as DropDownList;
			
			this.saveButton = this.FindControl( "SaveButton" ) as Button;
			// The save and delete buttons must exist in the skin, because their Click events are
			// wired here directly.
			this.saveButton.Click += new EventHandler( SaveButton_Click );
			this.deleteButton = this.FindControl( "DeleteButton" ) as Button;
			this.deleteButton.Click += new EventHandler( DeleteButton_Click );
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void BindData() {
            if ( !ValueHelper.IsNullOrEmpty( this.OrderNumber ) ) {
                TradeRecord tradeRecord = TradeRecords.GetTradeRecord(this.OrderNumber);
				// Text values from the record are HTML-encoded before they go into literals and
				// link text.
				this.orderNumber.Text = HttpUtility.HtmlEncode(tradeRecord.OrderNumber);
				this.createDate.Text = Formatter.FormatFriendlyDate(tradeRecord.CreateDate);
				this.seller.Text = HttpUtility.HtmlEncode(tradeRecord.Seller);
				// A user id of 0 leaves the name as plain text, with no link to a user home page.
				if(tradeRecord.SellerUserID != 0){
					this.seller.NavigateUrl = UserUrls.Instance().UserChannelHome(tradeRecord.SellerUserID, UserDomainMenuType.Home);
					this.seller.Attributes["target"] = "_blank";
				}
				this.sellerPayAccount.Text = HttpUtility.HtmlEncode(tradeRecord.SellerPayAccount);
				this.buyer.Text = HttpUtility.HtmlEncode(tradeRecord.Buyer);
				if(tradeRecord.BuyerUserID != 0){
					this.buyer.NavigateUrl = UserUrls.Instance().UserChannelHome(tradeRecord.BuyerUserID, UserDomainMenuType.Home);
					this.buyer.Attributes["target"] = "_blank";
				}
                this.buyerPayAccount.Text = HttpUtility.HtmlEncode(tradeRecord.BuyerPayAccount);
                this.Subject.Text = HttpUtility.HtmlEncode(tradeRecord.Subject);
				this.body.Text = HttpUtility.HtmlEncode(tradeRecord.Body);
				// The amount is shown with two decimals; for example, 12.5 becomes "12.50".
				this.tradeSum.Text = tradeRecord.TradeSum.ToString("F2");
				this.payType.Text = tradeRecord.PayTypeName;
				this.payLog.Text = tradeRecord.PayLog;
				// The items are rebuilt on each bind, and their values are the TradeStatus enum as
				// integers, which SaveButton_Click parses back.
				this.tradeStatusDropDownList.Items.Clear();
                this.tradeStatusDropDownList.Items.Add(new ListItem("等待买家付款", ((int)TradeStatus.WaitBuyerPay).ToString()));
                this.tradeStatusDropDownList.Items.Add(new ListItem("买家已付款等待卖家发货", ((int)TradeStatus.BuyerPayed).ToString()));
                this.tradeStatusDropDownList.Items.Add(new ListItem("卖家已发货等待买家确认", ((int)TradeStatus.SellerDelivered).ToString()));
                this.tradeStatusDropDownList.Items.Add(new ListItem("交易成功", ((int)TradeStatus.TradeSuccess).ToString()));
                this.tradeStatusDropDownList.Items.Add(new ListItem("交易取消", ((int)TradeStatus.Cancel).ToString()));
                this.tradeStatusDropDownList.Items.Add(new ListItem("交易失败", ((int)TradeStatus.TradeFailed).ToString()));
				this.tradeStatusDropDownList.SelectedValue = ((int)tradeRecord.TradeStatus).ToString();
                // Success, cancel and failure are final here, so the status list and the save
                // button are locked.
                if (tradeRecord.TradeStatus == TradeStatus.TradeFailed
                    || tradeRecord.TradeStatus == TradeStatus.Cancel
                    || tradeRecord.TradeStatus == TradeStatus.TradeSuccess
                ) {
                    tradeStatusDropDownList.Enabled = false;
                    saveButton.Enabled = false;
                }

                // A trade still waiting for payment keeps an editable status list.
                if ( tradeRecord.TradeStatus == TradeStatus.WaitBuyerPay )
                    tradeStatusDropDownList.Enabled = true;

				if(this.pageTitle != null)
					pageTitle.Text = "显示交易记录详细信息： " + HttpUtility.HtmlEncode(tradeRecord.Subject) + "(" + HttpUtility.HtmlEncode(tradeRecord.OrderNumber) + ")";
                // The skin title gets encoded text, while SetPageTitle receives the raw subject
                // and order number.
                SetPageTitle("显示交易记录详细信息： " + tradeRecord.Subject + "(" + tradeRecord.OrderNumber + ")");
			}
        }

        #region 公共属性

        public string OrderNumber {
            get { return _orderNumber; }
            set { _orderNumber = value; }
        }

        #endregion

		protected void SaveButton_Click(object sender, EventArgs e)
		{
			// The controls are disabled at once, so the page rendered after saving offers no
			// second submit.
			this.saveButton.Enabled = false;
			this.tradeStatusDropDownList.Enabled = false;
			TradeRecord tradeRecord = TradeRecords.GetTradeRecord(this.OrderNumber);
			// The selected item value is parsed to an int and cast back to TradeStatus, the
			// reverse of the values built in BindData.
			tradeRecord.TradeStatus = (TradeStatus)int.Parse(this.tradeStatusDropDownList.SelectedValue);
			// 处理交易日志
			string tradeLog = "<br />" + System.DateTime.Now.ToString() + " 设置交易状态为："+tradeRecord.TradeStatusName+"操作用户："+HttpUtility.HtmlEncode(wlContext.User.DisplayName);
			// The status is parsed again from the list and passed by order number; the loaded
			// tradeRecord object is not itself saved here.
			TradeRecords.SetTradeStatus(this.OrderNumber,(TradeStatus)int.Parse(this.tradeStatusDropDownList.SelectedValue),tradeLog);
			
			this.statusMessage.Visible = true;
			this.statusMessage.MessageType = StatusMessageType.Success;
			this.statusMessage.Text = "交易状态设置成功";

		}

		protected void DeleteButton_Click(object sender, EventArgs e)
		{
			// All action controls are disabled, since the record they act on has been deleted.
			this.saveButton.Enabled = false;
			this.tradeStatusDropDownList.Enabled = false;
			this.deleteButton.Enabled = false;
			TradeRecords.DeleteTradeRecord(this.OrderNumber);
			this.statusMessage.Visible = true;
			this.statusMessage.MessageType = StatusMessageType.Success;
			this.statusMessage.Text = "交易记录（" + HttpUtility.HtmlEncode(this.OrderNumber) + ")状态设置成功";
		}
	}
}
