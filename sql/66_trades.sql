-- 交易记录：站内保存的交易（付款由支付服务完成，见 stubs/PayGateway）
-- Trade records: the trades the site keeps; payment is the payment services' (see stubs/PayGateway).

create table if not exists dbo.wl_TradeRecords (
    TradeID           serial primary key,
    OrderNumber       varchar(32) not null unique,
    TradeType         int not null default 1,
    Subject           varchar(256) not null default '',
    Body              text not null default '',
    TradeSum          numeric(12, 2) not null default 0,
    PayType           int not null default 2,
    TradeStatus       int not null default 1,
    SellerUserID      int not null default 0,
    Seller            varchar(64) not null default '',
    SellerPayAccount  varchar(256) not null default '',
    BuyerUserID       int not null default 0,
    Buyer             varchar(64) not null default '',
    BuyerPayAccount   varchar(256) not null default '',
    PayLog            text not null default '',
    CreateDate        timestamp not null default clock_timestamp()
);

-- wl_TradeRecord_Create: a new trade record; its order number is the date and the record's number
create or replace function dbo.wl_traderecord_create(p_tradetype int, p_subject text, p_body text, p_tradesum numeric,
    p_paytype int, p_tradestatus int, p_selleruserid int, p_seller text, p_sellerpayaccount text, p_buyeruserid int,
    p_buyer text, p_buyerpayaccount text, p_paylog text default '', out p_ordernumber text)
language plpgsql as $$
declare
    id int := nextval(pg_get_serial_sequence('dbo.wl_TradeRecords', 'tradeid'));
begin
    p_ordernumber := to_char(now(), 'YYYYMMDD') || lpad(id::text, 8, '0');
    insert into dbo.wl_TradeRecords (TradeID, OrderNumber, TradeType, Subject, Body, TradeSum, PayType, TradeStatus,
        SellerUserID, Seller, SellerPayAccount, BuyerUserID, Buyer, BuyerPayAccount, PayLog)
    values (id, p_ordernumber, p_tradetype, coalesce(p_subject, ''), coalesce(p_body, ''), p_tradesum, p_paytype, p_tradestatus,
        p_selleruserid, coalesce(p_seller, ''), coalesce(p_sellerpayaccount, ''), p_buyeruserid, coalesce(p_buyer, ''),
        coalesce(p_buyerpayaccount, ''), coalesce(p_paylog, ''));
end $$;

-- wl_TradeRecord_Get: the trade record with this order number
create or replace function dbo.wl_traderecord_get(p_ordernumber text)
returns setof dbo.wl_TradeRecords language sql stable as $$
    select * from dbo.wl_TradeRecords where OrderNumber = p_ordernumber;
$$;

-- wl_TradeRecords_GetSet: a page of the trade records, the latest first: of the user as buyer or
-- seller (UserID above 0), the payment type (PayType 0 any) and the status group
-- (TradeStatusGroup: 0 any, 1 under way = statuses 1-3, 2 done = 4, 3 closed = 5 and 6)
create or replace function dbo.wl_traderecords_getset(p_userid int, p_paytype int, p_tradestatusgroup int,
    p_pageindex int default 0, p_pagesize int default 20, out p_totalrecords int, out records refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select T.TradeID from dbo.wl_TradeRecords T
        where (p_userid <= 0 or T.BuyerUserID = p_userid or T.SellerUserID = p_userid)
          and (p_paytype <= 0 or T.PayType = p_paytype)
          and (p_tradestatusgroup <= 0
               or (p_tradestatusgroup = 1 and T.TradeStatus in (1, 2, 3))
               or (p_tradestatusgroup = 2 and T.TradeStatus = 4)
               or (p_tradestatusgroup = 3 and T.TradeStatus in (5, 6)))
        order by T.CreateDate desc, T.TradeID desc) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open records for select T.* from unnest(ids) with ordinality I(id, n) join dbo.wl_TradeRecords T on T.TradeID = I.id order by I.n;
end $$;

-- wl_TradeRecord_SetStatus: a trade's status, with TradeLog added to the end of its log
create or replace function dbo.wl_traderecord_setstatus(p_ordernumber text, p_tradestatus int, p_tradelog text default '')
returns void language sql as $$
    update dbo.wl_TradeRecords set TradeStatus = p_tradestatus, PayLog = PayLog || coalesce(p_tradelog, '')
    where OrderNumber = p_ordernumber;
$$;

-- wl_TradeRecord_Delete: deletes a trade record
create or replace function dbo.wl_traderecord_delete(p_ordernumber text) returns void language sql as $$
    delete from dbo.wl_TradeRecords where OrderNumber = p_ordernumber;
$$;
