-- 活动：活动、活动的回复和活动类别（SqlEventDataProvider 调用的存储过程）
-- Events: the events, their replies and their categories, and the stored procedures that
-- SqlEventDataProvider calls. Values are those of SpaceBuilder.Events.Components: Status
-- (EventStatus) 0 waiting for approval, 1 published, 5 cancelled, 7 deleted, 9 finished;
-- SecrecyType 0 public, 1 needs approval, 2 private, 3 a club's; ReplyType 0 the event's own
-- text, 1 sign-up, 2 message, 3 photo; ReplyStatus 0 waiting, 1 approved, 2 not approved.

create table if not exists dbo.wl_EventCategories (
    CategoryID   serial primary key,
    ParentID     int not null default 0,
    CategoryName varchar(256) not null,
    DisplayOrder int not null default 0
);

create table if not exists dbo.wl_EventThreads (
    EventID          serial primary key,
    PostID           int not null default 0,
    UserID           int not null,
    Sponsor          varchar(64) not null default '',
    EventName        varchar(256) not null default '',
    CategoryID       int not null default 0,
    AreaID           int not null default 0,
    ClubID           int not null default 0,
    SecrecyType      int not null default 0,
    Status           int not null default 1,
    StartTime        timestamp not null default now(),
    EndTime          timestamp not null default now(),
    SignEndTime      timestamp not null default now(),
    MemberCountLimit int not null default 0,
    AllowPartner     int not null default 1,
    LogoUrl          varchar(256) not null default '',
    IsEssential      int not null default 0,
    MemberCount      int not null default 0,
    ReplyCount       int not null default 0,
    TotalViews       int not null default 0,
    Points           int not null default 0,
    PublishDate      timestamp not null default now(),
    LastUpdatedDate  timestamp not null default now()
);

create table if not exists dbo.wl_EventPosts (
    PostID             serial primary key,
    EventID            int not null references dbo.wl_EventThreads on delete cascade,
    ReplyType          int not null default 2,
    ReplyStatus        int not null default 1,
    ReplierUserID      int not null default 0,
    Replier            varchar(64) not null default '',
    Body               text not null default '',
    Gender             int not null default 0,
    OtherActorCount    int not null default 0,
    LinkTel            varchar(64) not null default '',
    Email              varchar(256) not null default '',
    Address            varchar(256) not null default '',
    Charge             varchar(256) not null default '',
    ClubName           varchar(256) not null default '',
    AttachmentFileName varchar(256) not null default '',
    CreateDate         timestamp not null default now(),
    UpdateDate         timestamp not null default now()
);
create index if not exists ix_wl_EventPosts_Event on dbo.wl_EventPosts (EventID, ReplyType);

-- 活动和它本身的内容 An event with its own text
create or replace view dbo.wl_EventThreadsView as
    select T.*, P.ReplyType, P.ReplyStatus, P.ReplierUserID, P.Replier, P.Body, P.Gender, P.OtherActorCount, P.LinkTel,
        P.Email, P.Address, P.Charge, P.ClubName, P.AttachmentFileName, P.CreateDate, P.UpdateDate
    from dbo.wl_EventThreads T join dbo.wl_EventPosts P on P.PostID = T.PostID;

-- 回复和它所属活动的名称 Replies with their event's name
create or replace view dbo.wl_EventPostsView as
    select P.*, T.EventName from dbo.wl_EventPosts P join dbo.wl_EventThreads T on T.EventID = P.EventID;

-- 类别树：深度（根类别为1）和排序路径 The tree of categories: depth (1 for the roots) and sort path
create or replace view dbo.wl_EventCategoriesTree as
    with recursive T(CategoryID, Depth, Path) as (
        select C.CategoryID, 1, array[C.DisplayOrder, C.CategoryID] from dbo.wl_EventCategories C where C.ParentID = 0
        union all
        select C.CategoryID, T.Depth + 1, T.Path || array[C.DisplayOrder, C.CategoryID]
        from dbo.wl_EventCategories C join T on C.ParentID = T.CategoryID
    )
    select * from T;

create or replace function dbo.wl_eventcategory_subtree(p_categoryid int) returns setof int language sql stable as $$
    with recursive S(CategoryID) as (
        select p_categoryid
        union all
        select C.CategoryID from dbo.wl_EventCategories C join S on C.ParentID = S.CategoryID
    )
    select CategoryID from S;
$$;

-- 活动的报名数（已批准的）、回复数和最后更新时间；圈子的活动数
-- An event's counts of approved sign-ups and of replies, and its last update; its club's count of
-- events.
create or replace function dbo.wl_eventthread_updatestatistics(p_eventid int) returns void language sql as $$
    update dbo.wl_EventThreads T set
        MemberCount = (select count(*) from dbo.wl_EventPosts P where P.EventID = T.EventID and P.ReplyType = 1 and P.ReplyStatus = 1),
        ReplyCount = (select count(*) from dbo.wl_EventPosts P where P.EventID = T.EventID and P.ReplyType > 0),
        LastUpdatedDate = now()
    where T.EventID = p_eventid;
$$;

create or replace function dbo.wl_club_updateeventcount(p_clubid int) returns void language sql as $$
    update dbo.wl_Clubs C set EventCount = (select count(*) from dbo.wl_EventThreads T where T.ClubID = C.ClubID)
    where C.ClubID = p_clubid;
$$;

-- wl_EventThread_CreateUpdateDelete: creates (Action 0) an event with its own text, updates it
-- (1) or deletes it with its replies (2)
create or replace function dbo.wl_eventthread_createupdatedelete(p_action int, inout p_eventid int, inout p_postid int,
    p_userid int default 0, p_sponsor text default '', p_eventname text default '', p_categoryid int default 0,
    p_areaid int default 0, p_clubid int default 0, p_secrecytype int default 0, p_status int default 1,
    p_starttime timestamp default now(), p_endtime timestamp default now(), p_signendtime timestamp default now(),
    p_membercountlimit int default 0, p_allowpartner boolean default true, p_logourl text default '', p_body text default '',
    p_address text default '', p_charge text default '', p_email text default '', p_linktel text default '',
    p_clubname text default '')
language plpgsql as $$
declare
    oldclubid int;
begin
    select T.ClubID into oldclubid from dbo.wl_EventThreads T where T.EventID = p_eventid;
    if p_action = 0 then
        insert into dbo.wl_EventThreads (UserID, Sponsor, EventName, CategoryID, AreaID, ClubID, SecrecyType, Status,
            StartTime, EndTime, SignEndTime, MemberCountLimit, AllowPartner, LogoUrl)
        values (p_userid, coalesce(p_sponsor, ''), coalesce(p_eventname, ''), p_categoryid, p_areaid, p_clubid, p_secrecytype,
            p_status, p_starttime, p_endtime, p_signendtime, p_membercountlimit, p_allowpartner::int, coalesce(p_logourl, ''))
        returning EventID into p_eventid;
        insert into dbo.wl_EventPosts (EventID, ReplyType, ReplyStatus, ReplierUserID, Replier, Body, Address, Charge, Email, LinkTel, ClubName)
        values (p_eventid, 0, 1, p_userid, coalesce(p_sponsor, ''), coalesce(p_body, ''), coalesce(p_address, ''),
            coalesce(p_charge, ''), coalesce(p_email, ''), coalesce(p_linktel, ''), coalesce(p_clubname, ''))
        returning PostID into p_postid;
        update dbo.wl_EventThreads set PostID = p_postid where EventID = p_eventid;
    elsif p_action = 1 then
        update dbo.wl_EventThreads set EventName = coalesce(p_eventname, ''), CategoryID = p_categoryid, AreaID = p_areaid,
            ClubID = p_clubid, SecrecyType = p_secrecytype, Status = p_status, StartTime = p_starttime, EndTime = p_endtime,
            SignEndTime = p_signendtime, MemberCountLimit = p_membercountlimit, AllowPartner = p_allowpartner::int,
            LogoUrl = coalesce(p_logourl, ''), LastUpdatedDate = now()
        where EventID = p_eventid;
        update dbo.wl_EventPosts P set Body = coalesce(p_body, ''), Address = coalesce(p_address, ''), Charge = coalesce(p_charge, ''),
            Email = coalesce(p_email, ''), LinkTel = coalesce(p_linktel, ''), ClubName = coalesce(p_clubname, ''), UpdateDate = now()
        where P.EventID = p_eventid and P.ReplyType = 0;
    else
        delete from dbo.wl_EventThreads where EventID = p_eventid;
    end if;
    perform dbo.wl_club_updateeventcount(oldclubid) where oldclubid > 0;
    perform dbo.wl_club_updateeventcount(p_clubid) where p_action <> 2 and p_clubid > 0;
end $$;

-- wl_EventThread_Get: the event with its own text, then all its replies
create or replace function dbo.wl_eventthread_get(p_eventid int)
returns setof refcursor language plpgsql as $$
declare
    thread refcursor := 'thread';
    replies refcursor := 'replies';
begin
    open thread for select * from dbo.wl_EventThreadsView V where V.EventID = p_eventid;
    return next thread;
    open replies for select * from dbo.wl_EventPostsView V where V.EventID = p_eventid and V.ReplyType > 0 order by V.CreateDate, V.PostID;
    return next replies;
end $$;

-- wl_EventThreads_GetSet: a page of the events that meet the conditions (-1 leaves one out; a
-- category or area takes in its children; with any status only administrators see those waiting
-- for approval), sorted by SortBy (SortEventsBy: 0 last update, 1 published, 2 members, 3 replies,
-- 4 views), SortOrder 1 descending; at most MaxRecords when above 0
create or replace function dbo.wl_eventthreads_getset(p_categoryid int, p_areaid int, p_clubid int, p_sponsoruserid int,
    p_actoruserid int, p_status int, p_secrecytype int, p_eventnamefilter text, p_isadministrator boolean, p_sortby int,
    p_sortorder int, p_pageindex int, p_pagesize int, p_maxrecords int, out p_totalrecords int, out events refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select T.EventID from dbo.wl_EventThreads T
        where (p_categoryid <= 0 or T.CategoryID in (select dbo.wl_eventcategory_subtree(p_categoryid)))
          and (p_areaid <= 0 or T.AreaID in (select dbo.wl_area_subtree(p_areaid)))
          and (p_clubid <= 0 or T.ClubID = p_clubid)
          and (p_sponsoruserid <= 0 or T.UserID = p_sponsoruserid)
          and (p_actoruserid <= 0 or exists (select 1 from dbo.wl_EventPosts P where P.EventID = T.EventID and P.ReplierUserID = p_actoruserid and P.ReplyType = 1 and P.ReplyStatus = 1))
          and (case when p_status >= 0 then T.Status = p_status else p_isadministrator or T.Status <> 0 end)
          and (p_secrecytype < 0 or T.SecrecyType = p_secrecytype)
          and (coalesce(p_eventnamefilter, '') = '' or strpos(lower(T.EventName), lower(p_eventnamefilter)) > 0)
        order by
            (case when p_sortorder = 1 then -1 else 1 end) * (case p_sortby
                when 1 then extract(epoch from T.PublishDate)
                when 2 then T.MemberCount when 3 then T.ReplyCount when 4 then T.TotalViews
                else extract(epoch from T.LastUpdatedDate) end),
            (case when p_sortorder = 1 then -T.EventID else T.EventID end)
        limit case when p_maxrecords > 0 then p_maxrecords end) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := ids[p_pageindex * p_pagesize + 1 : (p_pageindex + 1) * p_pagesize];
    open events for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_EventThreadsView V on V.EventID = I.id order by I.n;
end $$;

-- wl_EventThread_SetEssential: marks the event essential, or takes the mark off
create or replace function dbo.wl_eventthread_setessential(p_eventid int, p_isessential boolean) returns void language sql as $$
    update dbo.wl_EventThreads set IsEssential = p_isessential::int where EventID = p_eventid;
$$;

-- wl_EventPost_Create: stores a reply
create or replace function dbo.wl_eventpost_create(p_eventid int, p_replytype int, p_replystatus int, p_replieruserid int,
    p_replier text, p_body text, p_gender int, p_otheractorcount int, p_linktel text, p_email text, p_address text,
    p_attachmentfilename text, out p_postid int)
language plpgsql as $$
begin
    insert into dbo.wl_EventPosts (EventID, ReplyType, ReplyStatus, ReplierUserID, Replier, Body, Gender, OtherActorCount,
        LinkTel, Email, Address, AttachmentFileName)
    values (p_eventid, p_replytype, p_replystatus, p_replieruserid, coalesce(p_replier, ''), coalesce(p_body, ''), p_gender,
        p_otheractorcount, coalesce(p_linktel, ''), coalesce(p_email, ''), coalesce(p_address, ''), coalesce(p_attachmentfilename, ''))
    returning PostID into p_postid;
    perform dbo.wl_eventthread_updatestatistics(p_eventid);
end $$;

-- wl_EventPost_Delete: deletes a reply (never the event's own text)
create or replace function dbo.wl_eventpost_delete(p_eventid int, p_postid int) returns void language plpgsql as $$
begin
    delete from dbo.wl_EventPosts where EventID = p_eventid and PostID = p_postid and ReplyType > 0;
    perform dbo.wl_eventthread_updatestatistics(p_eventid);
end $$;

-- wl_EventPost_SetStatus: sets the status of a reply of the type
create or replace function dbo.wl_eventpost_setstatus(p_eventid int, p_postid int, p_replytype int, p_replystatus int)
returns void language plpgsql as $$
begin
    update dbo.wl_EventPosts set ReplyStatus = p_replystatus, UpdateDate = now()
    where EventID = p_eventid and PostID = p_postid and ReplyType = p_replytype;
    perform dbo.wl_eventthread_updatestatistics(p_eventid);
end $$;

-- wl_EventPosts_GetSet: a page of the approved replies of the type, of the event (-1 any), by
-- their last update, SortOrder 1 descending; at most MaxRecords when above 0
create or replace function dbo.wl_eventposts_getset(p_eventid int, p_replytype int, p_sortorder int, p_pageindex int,
    p_pagesize int, p_maxrecords int, out p_totalrecords int, out posts refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select P.PostID from dbo.wl_EventPosts P
        where (p_eventid <= 0 or P.EventID = p_eventid) and P.ReplyType = p_replytype and P.ReplyStatus = 1
        order by (case when p_sortorder = 1 then -1 else 1 end) * extract(epoch from P.UpdateDate),
            (case when p_sortorder = 1 then -P.PostID else P.PostID end)
        limit case when p_maxrecords > 0 then p_maxrecords end) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := ids[p_pageindex * p_pagesize + 1 : (p_pageindex + 1) * p_pagesize];
    open posts for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_EventPostsView V on V.PostID = I.id order by I.n;
end $$;

-- wl_EventCategory_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a category
-- with its children; Status 1 and nothing deleted while events remain in them
create or replace function dbo.wl_eventcategory_createupdatedelete(p_action int, inout p_categoryid int, out p_status int,
    p_parentid int default 0, p_categoryname text default '', p_displayorder int default 0)
language plpgsql as $$
begin
    p_status := 0;
    if p_action = 0 then
        insert into dbo.wl_EventCategories (ParentID, CategoryName, DisplayOrder)
        values (coalesce(p_parentid, 0), coalesce(p_categoryname, ''), coalesce(p_displayorder, 0))
        returning CategoryID into p_categoryid;
    elsif p_action = 1 then
        update dbo.wl_EventCategories set ParentID = coalesce(p_parentid, 0), CategoryName = coalesce(p_categoryname, ''),
            DisplayOrder = coalesce(p_displayorder, 0)
        where CategoryID = p_categoryid;
    elsif exists (select 1 from dbo.wl_EventThreads T where T.CategoryID in (select dbo.wl_eventcategory_subtree(p_categoryid))) then
        p_status := 1;
    else
        delete from dbo.wl_EventCategories where CategoryID in (select dbo.wl_eventcategory_subtree(p_categoryid));
    end if;
end $$;

-- wl_EventCategories_Get: all the categories in tree order, with the published and finished
-- events in each and its children, and the published ones alone
create or replace function dbo.wl_eventcategories_get()
returns table (CategoryID int, ParentID int, CategoryName varchar, Depth int, DisplayOrder int, CumulateCount int,
    CumulatePublishedCount int)
language sql stable as $$
    select C.CategoryID, C.ParentID, C.CategoryName, T.Depth, C.DisplayOrder,
        (select count(*)::int from dbo.wl_EventThreads E where E.Status in (1, 9) and E.CategoryID in (select dbo.wl_eventcategory_subtree(C.CategoryID))),
        (select count(*)::int from dbo.wl_EventThreads E where E.Status = 1 and E.CategoryID in (select dbo.wl_eventcategory_subtree(C.CategoryID)))
    from dbo.wl_EventCategories C join dbo.wl_EventCategoriesTree T on T.CategoryID = C.CategoryID
    order by T.Path;
$$;
