-- 论坛：版块、版主、主题和帖子（SqlForumDataProvider 调用的存储过程）
-- Forums: the sections, their moderators, threads and posts, and the stored procedures that
-- SqlForumDataProvider calls. A thread's DisplayOrder is -1 deleted, 0 normal, 1 sticky; a
-- section's ForumType 0 normal, 100 announcements; ApplicationType 13 (ForumApplication) marks
-- the forums' attachments and permissions.

create table if not exists dbo.wl_ForumSections (
    SectionID              serial primary key,
    ParentID               int not null default 0,
    ParentIDList           varchar(256) not null default '0',
    Depth                  int not null default 0,
    GroupID                int not null default 0,
    ClubID                 int not null default 0,
    SectionName            varchar(512) not null default '',
    Description            varchar(2000) not null default '',
    ForumType              int not null default 0,
    SortOrder              int not null default 0,
    IsActive               int not null default 1,
    IsSearchable           int not null default 1,
    EnableAnonymousPosting int not null default 0,
    InheriteModerator      int not null default 1,
    CreateDate             timestamp not null default now(),
    TotalThreads           int not null default 0,
    TotalPosts             int not null default 0,
    MostRecentPostDate     timestamp,
    MostRecentPostAuthor   varchar(256) not null default '',
    MostRecentPostAuthorID int not null default 0,
    MostRecentThreadID     int not null default 0,
    MostRecentPostID       int not null default 0,
    MostRecentPostSubject  varchar(512) not null default '',
    PropertyNames          text not null default '',
    PropertyValues         text not null default ''
);
create index if not exists ix_wl_ForumSections_Club on dbo.wl_ForumSections (ClubID);

create table if not exists dbo.wl_ForumModerators (
    SectionID int not null references dbo.wl_ForumSections on delete cascade,
    UserID    int not null references dbo.wl_Users on delete cascade,
    primary key (SectionID, UserID)
);

create table if not exists dbo.wl_ForumThreads (
    ThreadID               serial primary key,
    SectionID              int not null references dbo.wl_ForumSections on delete cascade,
    ClubID                 int not null default 0,
    PostID                 int not null default 0,
    UserID                 int not null,
    Author                 varchar(256) not null default '',
    PostDate               timestamp not null default now(),
    LastRepliedDate        timestamp not null default now(),
    IsApproved             int not null default 1,
    IsLocked               int not null default 0,
    IsEssential            int not null default 0,
    DisplayOrder           int not null default 0,
    StickyDate             timestamp not null default now(),
    ThreadStatus           int not null default 0,
    HitTimes               int not null default 0,
    ReplyCount             int not null default 0,
    RssViewTimes           int not null default 0,
    RatingSum              int not null default 0,
    TotalRatings           int not null default 0,
    MostRecentPostAuthor   varchar(256) not null default '',
    MostRecentPostAuthorID int not null default 0,
    MostRecentPostID       int not null default 0
);
create index if not exists ix_wl_ForumThreads_Section on dbo.wl_ForumThreads (SectionID, DisplayOrder);

create table if not exists dbo.wl_ForumPosts (
    PostID          serial primary key,
    ThreadID        int not null references dbo.wl_ForumThreads on delete cascade,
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
    PropertyNames   text not null default '',
    PropertyValues  text not null default ''
);
create index if not exists ix_wl_ForumPosts_Thread on dbo.wl_ForumPosts (ThreadID, ParentID);

-- 版块和它的子版块数、所属圈子的列 A section with its count of children and its club's columns
create or replace view dbo.wl_ForumSectionsView as
    select S.*, (select count(*)::int from dbo.wl_ForumSections C where C.ParentID = S.SectionID) as ChildCount,
        coalesce(B.ClubName, '') as ClubName, coalesce(B.DomainName, '') as DomainName,
        coalesce(B.ForumGroupOption, 0) as ForumGroupOption, coalesce(B.Secrecy, 0) as Secrecy
    from dbo.wl_ForumSections S left join dbo.wl_Clubs B on B.ClubID = S.ClubID;

-- 版块的版主：直接的版主，和继承版主时上级版块的（Inherited 为1）
-- A section's moderators: its own, and when it inherits them its ancestors' (Inherited 1).
create or replace function dbo.wl_forumsection_moderators(p_sectionids int[])
returns table (SectionID int, UserID int, Inherited int, UserName varchar, CommonName varchar, NickName varchar)
language sql stable as $$
    select S.SectionID, M.UserID, (M.SectionID <> S.SectionID)::int, U.UserName, U.NickName, U.NickName
    from dbo.wl_ForumSections S
    join dbo.wl_ForumModerators M on M.SectionID = S.SectionID
        or (S.InheriteModerator = 1 and M.SectionID::text = any(string_to_array(S.ParentIDList, ',')))
    join dbo.wl_Users U on U.UserID = M.UserID
    where S.SectionID = any(p_sectionids)
    order by S.SectionID, U.UserName;
$$;

-- 主题：主题、第一帖的列、第一个附件和同一版块中的前后主题
-- A thread: the thread, its first post's columns, its first attachment, and the threads before
-- and after it in its section.
create or replace view dbo.wl_ForumThreadsView as
    select T.*, P.Subject, P.Body, P.PostType, P.PostMediaType, P.UserHostAddress, P.PropertyNames, P.PropertyValues,
        (select A.FileName from dbo.wl_PostAttachments A where A.PostID = T.PostID and A.ApplicationType = 13
         order by A.AttachmentID limit 1) as AttachmentFilename,
        coalesce((select max(X.ThreadID) from dbo.wl_ForumThreads X where X.SectionID = T.SectionID and X.ThreadID < T.ThreadID and X.DisplayOrder >= 0), 0) as PrevThreadID,
        coalesce((select min(X.ThreadID) from dbo.wl_ForumThreads X where X.SectionID = T.SectionID and X.ThreadID > T.ThreadID and X.DisplayOrder >= 0), 0) as NextThreadID
    from dbo.wl_ForumThreads T join dbo.wl_ForumPosts P on P.PostID = T.PostID;

-- 帖子和它的第一个附件 A post with its first attachment
create or replace view dbo.wl_ForumPostsView as
    select P.*, (select A.FileName from dbo.wl_PostAttachments A where A.PostID = P.PostID and A.ApplicationType = 13
                 order by A.AttachmentID limit 1) as AttachmentFilename
    from dbo.wl_ForumPosts P;

-- 主题的回复数、最后回复 A thread's reply count and last reply
create or replace function dbo.wl_forumthread_updatestatistics(p_threadid int) returns void language sql as $$
    update dbo.wl_ForumThreads T set
        ReplyCount = (select count(*) from dbo.wl_ForumPosts P where P.ThreadID = T.ThreadID and P.ParentID > 0 and P.IsApproved = 1),
        LastRepliedDate = coalesce((select max(P.PostDate) from dbo.wl_ForumPosts P where P.ThreadID = T.ThreadID and P.ParentID > 0 and P.IsApproved = 1), T.PostDate),
        MostRecentPostID = coalesce(L.PostID, T.PostID), MostRecentPostAuthor = coalesce(L.Author, T.Author),
        MostRecentPostAuthorID = coalesce(L.UserID, T.UserID)
    from (select null::int as dummy) D
    left join lateral (select P.PostID, P.Author, P.UserID from dbo.wl_ForumPosts P
        where P.ThreadID = p_threadid and P.IsApproved = 1 order by P.PostDate desc, P.PostID desc limit 1) L on true
    where T.ThreadID = p_threadid;
$$;

-- 版块的主题数、帖子数、最新帖子；所属圈子的帖子数
-- A section's thread and post counts and latest post; its club's post count.
create or replace function dbo.wl_forumsection_updatestatistics(p_sectionid int) returns void language sql as $$
    update dbo.wl_ForumSections S set
        TotalThreads = (select count(*) from dbo.wl_ForumThreads T where T.SectionID = S.SectionID and T.IsApproved = 1 and T.DisplayOrder >= 0),
        TotalPosts = (select count(*) from dbo.wl_ForumPosts P where P.SectionID = S.SectionID and P.IsApproved = 1),
        MostRecentPostDate = L.PostDate, MostRecentPostAuthor = coalesce(L.Author, ''), MostRecentPostAuthorID = coalesce(L.UserID, 0),
        MostRecentThreadID = coalesce(L.ThreadID, 0), MostRecentPostID = coalesce(L.PostID, 0), MostRecentPostSubject = coalesce(L.Subject, '')
    from (select null::int as dummy) D
    left join lateral (select P.PostID, P.ThreadID, P.Author, P.UserID, P.Subject, P.PostDate from dbo.wl_ForumPosts P
        where P.SectionID = p_sectionid and P.IsApproved = 1 order by P.PostDate desc, P.PostID desc limit 1) L on true
    where S.SectionID = p_sectionid;
    update dbo.wl_Clubs C set PostCount = (select count(*) from dbo.wl_ForumPosts P join dbo.wl_ForumSections S on S.SectionID = P.SectionID
        where S.ClubID = C.ClubID and P.IsApproved = 1)
    where C.ClubID = (select S.ClubID from dbo.wl_ForumSections S where S.SectionID = p_sectionid);
$$;

-- wl_ForumSection_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a section;
-- its own moderators are the users that the given ImmediateModeratorsSQL selects
create or replace function dbo.wl_forumsection_createupdatedelete(p_action int, inout p_sectionid int,
    p_parentidlist text default '0', p_depth int default 0, p_sectionname text default '', p_description text default '',
    p_isactive boolean default true, p_issearchable boolean default true, p_enableanonymousposting boolean default false,
    p_parentid int default 0, p_groupid int default 0, p_clubid int default 0, p_forumtype int default 0,
    p_sortorder int default 0, p_immediatemoderatorssql text default '', p_inheritemoderator boolean default true,
    p_propertynames text default '', p_propertyvalues text default '')
language plpgsql set search_path = dbo, public as $$
begin
    if p_action = 2 then
        delete from dbo.wl_PostAttachments A where A.SectionID = p_sectionid and A.ApplicationType = 13;
        delete from dbo.wl_SectionPermissions P where P.SectionID = p_sectionid and P.ApplicationType = 13;
        delete from dbo.wl_ForumSections S where S.SectionID = p_sectionid;
        return;
    end if;
    if p_action = 0 then
        insert into dbo.wl_ForumSections (ParentIDList, Depth, SectionName, Description, IsActive, IsSearchable,
            EnableAnonymousPosting, ParentID, GroupID, ClubID, ForumType, SortOrder, InheriteModerator, PropertyNames, PropertyValues)
        values (coalesce(p_parentidlist, '0'), p_depth, coalesce(p_sectionname, ''), coalesce(p_description, ''), p_isactive::int,
            p_issearchable::int, p_enableanonymousposting::int, p_parentid, p_groupid, p_clubid, p_forumtype, p_sortorder,
            p_inheritemoderator::int, coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning SectionID into p_sectionid;
    else
        update dbo.wl_ForumSections S set ParentIDList = coalesce(p_parentidlist, '0'), Depth = p_depth,
            SectionName = coalesce(p_sectionname, ''), Description = coalesce(p_description, ''), IsActive = p_isactive::int,
            IsSearchable = p_issearchable::int, EnableAnonymousPosting = p_enableanonymousposting::int, ParentID = p_parentid,
            GroupID = p_groupid, ClubID = p_clubid, ForumType = p_forumtype, SortOrder = p_sortorder,
            InheriteModerator = p_inheritemoderator::int, PropertyNames = coalesce(p_propertynames, ''),
            PropertyValues = coalesce(p_propertyvalues, '')
        where S.SectionID = p_sectionid;
        delete from dbo.wl_ForumModerators M where M.SectionID = p_sectionid;
    end if;
    if coalesce(p_immediatemoderatorssql, '') <> '' then
        execute 'insert into dbo.wl_ForumModerators (SectionID, UserID) select distinct $1, M.UserID from ('
            || dbo.tsql(p_immediatemoderatorssql) || ') M' using p_sectionid;
    end if;
end $$;

-- wl_ForumSection_Get: the section, then its moderators
create or replace function dbo.wl_forumsection_get(p_sectionid int)
returns setof refcursor language plpgsql as $$
declare
    sections refcursor := 'sections';
    moderators refcursor := 'moderators';
begin
    open sections for select * from dbo.wl_ForumSectionsView V where V.SectionID = p_sectionid;
    return next sections;
    open moderators for select * from dbo.wl_forumsection_moderators(array[p_sectionid]);
    return next moderators;
end $$;

-- wl_ForumSections_GetByClubID: the club's sections (0: those of no club), then their moderators
create or replace function dbo.wl_forumsections_getbyclubid(p_clubid int)
returns setof refcursor language plpgsql as $$
declare
    sections refcursor := 'sections';
    moderators refcursor := 'moderators';
begin
    open sections for select * from dbo.wl_ForumSectionsView V where V.ClubID = p_clubid order by V.Depth, V.SortOrder, V.SectionID;
    return next sections;
    open moderators for select * from dbo.wl_forumsection_moderators(array(select S.SectionID from dbo.wl_ForumSections S where S.ClubID = p_clubid));
    return next moderators;
end $$;

-- wl_ForumSections_GetChildForums: the section's children, active ones (ActiveStatus 1), others
-- (0) or all (-1), then their moderators
create or replace function dbo.wl_forumsections_getchildforums(p_parentforumid int, p_activestatus int)
returns setof refcursor language plpgsql as $$
declare
    sections refcursor := 'sections';
    moderators refcursor := 'moderators';
    ids int[];
begin
    ids := array(select S.SectionID from dbo.wl_ForumSections S
        where S.ParentID = p_parentforumid and (p_activestatus < 0 or S.IsActive = p_activestatus));
    open sections for select * from dbo.wl_ForumSectionsView V where V.SectionID = any(ids) order by V.SortOrder, V.SectionID;
    return next sections;
    open moderators for select * from dbo.wl_forumsection_moderators(ids);
    return next moderators;
end $$;

-- wl_ForumThread_CreateUpdate: creates (Action 0) a thread with its first post, or updates (1)
-- the thread's state and its first post
create or replace function dbo.wl_forumthread_createupdate(p_action int, p_updatesectionstatistics boolean,
    p_enableuserstatistics boolean, inout p_postid int, inout p_threadid int, p_sectionid int default 0, p_clubid int default 0,
    p_userid int default 0, p_author text default '', p_subject text default '', p_body text default '',
    p_propertynames text default '', p_propertyvalues text default '', p_posttype int default 0, p_postmediatype int default 0,
    p_userhostaddress text default '', p_isapproved boolean default true, p_islocked boolean default false,
    p_displayorder int default 0, p_stickydate timestamp default null, p_threadstatus int default 0)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_ForumThreads (SectionID, ClubID, UserID, Author, IsApproved, IsLocked, DisplayOrder, StickyDate,
            ThreadStatus, MostRecentPostAuthor, MostRecentPostAuthorID)
        values (p_sectionid, p_clubid, p_userid, coalesce(p_author, ''), p_isapproved::int, p_islocked::int, p_displayorder,
            coalesce(p_stickydate, now()), p_threadstatus, coalesce(p_author, ''), p_userid)
        returning ThreadID into p_threadid;
        insert into dbo.wl_ForumPosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, PostType, PostMediaType,
            IsApproved, UserHostAddress, PropertyNames, PropertyValues)
        values (p_threadid, 0, p_sectionid, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''), coalesce(p_body, ''),
            p_posttype, p_postmediatype, p_isapproved::int, coalesce(p_userhostaddress, ''), coalesce(p_propertynames, ''),
            coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
        update dbo.wl_ForumThreads set PostID = p_postid, MostRecentPostID = p_postid where ThreadID = p_threadid;
    else
        update dbo.wl_ForumThreads set IsApproved = p_isapproved::int, IsLocked = p_islocked::int, DisplayOrder = p_displayorder,
            StickyDate = coalesce(p_stickydate, StickyDate), ThreadStatus = p_threadstatus
        where ThreadID = p_threadid;
        update dbo.wl_ForumPosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''), PostMediaType = p_postmediatype,
            IsApproved = p_isapproved::int, PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid;
        select T.SectionID into p_sectionid from dbo.wl_ForumThreads T where T.ThreadID = p_threadid;
    end if;
    if p_updatesectionstatistics then
        perform dbo.wl_forumsection_updatestatistics(p_sectionid);
    end if;
end $$;

-- wl_ForumPost_CreateUpdate: creates (Action 0) a reply in its parent's thread, or updates (1) a
-- post's subject, body and attributes
create or replace function dbo.wl_forumpost_createupdate(p_action int, p_updatesectionstatistics boolean, inout p_postid int,
    p_parentid int default 0, p_userid int default 0, p_author text default '', p_subject text default '', p_body text default '',
    p_propertynames text default '', p_propertyvalues text default '', p_posttype int default 0, p_postmediatype int default 0,
    p_userhostaddress text default '', p_isapproved boolean default true)
language plpgsql as $$
declare
    post dbo.wl_ForumPosts;
begin
    if p_action = 0 then
        select * into post from dbo.wl_ForumPosts P where P.PostID = p_parentid;
        if not found then
            raise exception 'The post % that is replied to does not exist', p_parentid;
        end if;
        insert into dbo.wl_ForumPosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, PostType, PostMediaType,
            IsApproved, UserHostAddress, PropertyNames, PropertyValues)
        values (post.ThreadID, p_parentid, post.SectionID, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''),
            coalesce(p_body, ''), p_posttype, p_postmediatype, p_isapproved::int, coalesce(p_userhostaddress, ''),
            coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
    else
        update dbo.wl_ForumPosts P set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''), PostMediaType = p_postmediatype,
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where P.PostID = p_postid returning * into post;
    end if;
    perform dbo.wl_forumthread_updatestatistics(post.ThreadID);
    if p_updatesectionstatistics then
        perform dbo.wl_forumsection_updatestatistics(post.SectionID);
    end if;
end $$;

-- wl_ForumPost_Delete: deletes a reply, or a first post with its thread and replies
create or replace function dbo.wl_forumpost_delete(p_postid int) returns void language plpgsql as $$
declare
    post dbo.wl_ForumPosts;
begin
    select * into post from dbo.wl_ForumPosts P where P.PostID = p_postid;
    if not found then
        return;
    end if;
    if post.ParentID = 0 then
        delete from dbo.wl_ForumThreads T where T.ThreadID = post.ThreadID;
    else
        delete from dbo.wl_ForumPosts P where P.PostID = p_postid;
        perform dbo.wl_forumthread_updatestatistics(post.ThreadID);
    end if;
    perform dbo.wl_forumsection_updatestatistics(post.SectionID);
end $$;

-- wl_ForumPost_Approve: approves a post, and a first post's thread
create or replace function dbo.wl_forumpost_approve(p_postid int) returns void language plpgsql as $$
declare
    post dbo.wl_ForumPosts;
begin
    update dbo.wl_ForumPosts P set IsApproved = 1 where P.PostID = p_postid returning * into post;
    if found then
        update dbo.wl_ForumThreads T set IsApproved = 1 where T.PostID = p_postid;
        perform dbo.wl_forumthread_updatestatistics(post.ThreadID);
        perform dbo.wl_forumsection_updatestatistics(post.SectionID);
    end if;
end $$;

-- wl_ForumPost_Get: a post
create or replace function dbo.wl_forumpost_get(p_postid int)
returns setof dbo.wl_ForumPostsView language sql stable as $$
    select * from dbo.wl_ForumPostsView V where V.PostID = p_postid;
$$;

-- wl_ForumThread_Get: a thread
create or replace function dbo.wl_forumthread_get(p_threadid int)
returns setof dbo.wl_ForumThreadsView language sql stable as $$
    select * from dbo.wl_ForumThreadsView V where V.ThreadID = p_threadid;
$$;

-- wl_ForumThread_GetByPostID: the thread of a post
create or replace function dbo.wl_forumthread_getbypostid(p_postid int)
returns setof dbo.wl_ForumThreadsView language sql stable as $$
    select V.* from dbo.wl_ForumThreadsView V join dbo.wl_ForumPosts P on P.ThreadID = V.ThreadID where P.PostID = p_postid;
$$;

-- wl_ForumThread_Move: moves a thread with its posts to another section (and that section's club)
create or replace function dbo.wl_forumthread_move(p_threadid int, p_movetosectionid int) returns void language plpgsql as $$
declare
    fromsectionid int;
begin
    select T.SectionID into fromsectionid from dbo.wl_ForumThreads T where T.ThreadID = p_threadid;
    update dbo.wl_ForumThreads T set SectionID = p_movetosectionid,
        ClubID = (select S.ClubID from dbo.wl_ForumSections S where S.SectionID = p_movetosectionid)
    where T.ThreadID = p_threadid;
    update dbo.wl_ForumPosts P set SectionID = p_movetosectionid where P.ThreadID = p_threadid;
    update dbo.wl_PostAttachments A set SectionID = p_movetosectionid
    where A.ApplicationType = 13 and A.PostID in (select P.PostID from dbo.wl_ForumPosts P where P.ThreadID = p_threadid);
    perform dbo.wl_forumsection_updatestatistics(fromsectionid);
    perform dbo.wl_forumsection_updatestatistics(p_movetosectionid);
end $$;

-- wl_ForumThread_SetEssential: marks the thread essential (1) or not (0)
create or replace function dbo.wl_forumthread_setessential(p_threadid int, p_isessential int) returns void language sql as $$
    update dbo.wl_ForumThreads set IsEssential = p_isessential where ThreadID = p_threadid;
$$;

-- wl_ForumThread_UpdateStatus: sets the thread's status (ThreadStatus)
create or replace function dbo.wl_forumthread_updatestatus(p_threadid int, p_status int) returns void language sql as $$
    update dbo.wl_ForumThreads set ThreadStatus = p_status where ThreadID = p_threadid;
$$;

-- wl_ForumThreads_GetSet: a page of the threads whose ThreadIDs the given T-SQL selects
create or replace function dbo.wl_forumthreads_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out threads refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open threads for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_ForumThreadsView V on V.ThreadID = I.id order by I.n;
end $$;

-- wl_ForumPosts_GetPostSet: the thread, then a page of its replies whose PostIDs the given T-SQL
-- selects
create or replace function dbo.wl_forumposts_getpostset(p_threadid int, p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out thread refcursor, out replies refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open thread for select * from dbo.wl_ForumThreadsView V where V.ThreadID = p_threadid;
    open replies for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_ForumPostsView V on V.PostID = I.id order by I.n;
end $$;
