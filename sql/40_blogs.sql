-- 博客：博客、文章和评论（SqlBlogDataProvider 调用的存储过程）
-- Weblogs: the weblogs, their articles and comments, and the stored procedures that
-- SqlBlogDataProvider calls. Flags are int columns (1 or 0), as bit columns in SQL Server.

create table if not exists dbo.wl_BlogSections (
    SectionID              serial primary key,
    ApplicationKey         varchar(256) not null,
    SectionName            varchar(512) not null default '',
    Description            varchar(2000) not null default '',
    IsActive               int not null default 1,
    IsSearchable           int not null default 1,
    EnableAnonymousPosting int not null default 0,
    CreateDate             timestamp not null default now(),
    MostRecentPostDate     timestamp,
    PostCount              int not null default 0,
    CommentCount           int not null default 0,
    Points                 int not null default 0,
    HitTimes               int not null default 0,
    WeekHitTimes           int not null default 0,
    PropertyNames          text not null default '',
    PropertyValues         text not null default ''
);
create unique index if not exists ix_wl_BlogSections_Key on dbo.wl_BlogSections (lower(ApplicationKey));

create table if not exists dbo.wl_BlogThreads (
    ThreadID        serial primary key,
    SectionID       int not null references dbo.wl_BlogSections on delete cascade,
    PostID          int not null default 0,
    UserID          int not null,
    Author          varchar(256) not null default '',
    PostDate        timestamp not null default now(),
    LastRepliedDate timestamp not null default now(),
    IsPublic        int not null default 1,
    IsLocked        int not null default 0,
    IsSticky        int not null default 0,
    StickyDate      timestamp not null default now(),
    HitTimes        int not null default 0,
    ReplyCount      int not null default 0,
    RssViewTimes    int not null default 0,
    RatingSum       int not null default 0,
    TotalRatings    int not null default 0,
    PostConfig      int not null default 0
);

create table if not exists dbo.wl_BlogPosts (
    PostID          serial primary key,
    ThreadID        int not null references dbo.wl_BlogThreads on delete cascade,
    ParentID        int not null default 0,
    SectionID       int not null,
    UserID          int not null,
    Author          varchar(256) not null default '',
    Subject         varchar(512) not null default '',
    Body            text not null default '',
    PostType        int not null default 0,
    PostMediaType   int not null default 0,
    IsApproved      int not null default 1,
    UserHostAddress varchar(64) not null default '',
    PostDate        timestamp not null default now(),
    TitleUrl        varchar(256) not null default '',
    Excerpt         varchar(500) not null default '',
    PropertyNames   text not null default '',
    PropertyValues  text not null default ''
);
create index if not exists ix_wl_BlogPosts_Thread on dbo.wl_BlogPosts (ThreadID, ParentID);

-- 文章：主题和它的第一帖 An article: its thread with its first post
create or replace view dbo.wl_BlogThreadsView as
    select T.ThreadID, T.SectionID, T.PostID, T.UserID, T.Author, T.PostDate, T.LastRepliedDate, T.IsPublic,
        T.IsLocked, T.IsSticky, T.StickyDate, T.HitTimes, T.ReplyCount, T.RssViewTimes, T.RatingSum,
        T.TotalRatings, T.PostConfig, P.Subject, P.Body, P.PostType, P.PostMediaType, P.IsApproved,
        P.UserHostAddress, P.Excerpt, P.TitleUrl, P.PropertyNames, P.PropertyValues,
        (select A.FileName from dbo.wl_PostAttachments A where A.PostID = T.PostID and A.ApplicationType = 1
         order by A.AttachmentID limit 1) as AttachmentFilename
    from dbo.wl_BlogThreads T join dbo.wl_BlogPosts P on P.PostID = T.PostID;

-- 博客的文章数、评论数和最近发表时间 A weblog's article and comment counts and latest post date
create or replace function dbo.wl_blogsection_updatestatistics(p_sectionid int) returns void language sql as $$
    update dbo.wl_BlogSections S set
        PostCount = (select count(*) from dbo.wl_BlogPosts P where P.SectionID = S.SectionID and P.ParentID = 0 and P.IsApproved = 1),
        CommentCount = (select count(*) from dbo.wl_BlogPosts P where P.SectionID = S.SectionID and P.ParentID > 0 and P.IsApproved = 1),
        MostRecentPostDate = (select max(P.PostDate) from dbo.wl_BlogPosts P where P.SectionID = S.SectionID and P.ParentID = 0)
    where S.SectionID = p_sectionid;
$$;

-- 文章的回复数和最后回复时间 An article's reply count and last reply date
create or replace function dbo.wl_blogthread_updatestatistics(p_threadid int) returns void language sql as $$
    update dbo.wl_BlogThreads T set
        ReplyCount = (select count(*) from dbo.wl_BlogPosts P where P.ThreadID = T.ThreadID and P.ParentID > 0 and P.IsApproved = 1),
        LastRepliedDate = coalesce((select max(P.PostDate) from dbo.wl_BlogPosts P where P.ThreadID = T.ThreadID and P.ParentID > 0), T.PostDate)
    where T.ThreadID = p_threadid;
$$;

-- wl_BlogSection_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a weblog
create or replace function dbo.wl_blogsection_createupdatedelete(p_action int, inout p_sectionid int,
    p_applicationkey text default null, p_sectionname text default null, p_description text default null,
    p_isactive boolean default null, p_issearchable boolean default null, p_enableanonymousposting boolean default null,
    p_propertynames text default null, p_propertyvalues text default null)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_BlogSections (ApplicationKey, SectionName, Description, IsActive, IsSearchable,
            EnableAnonymousPosting, PropertyNames, PropertyValues)
        values (p_applicationkey, coalesce(p_sectionname, ''), coalesce(p_description, ''), p_isactive::int,
            p_issearchable::int, p_enableanonymousposting::int, coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning SectionID into p_sectionid;
    elsif p_action = 1 then
        update dbo.wl_BlogSections set ApplicationKey = p_applicationkey, SectionName = coalesce(p_sectionname, ''),
            Description = coalesce(p_description, ''), IsActive = p_isactive::int, IsSearchable = p_issearchable::int,
            EnableAnonymousPosting = p_enableanonymousposting::int, PropertyNames = coalesce(p_propertynames, ''),
            PropertyValues = coalesce(p_propertyvalues, '')
        where SectionID = p_sectionid;
    elsif p_action = 2 then
        delete from dbo.wl_PostAttachments where SectionID = p_sectionid and ApplicationType = 1;
        delete from dbo.wl_SectionPermissions where SectionID = p_sectionid and ApplicationType = 1;
        delete from dbo.wl_BlogSections where SectionID = p_sectionid;
    end if;
end $$;

-- wl_BlogSection_Get: a weblog by its ApplicationKey or its SectionID
create or replace function dbo.wl_blogsection_get(p_applicationkey text default null, p_sectionid int default null)
returns setof dbo.wl_BlogSections language sql stable as $$
    select * from dbo.wl_BlogSections
    where (p_sectionid is not null and SectionID = p_sectionid)
       or (p_sectionid is null and lower(ApplicationKey) = lower(p_applicationkey));
$$;

-- wl_BlogSections_GetSet: a page of the weblogs that the given T-SQL selects
create or replace function dbo.wl_blogsections_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out sections refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open sections for select S.* from unnest(ids) with ordinality I(id, n) join dbo.wl_BlogSections S on S.SectionID = I.id order by I.n;
end $$;

-- wl_BlogThread_CreateUpdate: creates (Action 0) or updates (1) an article: its thread and first post
create or replace function dbo.wl_blogthread_createupdate(p_action int, p_updatesectionstatistics boolean,
    p_enableuserstatistics boolean, inout p_postid int, inout p_threadid int, p_sectionid int, p_userid int,
    p_author text, p_subject text, p_body text, p_isapproved boolean, p_propertynames text, p_propertyvalues text,
    p_posttype int, p_userhostaddress text, p_excerpt text, p_titleurl text, p_postconfig int, p_ispublic boolean,
    p_islocked boolean, p_issticky boolean, p_stickydate timestamp)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_BlogThreads (SectionID, UserID, Author, IsPublic, IsLocked, IsSticky, StickyDate, PostConfig)
        values (p_sectionid, p_userid, coalesce(p_author, ''), p_ispublic::int, p_islocked::int, p_issticky::int,
            coalesce(p_stickydate, now()), p_postconfig)
        returning ThreadID into p_threadid;
        insert into dbo.wl_BlogPosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, PostType,
            IsApproved, UserHostAddress, TitleUrl, Excerpt, PropertyNames, PropertyValues)
        values (p_threadid, 0, p_sectionid, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''), coalesce(p_body, ''),
            p_posttype, p_isapproved::int, coalesce(p_userhostaddress, ''), coalesce(p_titleurl, ''), coalesce(p_excerpt, ''),
            coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
        update dbo.wl_BlogThreads set PostID = p_postid where ThreadID = p_threadid;
    else
        update dbo.wl_BlogThreads set IsPublic = p_ispublic::int, IsLocked = p_islocked::int, IsSticky = p_issticky::int,
            StickyDate = coalesce(p_stickydate, StickyDate), PostConfig = p_postconfig
        where ThreadID = p_threadid;
        update dbo.wl_BlogPosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''), PostType = p_posttype,
            IsApproved = p_isapproved::int, TitleUrl = coalesce(p_titleurl, ''), Excerpt = coalesce(p_excerpt, ''),
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid;
    end if;
    if p_updatesectionstatistics then
        perform dbo.wl_blogsection_updatestatistics(p_sectionid);
    end if;
end $$;

-- wl_BlogPost_CreateUpdate: creates (Action 0) or updates (1) a comment; its thread and weblog are its parent's
create or replace function dbo.wl_blogpost_createupdate(p_action int, p_updatesectionstatistics boolean,
    inout p_postid int, p_parentid int, p_userid int, p_author text, p_subject text, p_body text,
    p_propertynames text, p_propertyvalues text, p_posttype int, p_userhostaddress text, p_isapproved boolean,
    p_titleurl text)
language plpgsql as $$
declare
    parent dbo.wl_BlogPosts;
begin
    select * into parent from dbo.wl_BlogPosts where PostID = p_parentid;
    if not found then
        raise exception 'The post % that is replied to does not exist', p_parentid;
    end if;
    if p_action = 0 then
        insert into dbo.wl_BlogPosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, PostType,
            IsApproved, UserHostAddress, TitleUrl, PropertyNames, PropertyValues)
        values (parent.ThreadID, p_parentid, parent.SectionID, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''),
            coalesce(p_body, ''), p_posttype, p_isapproved::int, coalesce(p_userhostaddress, ''), coalesce(p_titleurl, ''),
            coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
    else
        update dbo.wl_BlogPosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''), PostType = p_posttype,
            IsApproved = p_isapproved::int, TitleUrl = coalesce(p_titleurl, ''), PropertyNames = coalesce(p_propertynames, ''),
            PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid;
    end if;
    perform dbo.wl_blogthread_updatestatistics(parent.ThreadID);
    if p_updatesectionstatistics then
        perform dbo.wl_blogsection_updatestatistics(parent.SectionID);
    end if;
end $$;

-- wl_BlogPost_Delete: deletes a comment, or an article with its thread and comments
create or replace function dbo.wl_blogpost_delete(p_postid int) returns void language plpgsql as $$
declare
    post dbo.wl_BlogPosts;
begin
    select * into post from dbo.wl_BlogPosts where PostID = p_postid;
    if not found then
        return;
    end if;
    if post.ParentID = 0 then
        delete from dbo.wl_BlogThreads where ThreadID = post.ThreadID;
    else
        delete from dbo.wl_BlogPosts where PostID = p_postid;
        perform dbo.wl_blogthread_updatestatistics(post.ThreadID);
    end if;
    perform dbo.wl_blogsection_updatestatistics(post.SectionID);
end $$;

-- wl_BlogPost_Approve: approves a post or withdraws its approval
create or replace function dbo.wl_blogpost_approve(p_postid int, p_isapproved boolean) returns void language plpgsql as $$
declare
    post dbo.wl_BlogPosts;
begin
    update dbo.wl_BlogPosts set IsApproved = p_isapproved::int where PostID = p_postid returning * into post;
    if found then
        perform dbo.wl_blogthread_updatestatistics(post.ThreadID);
        perform dbo.wl_blogsection_updatestatistics(post.SectionID);
    end if;
end $$;

-- wl_BlogPost_Get: a post, only an approved one with the filter
create or replace function dbo.wl_blogpost_get(p_postid int, p_isapprovedfilter boolean)
returns setof dbo.wl_BlogPosts language sql stable as $$
    select * from dbo.wl_BlogPosts where PostID = p_postid and (not p_isapprovedfilter or IsApproved = 1);
$$;

-- 文章的标签（PostID 和标签的列）The tags of articles: the PostID and the tag's columns
create or replace function dbo.wl_blogthreads_tags(p_postids int[])
returns table (PostID int, TagID int, UserID int, TagName varchar, TagType int, ItemCount int) language sql stable as $$
    select I.ItemID, U.TagID, U.UserID, U.TagName, U.TagType, U.ItemCount
    from dbo.wl_ItemsInUserTags I join dbo.wl_UserTags U on U.TagID = I.TagID
    where I.ItemID = any(p_postids) and U.TagType = 11 order by U.TagName;
$$;

-- wl_BlogThread_GetByPostID: an article, only a public one with the filter, then its tags
create or replace function dbo.wl_blogthread_getbypostid(p_postid int, p_ispublicfilter boolean, p_includetags boolean)
returns setof refcursor language plpgsql as $$
declare
    thread refcursor := 'thread';
    tags refcursor := 'tags';
begin
    open thread for select * from dbo.wl_BlogThreadsView where PostID = p_postid and (not p_ispublicfilter or IsPublic = 1);
    return next thread;
    if p_includetags then
        open tags for select * from dbo.wl_blogthreads_tags(array[p_postid]);
        return next tags;
    end if;
end $$;

-- wl_BlogThreads_GetSet: a page of the articles whose ThreadIDs the given T-SQL selects, then their tags
create or replace function dbo.wl_blogthreads_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    p_includetags boolean, out p_totalrecords int, out threads refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open threads for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_BlogThreadsView V on V.ThreadID = I.id order by I.n;
    if p_includetags then
        open tags for select * from dbo.wl_blogthreads_tags(array(select PostID from dbo.wl_BlogThreads where ThreadID = any(ids)));
    end if;
end $$;

-- wl_BlogPosts_GetSet: a page of the comments whose PostIDs the given T-SQL selects
create or replace function dbo.wl_blogposts_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out posts refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open posts for select B.* from unnest(ids) with ordinality I(id, n) join dbo.wl_BlogPosts B on B.PostID = I.id order by I.n;
end $$;

-- wl_BlogThreads_StatByMonth: a weblog's article counts by month, or by day of one month
create or replace function dbo.wl_blogthreads_statbymonth(p_sectionid int, p_year int default null, p_month int default null)
returns table ("Year" int, "Month" int, "Day" int, "Count" int) language sql stable as $$
    select year(P.PostDate), month(P.PostDate), case when p_month is null then null else day(P.PostDate) end, count(*)::int
    from dbo.wl_BlogPosts P
    where P.SectionID = p_sectionid and P.ParentID = 0 and P.IsApproved = 1
      and (p_year is null or year(P.PostDate) = p_year) and (p_month is null or month(P.PostDate) = p_month)
    group by 1, 2, 3 order by 1 desc, 2 desc, 3;
$$;
