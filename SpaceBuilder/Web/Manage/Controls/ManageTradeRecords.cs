/*
 * Renders the admin list of trade records, filtered by payment type and trade status group. OnInit
 * picks a default skin and caches the context. OnLoad then reads PayType and TradeStatusGroup from
 * the query string, and replaces the field defaults only with values above zero; it binds on the
 * first request. BindData builds a manager TradeQuery from those two properties and the pager's
 * page index, sets the heading for the pay type and fills the repeater, and ItemDataBound fills
 * each row. The four filter buttons never rebind: each redirects to a URL carrying the current pay
 * type and a status group, so the following GET does the binding.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using TunyNet;
using TunyNet.Utils;
using TunyNet.Web;
using TunyNet.Web.UI;
using TunyNet.Data;
using TunyNet.Data.Utils;

using SpaceBuilder;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;

using SpaceBuilder.Pay.Account;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 显示交易记录管理控件,负责显示交易记录管理界面
    /// </summary>
    public class ManageTradeRecords : ManageBaseControl
    {
       	//交易组
        private TradeStatusGroup tradeStatusGroup = TradeStatusGroup.All;
        //支付方式(默认支付宝)
        private PayType payType = PayType.Alipay;

        /// <summary>
        /// 系统上下文
        /// </summary>
        private SBContext wlContext;

        #region 控件属性声明

        /// <summary>
        /// 页面标题
        /// </summary>
        private Literal pageTitle;

        /// <summary>
        /// 工具条Table
        /// </summary>
        private HtmlTable toolbarTable;

        /// <summary>
        /// 全部 Button
        /// </summary>
        private LinkButton allTradeButton;

        /// <summary>
        /// 待付款 Button
        /// </summary>
        private LinkButton underwayTradeButton;

        /// <summary>
        /// 交易成功 Button
        /// </summary>
        private LinkButton finishedTradeButton;

        /// <summary>
        /// 交易关闭 Button
        /// </summary>
        private LinkButton closedTradeButton;

        /// <summary>
        /// 交易记录列表
        /// </summary>
        private Repeater tradeRecordsRepeater;

        /// <summary>
        /// 分页器
        /// </summary>
        private Pager pager;

    	#endregion


        #region 重载该控件的方法，指定自己的Skin 并指定 Web 访问权限

        /// <summary>
        /// 访问权限控制
        /// </summary>
        protected override void Authorize()
        {
            //执行基类的检查
            base.Authorize();

            //管理权限
            if ( !(SBContext.Current.User.IsMemberAdministrator || SBContext.Current.User.IsAdministrator))
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermissionPage );

        }

        /// <summary>
        /// 重载OnInit方法,初始化Skin
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // 如果没有指定使用那个 Skin
            // 则指定本控件的默认 Skin
            if (SkinName == null)
            {
                // The default skin applies only when the hosting markup has not set SkinName; a
                // value given there is kept.
                SkinName = "Trades/Skin-ManageTradeRecords.ascx";
            }

            //系统上下文
            wlContext = SBContext.Current;
            
            // The context is cached before the base runs because OnLoad reads the query string
            // through wlContext.
            base.OnInit(e);
        }

        #endregion

        /// <summary>
        /// 响应Load事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // A query value of 0 or below, including the default 0 when the key is absent, leaves
            // the property unchanged, so a bare URL lists Alipay trades in the All group. The
            // value is read twice, once to test and once to cast, and any positive integer is
            // cast, even one that matches no enum member.
            if (wlContext.GetIntFromQueryString("PayType",0) > 0)
                PayType = (PayType)wlContext.GetIntFromQueryString("PayType", 0);
            
            // If the All button's -1 arrives here as the TradeStatusGroup value, it fails the
            // above-zero test and the group stays at its All default.
            if (wlContext.GetIntFromQueryString("TradeStatusGroup", 0) > 0)
                TradeStatusGroup = (TradeStatusGroup)wlContext.GetIntFromQueryString("TradeStatusGroup", 0);


            //绑定数据
            if ( ! Page.IsPostBack )
            {
                // Binding happens only on first requests. Postbacks come from the filter buttons,
                // which redirect and end the response, so the list is rebuilt on the following
                // GET.
                DataBind();

            }
        }

        /// <summary>
        /// 绑定数据组件
        /// </summary>
        public override void DataBind()
        {
            // Base binding runs first; BindData then queries the trade records and binds the
            // repeater itself.
            base.DataBind();

            //绑定数据
            BindData();
        }

    	/// <summary>
        /// 链接本类控件与设计文件(.aspx)中控件
        /// </summary>
        protected override void AttachChildControls() 
        {
            //页面标题
            pageTitle = FindControl("PageTitle") as Literal;


            //工具条table
            toolbarTable = FindControl("ToolbarTable") as HtmlTable;


            //全部Button
            allTradeButton = FindControl("AllTradeButton") as LinkButton;
            // The buttons and repeater are dereferenced right after lookup, so the skin must
            // contain controls with these IDs and types.
            allTradeButton.Click += new EventHandler(AllTradeButton_Click);

            //待付款 Button
            underwayTradeButton = FindControl("UnderwayTradeButton") as LinkButton;
            underwayTradeButton.Click += new EventHandler(UnderwayTradeButton_Click);

            //交易成功 Button
            finishedTradeButton = FindControl("FinishedTradeButton") as LinkButton;
            finishedTradeButton.Click += new EventHandler(FinishedTradeButton_Click);

            //交易关闭 Button
            closedTradeButton = FindControl("ClosedTradeButton") as LinkButton;
            closedTradeButton.Click += new EventHandler(ClosedTradeButton_Click);


            //交易记录列表
            tradeRecordsRepeater = FindControl("TradeRecordsRepeater") as Repeater;
            // Row contents are filled item by item in TradeRecordsRepeater_ItemDataBound.
            tradeRecordsRepeater.ItemDataBound += new RepeaterItemEventHandler(TradeRecordsRepeater_ItemDataBound);


            //分页器
            pager = FindControl("Pager") as Pager;

        }

        #region 绑定数据


        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // The status filter toolbar is hidden only for the ALL pay type combined with the
            // Underway group, which is the view titled 需处理的交易 below.
            if ((PayType == PayType.ALL) && TradeStatusGroup==TradeStatusGroup.Underway)
            {
                toolbarTable.Visible = false;
            }

            TradeQuery query = new TradeQuery();
            // IsManager marks this as an administrator listing. PageSize is left at TradeQuery's
            // default and is copied to the pager after the fetch.
            query.IsManager = true;

            query.PayType = PayType;
            query.TradeStatusGroup = TradeStatusGroup;
            // The pager's current index chooses which page of records is fetched.
            query.PageIndex = pager.PageIndex;

            #region 设置分页标题

            // The heading goes both to the skin's Literal, when present, and to the page title.
            // There is no default branch, so any other pay type leaves both unchanged.
            switch (PayType)
            {
                case PayType.ALL:
                    if (pageTitle != null)
                        pageTitle.Text = "需处理的交易";

                    SetPageTitle("需处理的交易");

                    break;
                case PayType.InSite:
                    if (pageTitle != null)
                        pageTitle.Text = "站内交易";

                    SetPageTitle("站内交易");

                    break;

                case PayType.Alipay:
                    if (pageTitle != null)
                        pageTitle.Text = "支付宝交易";

                    SetPageTitle("支付宝交易");

                    break;
                case PayType.Pal:
                    if (pageTitle != null)
                        pageTitle.Text = "贝宝交易";

                    SetPageTitle("贝宝交易");

                    break;
            }


            #endregion

            // The result holds one page of Records plus TotalRecords for all matches; the pager
            // needs the total and the page size to work out its page count.
            PagingDataSet<TradeRecord> records = TradeRecords.GetTradeRecords(query);

            pager.TotalRecords = records.TotalRecords;
            pager.PageSize = query.PageSize;

            tradeRecordsRepeater.DataSource = records.Records;
            tradeRecordsRepeater.DataBind();
        }

        #endregion

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TradeRecordsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            // Header, footer and separator rows carry no data item, so only item and alternating
            // rows are filled.
            if ( e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem )
            {
                TradeRecord record = e.Item.DataItem as TradeRecord;
                // Rows whose data item is not a TradeRecord are left as the skin renders them.
                if ( record != null )
                {

                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
                    if (selector != null)
                    {
                        // The order number is written as the checkbox's value attribute, so a
                        // checked row can be matched to its order.
                        selector.Attributes["value"] = record.OrderNumber;
                    }

                    //订单编号
                    HyperLink orderNumber = e.Item.FindControl( "OrderNumber" ) as HyperLink;
                    if ( orderNumber != null )
                    {
                        orderNumber.Text = record.OrderNumber;
                        // The order number link and the view button point to the same
                        // ShowTradeRecord URL, and both open in a new window.
                        orderNumber.NavigateUrl = ManagerUrls.Instance().ShowTradeRecord(record.OrderNumber);
                        orderNumber.Attributes["target"] = "_blank";
                    }

                    //交易类型
                    Literal tradeType = e.Item.FindControl("TradeType") as Literal;
                    if ( tradeType != null ) 
                        tradeType.Text = record.TradeTypeName;


                     // 图片
                    Image payTypeImage = e.Item.FindControl("PayTypeImage") as Image;
                    if (payTypeImage != null)
                    {
                        // Only Alipay and InSite have an icon. Every other pay type, Pal included,
                        // falls to default and hides the image.
                        switch (record.PayType)
                        {
                            case PayType.Alipay:
                
                                payTypeImage.ImageUrl = "~/App_Themes/Default/Images/CommonIcons/icon_alipay16.gif";
                                payTypeImage.ToolTip = "通过支付宝支付";
                                break;
                            case PayType.InSite:
                                payTypeImage.ImageUrl = "~/App_Themes/Default/Images/CommonIcons/icon_PayInSite.gif";
                                payTypeImage.ToolTip = "采用站内余额支付";
                                break;
                            default:
                                payTypeImage.Visible = false;
                                break;
                        }

                    }


                    HyperLink tradeToUser = e.Item.FindControl("TradeToUser") as HyperLink;
                    if (tradeToUser!=null)
                    {
                        // The buyer is preferred, and the seller is shown only when the buyer ID
                        // is 0. When both IDs are 0, the link keeps the text and URL the skin gave
                        // it.
                        if (record.BuyerUserID != 0)
                        {
                            tradeToUser.Text = record.Buyer;
                            tradeToUser.NavigateUrl = UserUrls.Instance().UserChannelHome(record.BuyerUserID, UserDomainMenuType.Blog);
                            tradeToUser.Attributes["target"] = "_blank";
                        }
                        else if ( record.SellerUserID != 0 )
                        {
                            tradeToUser.Text = record.Seller;
                            tradeToUser.NavigateUrl = UserUrls.Instance().UserChannelHome(record.SellerUserID, UserDomainMenuType.Blog);
                            tradeToUser.Attributes["target"] = "_blank";
                        } 
                    }


                    //标题
                    HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
                    if ( subject != null )
                    {
                        // The list shows the subject trimmed to 16 while the tooltip keeps the
                        // full text.
                        subject.Text = StringUtils.Trim( record.Subject, 16 );
                        subject.ToolTip = record.Subject;
                    }

                    //交易金额
                    Literal tradeSum = e.Item.FindControl("TradeSum") as Literal;
                    if ( tradeSum != null )
                        tradeSum.Text = record.TradeSum.ToString();

                    //交易状态
                    Literal tradeStatus = e.Item.FindControl("TradeStatus") as Literal;
                    if ( tradeStatus != null )
                        tradeStatus.Text = record.TradeStatusName;

                    Literal createDate = e.Item.FindControl("CreateDate") as Literal;
                    if (createDate != null)
                        createDate.Text = Formatter.FormatDate(record.CreateDate);

                    // The pay link appears only for goods purchases still waiting for the buyer to
                    // pay; for other rows its visibility stays as the skin set it. Its URL comes
                    // from TradeRecords.ResolvePayUrl for this record.
                    if (record.TradeStatus == TradeStatus.WaitBuyerPay && record.TradeType==TradeType.BuyGoods)
                    {
                        HyperLink payButton = e.Item.FindControl("PayButton") as HyperLink;
                        if (payButton != null)
                        {
                            payButton.Visible = true;
                            payButton.NavigateUrl = TradeRecords.ResolvePayUrl(record);
                            payButton.ToolTip ="如果该账单还没有在支付宝付款，请点击此处开始付款";
                            payButton.Attributes["target"] = "_blank";
                        }
                    }

                    HyperLink viewButton = e.Item.FindControl("ViewButton") as HyperLink;
                    if (viewButton != null)
                    {
                        viewButton.NavigateUrl = ManagerUrls.Instance().ShowTradeRecord(record.OrderNumber);
                        viewButton.Attributes["target"] = "_blank";
                    }
                }
            }
        }


        /// <summary>
        /// 显示全部交易 Button(点击)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void AllTradeButton_Click(object sender, EventArgs e)
        {
            // The current pay type is kept while the status group changes, so switching status
            // never loses the pay type filter.
            string url = ManagerUrls.Instance().ManageTradeRecords((Int32)PayType, -1);

            // Redirect with endResponse true stops this request, so nothing is rebound on the
            // postback itself.
            Context.Response.Redirect(url, true);
        }

        /// <summary>
        /// 显示待付款 Button(点击)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void UnderwayTradeButton_Click(object sender, EventArgs e)
        {
            // Each status button builds the same URL as AllTradeButton_Click, but with its own
            // TradeStatusGroup value.
            string url = ManagerUrls.Instance().ManageTradeRecords((Int32)PayType, (Int32)TradeStatusGroup.Underway);

            Context.Response.Redirect(url, true);
        }

        /// <summary>
        /// 显示交易成功 Button(点击)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void FinishedTradeButton_Click(object sender, EventArgs e)
        {
            string url = ManagerUrls.Instance().ManageTradeRecords((Int32)PayType, (Int32)TradeStatusGroup.Finished);

            Context.Response.Redirect(url, true);
        }

        /// <summary>
        /// 显示交易关闭 Button(点击)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ClosedTradeButton_Click(object sender, EventArgs e)
        {
            string url = ManagerUrls.Instance().ManageTradeRecords((Int32)PayType, (Int32)TradeStatusGroup.Closed);

            Context.Response.Redirect(url, true); 
        }

        /// <summary>
        /// 交易组
        /// </summary>
        public TradeStatusGroup TradeStatusGroup
        {
            // Starts as All through the field initializer; OnLoad may overwrite it before BindData
            // reads it.
            get { return tradeStatusGroup; }
            set { tradeStatusGroup = value; }
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        public PayType PayType
        {
            // Starts as Alipay. The filter buttons put it back into their redirect URLs, so the
            // pay type survives a status change.
            get { return payType; }
            set { payType = value; }
        }

    }
}
