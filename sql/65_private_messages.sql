-- 短消息：消息（第一帖的发件人和收件人）、帖子、收件箱和发件箱；-101 为系统，-102 为客服（后台）
-- Private messages: the messages (the first post's sender and receiver), their posts, the
-- inboxes and the outboxes; user -101 is the system, -102 the site's service (the console).

create table if not exists dbo.wl_PrivateMessages (
    ThreadID          serial primary key,
    MessageType       int not null default 4,
    SenderUserID      int not null,
    Sender            varchar(64) not null default '',
    ReceiverUserID    int not null,
    Receiver          varchar(64) not null default '',
    Subject           varchar(256) not null default '',
    RelativeItemID    int not null default 0,
    RelativeItemName  varchar(256) not null default '',
    PostDate          timestamp not null default now()
);

create table if not exists dbo.wl_PrivateMessagePosts (
    PostID        serial primary key,
    ThreadID      int not null references dbo.wl_PrivateMessages on delete cascade,
    ParentPostID  int not null default 0,
    UserID        int not null,
    Author        varchar(64) not null default '',
    Subject       varchar(256) not null default '',
    Body          text not null default '',
    PostDate      timestamp not null default clock_timestamp()
);

create table if not exists dbo.wl_PrivateMessageInbox (
    UserID    int not null,
    ThreadID  int not null references dbo.wl_PrivateMessages on delete cascade,
    IsRead    int not null default 0,
    primary key (UserID, ThreadID)
);

create table if not exists dbo.wl_PrivateMessageOutbox (
    UserID    int not null,
    ThreadID  int not null references dbo.wl_PrivateMessages on delete cascade,
    primary key (UserID, ThreadID)
);

-- wl_PrivateMessage_Create: a new message and its first post, into the receiver's inbox
-- (unread) and the sender's outbox
create or replace function dbo.wl_privatemessage_create(p_messagetype int, p_senderuserid int, p_sender text,
    p_receiveruserid int, p_receiver text, p_subject text, p_body text, p_relativeitemid int default 0,
    p_relativeitemname text default '', out p_threadid int, out p_postid int)
language plpgsql as $$
begin
    insert into dbo.wl_PrivateMessages (MessageType, SenderUserID, Sender, ReceiverUserID, Receiver, Subject, RelativeItemID, RelativeItemName)
    values (p_messagetype, p_senderuserid, coalesce(p_sender, ''), p_receiveruserid, coalesce(p_receiver, ''), coalesce(p_subject, ''),
            coalesce(p_relativeitemid, 0), coalesce(p_relativeitemname, ''))
    returning ThreadID into p_threadid;
    insert into dbo.wl_PrivateMessagePosts (ThreadID, ParentPostID, UserID, Author, Subject, Body)
    values (p_threadid, 0, p_senderuserid, coalesce(p_sender, ''), coalesce(p_subject, ''), coalesce(p_body, ''))
    returning PostID into p_postid;
    insert into dbo.wl_PrivateMessageInbox (UserID, ThreadID) values (p_receiveruserid, p_threadid);
    insert into dbo.wl_PrivateMessageOutbox (UserID, ThreadID) values (p_senderuserid, p_threadid);
end $$;

-- wl_PrivateMessage_Reply: a reply, back into the other side's inbox (unread) and into the
-- replier's outbox
create or replace function dbo.wl_privatemessage_reply(p_threadid int, p_parentpostid int, p_userid int, p_author text,
    p_subject text, p_body text, out p_postid int)
language plpgsql as $$
declare
    other int;
begin
    select case when M.SenderUserID = p_userid then M.ReceiverUserID else M.SenderUserID end into other
    from dbo.wl_PrivateMessages M where M.ThreadID = p_threadid;
    insert into dbo.wl_PrivateMessagePosts (ThreadID, ParentPostID, UserID, Author, Subject, Body)
    values (p_threadid, coalesce(p_parentpostid, 0), p_userid, coalesce(p_author, ''), coalesce(p_subject, ''), coalesce(p_body, ''))
    returning PostID into p_postid;
    insert into dbo.wl_PrivateMessageInbox (UserID, ThreadID, IsRead) values (other, p_threadid, 0)
    on conflict (UserID, ThreadID) do update set IsRead = 0;
    insert into dbo.wl_PrivateMessageOutbox (UserID, ThreadID) values (p_userid, p_threadid) on conflict do nothing;
end $$;

-- wl_PrivateMessage_Get: the message with its first post's ID and body, then its replies in time
-- order
create or replace function dbo.wl_privatemessage_get(p_threadid int, out message refcursor, out replies refcursor)
language plpgsql as $$
begin
    open message for
        select M.*, P.PostID, P.Body from dbo.wl_PrivateMessages M
        join dbo.wl_PrivateMessagePosts P on P.ThreadID = M.ThreadID and P.ParentPostID = 0
        where M.ThreadID = p_threadid
        order by P.PostID limit 1;
    open replies for
        select P.* from dbo.wl_PrivateMessagePosts P
        where P.ThreadID = p_threadid and P.PostID <> (select min(F.PostID) from dbo.wl_PrivateMessagePosts F where F.ThreadID = p_threadid)
        order by P.PostDate, P.PostID;
end $$;

-- wl_PrivateMessages_GetBox: a page of the user's inbox (Inbox) or outbox, the latest post
-- first, with the other side of each message
create or replace function dbo.wl_privatemessages_getbox(p_userid int, p_inbox boolean, p_pageindex int default 0,
    p_pagesize int default 20, out p_totalrecords int, out items refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select B.ThreadID from (
            select I.ThreadID from dbo.wl_PrivateMessageInbox I where p_inbox and I.UserID = p_userid
            union all
            select O.ThreadID from dbo.wl_PrivateMessageOutbox O where not p_inbox and O.UserID = p_userid) B
        order by (select max(P.PostID) from dbo.wl_PrivateMessagePosts P where P.ThreadID = B.ThreadID) desc) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open items for
        select M.ThreadID, M.MessageType,
            case when M.SenderUserID = p_userid then M.ReceiverUserID else M.SenderUserID end as OtherUserID,
            case when M.SenderUserID = p_userid then M.Receiver else M.Sender end as Other,
            L.Subject as MostRecentPostSubject, L.Body as MostRecentPostBody, L.PostDate as MostRecentPostDate,
            coalesce(I.IsRead, 1) as IsRead
        from unnest(ids) with ordinality X(id, n)
        join dbo.wl_PrivateMessages M on M.ThreadID = X.id
        join lateral (select P.* from dbo.wl_PrivateMessagePosts P where P.ThreadID = M.ThreadID order by P.PostID desc limit 1) L on true
        left join dbo.wl_PrivateMessageInbox I on I.ThreadID = M.ThreadID and I.UserID = p_userid
        order by X.n;
end $$;

-- wl_PrivateMessages_GetNoReadCount: how many messages in the user's inbox are unread
create or replace function dbo.wl_privatemessages_getnoreadcount(p_userid int, out p_count int) language sql stable as $$
    select count(*)::int from dbo.wl_PrivateMessageInbox where UserID = p_userid and IsRead = 0;
$$;

-- wl_PrivateMessage_SetReadFlag: marks a message of the user's inbox read or unread
create or replace function dbo.wl_privatemessage_setreadflag(p_userid int, p_threadid int, p_isread boolean)
returns void language sql as $$
    update dbo.wl_PrivateMessageInbox set IsRead = p_isread::int where UserID = p_userid and ThreadID = p_threadid;
$$;

-- wl_PrivateMessage_DeleteFromBox: takes a message out of the user's inbox (Inbox) or outbox;
-- a message in no box any more is deleted
create or replace function dbo.wl_privatemessage_deletefrombox(p_userid int, p_threadid int, p_inbox boolean)
returns void language plpgsql as $$
begin
    if p_inbox then
        delete from dbo.wl_PrivateMessageInbox where UserID = p_userid and ThreadID = p_threadid;
    else
        delete from dbo.wl_PrivateMessageOutbox where UserID = p_userid and ThreadID = p_threadid;
    end if;
    delete from dbo.wl_PrivateMessages M where M.ThreadID = p_threadid
        and not exists (select 1 from dbo.wl_PrivateMessageInbox I where I.ThreadID = p_threadid)
        and not exists (select 1 from dbo.wl_PrivateMessageOutbox O where O.ThreadID = p_threadid);
end $$;
