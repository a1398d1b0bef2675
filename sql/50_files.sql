-- 文件库：文件夹、文件、评论和文件的分类（SqlFileDataProvider 调用的存储过程）
-- File galleries: the members' folders, their files, comments and the files' categories, and the
-- stored procedures that SqlFileDataProvider calls. A file is a thread whose first post carries
-- the file (an attachment of ApplicationType 31, FileGallery); comments are its other posts.
-- Section permissions and categories are kept under ApplicationType 34 (FileManager), as the
-- provider reads them.

create table if not exists dbo.wl_FileSections (
    SectionID              serial primary key,
    ApplicationKey         varchar(256) not null,
    ParentID               int not null default 0,
    GroupID                int not null default 0,
    ClubID                 int not null default 0,
    SectionName            varchar(512) not null default '',
    Description            varchar(2000) not null default '',
    SortOrder              int not null default 0,
    IsActive               int not null default 1,
    IsSearchable           int not null default 1,
    EnableAnonymousPosting int not null default 0,
    CreateDate             timestamp not null default now(),
    MostRecentPostDate     timestamp,
    MostRecentPostAuthorID int not null default 0,
    MostRecentPostAuthor   varchar(256) not null default '',
    MostRecentPostID       int not null default 0,
    MostRecentThreadID     int not null default 0,
    MostRecentPostSubject  varchar(512) not null default '',
    TotalThreads           int not null default 0,
    TotalPosts             int not null default 0,
    PostCount              int not null default 0,
    CommentCount           int not null default 0,
    Points                 int not null default 0,
    HitTimes               int not null default 0,
    WeekHitTimes           int not null default 0,
    PropertyNames          text not null default '',
    PropertyValues         text not null default ''
);
create unique index if not exists ix_wl_FileSections_Key on dbo.wl_FileSections (lower(ApplicationKey));

create table if not exists dbo.wl_FileThreads (
    ThreadID        serial primary key,
    SectionID       int not null references dbo.wl_FileSections on delete cascade,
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
    Downloads       int not null default 0
);

create table if not exists dbo.wl_FilePosts (
    PostID          serial primary key,
    ThreadID        int not null references dbo.wl_FileThreads on delete cascade,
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
create index if not exists ix_wl_FilePosts_Thread on dbo.wl_FilePosts (ThreadID, ParentID);

create table if not exists dbo.wl_FilePostsInCategories (
    PostID     int not null references dbo.wl_FilePosts on delete cascade,
    CategoryID int not null references dbo.wl_PostCategories on delete cascade,
    primary key (PostID, CategoryID)
);

-- 文件：主题和它的第一帖，附件名为最近上传的文件名
-- A file: its thread with its first post; the attachment name is that of the latest upload
create or replace view dbo.wl_FileThreadsView as
    select T.ThreadID, T.SectionID, T.PostID, T.UserID, T.Author, T.PostDate, T.LastRepliedDate, T.IsPublic,
        T.IsLocked, T.IsSticky, T.StickyDate, T.HitTimes, T.ReplyCount, T.RssViewTimes, T.RatingSum,
        T.TotalRatings, T.Downloads, P.ParentID, P.Subject, P.Body, P.IsApproved, P.UserHostAddress,
        P.PropertyNames, P.PropertyValues,
        (select A.FileName from dbo.wl_PostAttachments A where A.PostID = T.PostID and A.ApplicationType = 31
         order by A.AttachmentID desc limit 1) as AttachmentFilename
    from dbo.wl_FileThreads T join dbo.wl_FilePosts P on P.PostID = T.PostID;

-- 文件夹的文件数、评论数和最近的帖子 A folder's file and comment counts and its latest post
create or replace function dbo.wl_filesection_updatestatistics(p_sectionid int) returns void language sql as $$
    update dbo.wl_FileSections S set
        TotalThreads = C.files, PostCount = C.files, CommentCount = C.comments, TotalPosts = C.files + C.comments,
        MostRecentPostDate = M.PostDate, MostRecentPostID = coalesce(M.PostID, 0), MostRecentThreadID = coalesce(M.ThreadID, 0),
        MostRecentPostSubject = coalesce(M.Subject, ''), MostRecentPostAuthor = coalesce(M.Author, ''),
        MostRecentPostAuthorID = coalesce(M.UserID, 0)
    from (select count(*) filter (where P.ParentID = 0)::int as files,
                 count(*) filter (where P.ParentID > 0 and P.IsApproved = 1)::int as comments
          from dbo.wl_FilePosts P where P.SectionID = p_sectionid) C
    left join lateral (select P.PostID, P.ThreadID, P.Subject, P.Author, P.UserID, P.PostDate from dbo.wl_FilePosts P
                       where P.SectionID = p_sectionid order by P.PostDate desc, P.PostID desc limit 1) M on true
    where S.SectionID = p_sectionid;
$$;

-- 文件的评论数和最后评论时间 A file's comment count and last comment date
create or replace function dbo.wl_filethread_updatestatistics(p_threadid int) returns void language sql as $$
    update dbo.wl_FileThreads T set
        ReplyCount = (select count(*) from dbo.wl_FilePosts P where P.ThreadID = T.ThreadID and P.ParentID > 0 and P.IsApproved = 1),
        LastRepliedDate = coalesce((select max(P.PostDate) from dbo.wl_FilePosts P where P.ThreadID = T.ThreadID and P.ParentID > 0), T.PostDate)
    where T.ThreadID = p_threadid;
$$;

-- 文件夹中各分类的文件数和最近的文件 The file count and latest file of each category of a folder
create or replace function dbo.wl_filecategories_updatestatistics(p_sectionid int) returns void language sql as $$
    update dbo.wl_PostCategories C set
        TotalThreads = (select count(*) from dbo.wl_FilePostsInCategories L where L.CategoryID = C.CategoryID),
        MostRecentPostDate = (select max(P.PostDate) from dbo.wl_FilePostsInCategories L
                              join dbo.wl_FilePosts P on P.PostID = L.PostID where L.CategoryID = C.CategoryID)
    where C.SectionID = p_sectionid and C.ApplicationType = 34;
$$;

-- wl_FileSection_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2, 3) a folder
create or replace function dbo.wl_filesection_createupdatedelete(p_action int, inout p_sectionid int,
    p_applicationkey text default null, p_sectionname text default null, p_description text default null,
    p_isactive boolean default true, p_issearchable boolean default true, p_enableanonymousposting boolean default false,
    p_groupid int default 0, p_clubid int default 0, p_sortorder int default 0,
    p_propertynames text default null, p_propertyvalues text default null)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_FileSections (ApplicationKey, SectionName, Description, IsActive, IsSearchable,
            EnableAnonymousPosting, GroupID, ClubID, SortOrder, PropertyNames, PropertyValues)
        values (p_applicationkey, coalesce(p_sectionname, ''), coalesce(p_description, ''), p_isactive::int,
            p_issearchable::int, p_enableanonymousposting::int, p_groupid, p_clubid, p_sortorder,
            coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning SectionID into p_sectionid;
    elsif p_action = 1 then
        update dbo.wl_FileSections set ApplicationKey = p_applicationkey, SectionName = coalesce(p_sectionname, ''),
            Description = coalesce(p_description, ''), IsActive = p_isactive::int, IsSearchable = p_issearchable::int,
            EnableAnonymousPosting = p_enableanonymousposting::int, GroupID = p_groupid, ClubID = p_clubid,
            SortOrder = p_sortorder, PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where SectionID = p_sectionid;
    else
        delete from dbo.wl_PostAttachments where SectionID = p_sectionid and ApplicationType = 31;
        delete from dbo.wl_SectionPermissions where SectionID = p_sectionid and ApplicationType = 34;
        delete from dbo.wl_PostCategories where SectionID = p_sectionid and ApplicationType = 34;
        delete from dbo.wl_FileSections where SectionID = p_sectionid;
    end if;
end $$;

-- wl_FileSection_Get: a folder by its ApplicationKey or its SectionID
create or replace function dbo.wl_filesection_get(p_applicationkey text default null, p_sectionid int default null)
returns setof dbo.wl_FileSections language sql stable as $$
    select * from dbo.wl_FileSections
    where (p_sectionid is not null and SectionID = p_sectionid)
       or (p_sectionid is null and lower(ApplicationKey) = lower(p_applicationkey));
$$;

-- wl_FileSections_GetSet: a page of the folders that the given T-SQL selects
create or replace function dbo.wl_filesections_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out sections refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open sections for select S.* from unnest(ids) with ordinality I(id, n) join dbo.wl_FileSections S on S.SectionID = I.id order by I.n;
end $$;

-- wl_FileThread_CreateUpdate: creates (Action 0) or updates (1) a file: its thread and first post
create or replace function dbo.wl_filethread_createupdate(p_action int, p_updatesectionstatistics boolean,
    p_enableuserstatistics boolean, inout p_postid int, inout p_threadid int, p_sectionid int default null,
    p_userid int default null, p_author text default null, p_subject text default null, p_body text default null,
    p_propertynames text default null, p_propertyvalues text default null, p_userhostaddress text default null,
    p_ispublic boolean default true, p_islocked boolean default false, p_issticky boolean default false,
    p_stickydate timestamp default null)
language plpgsql as $$
declare
    section int := p_sectionid;
begin
    if p_action = 0 then
        insert into dbo.wl_FileThreads (SectionID, UserID, Author, IsPublic, IsLocked, IsSticky, StickyDate)
        values (p_sectionid, p_userid, coalesce(p_author, ''), p_ispublic::int, p_islocked::int, p_issticky::int,
            coalesce(p_stickydate, now()))
        returning ThreadID into p_threadid;
        insert into dbo.wl_FilePosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, UserHostAddress,
            PropertyNames, PropertyValues)
        values (p_threadid, 0, p_sectionid, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''), coalesce(p_body, ''),
            coalesce(p_userhostaddress, ''), coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
        update dbo.wl_FileThreads set PostID = p_postid where ThreadID = p_threadid;
    else
        update dbo.wl_FileThreads set IsPublic = p_ispublic::int, IsLocked = p_islocked::int, IsSticky = p_issticky::int,
            StickyDate = coalesce(p_stickydate, StickyDate)
        where ThreadID = p_threadid returning SectionID into section;
        update dbo.wl_FilePosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''),
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid;
    end if;
    if p_updatesectionstatistics then
        perform dbo.wl_filesection_updatestatistics(section);
    end if;
end $$;

-- 文件的标签（PostID 和标签的列）The tags of files: the PostID and the tag's columns
create or replace function dbo.wl_filethreads_tags(p_postids int[])
returns table (PostID int, TagID int, UserID int, TagName varchar, TagType int, ItemCount int) language sql stable as $$
    select I.ItemID, U.TagID, U.UserID, U.TagName, U.TagType, U.ItemCount
    from dbo.wl_ItemsInUserTags I join dbo.wl_UserTags U on U.TagID = I.TagID
    where I.ItemID = any(p_postids) and U.TagType = 31 order by U.TagName;
$$;

-- wl_FileThread_GetByPostID: a file, then its tags
create or replace function dbo.wl_filethread_getbypostid(p_postid int, p_includetags boolean default false)
returns setof refcursor language plpgsql as $$
declare
    thread refcursor := 'thread';
    tags refcursor := 'tags';
begin
    open thread for select * from dbo.wl_FileThreadsView where PostID = p_postid;
    return next thread;
    if p_includetags then
        open tags for select * from dbo.wl_filethreads_tags(array[p_postid]);
        return next tags;
    end if;
end $$;

-- wl_FileThreads_GetSet: a page of the files whose ThreadIDs the given T-SQL selects, then their tags
create or replace function dbo.wl_filethreads_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    p_includetags boolean default false, out p_totalrecords int, out threads refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open threads for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_FileThreadsView V on V.ThreadID = I.id order by I.n;
    if p_includetags then
        open tags for select * from dbo.wl_filethreads_tags(array(select PostID from dbo.wl_FileThreads where ThreadID = any(ids)));
    end if;
end $$;

-- wl_FileThread_GetPostInCategories: the file's categories
create or replace function dbo.wl_filethread_getpostincategories(p_postid int)
returns setof dbo.wl_PostCategories language sql stable as $$
    select C.* from dbo.wl_PostCategories C join dbo.wl_FilePostsInCategories L on L.CategoryID = C.CategoryID
    where L.PostID = p_postid order by C.CategoryName;
$$;

-- wl_FileThread_UpdatePostInCategories: puts the file in the categories that the XML list names,
-- and only in them; the categories missing from the folder are created
create or replace function dbo.wl_filethread_updatepostincategories(p_sectionid int, p_postid int, p_categorylist text)
returns void language plpgsql as $$
declare
    ids int[] := dbo.wl_postcategories_ensure(p_sectionid, 34, p_categorylist);
begin
    delete from dbo.wl_FilePostsInCategories where PostID = p_postid;
    insert into dbo.wl_FilePostsInCategories (PostID, CategoryID) select p_postid, unnest(ids);
    perform dbo.wl_filecategories_updatestatistics(p_sectionid);
end $$;

-- wl_FilePost_CreateUpdate: creates (Action 0) or updates (1) a comment; its file and folder are its parent's
create or replace function dbo.wl_filepost_createupdate(p_action int, p_updatesectionstatistics boolean,
    inout p_postid int, p_parentid int default 0, p_userid int default 0, p_author text default null,
    p_subject text default null, p_body text default null, p_propertynames text default null,
    p_propertyvalues text default null, p_userhostaddress text default null, p_isapproved boolean default true,
    p_posttype int default 0, p_postmediatype int default 0)
language plpgsql as $$
declare
    parent dbo.wl_FilePosts;
begin
    if p_action = 0 then
        select * into parent from dbo.wl_FilePosts where PostID = p_parentid;
        if not found then
            raise exception 'The post % that is commented on does not exist', p_parentid;
        end if;
        insert into dbo.wl_FilePosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, PostType, PostMediaType,
            IsApproved, UserHostAddress, PropertyNames, PropertyValues)
        values (parent.ThreadID, p_parentid, parent.SectionID, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''),
            coalesce(p_body, ''), p_posttype, p_postmediatype, p_isapproved::int, coalesce(p_userhostaddress, ''),
            coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
    else
        update dbo.wl_FilePosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''), IsApproved = p_isapproved::int,
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid returning * into parent;
    end if;
    perform dbo.wl_filethread_updatestatistics(parent.ThreadID);
    if p_updatesectionstatistics then
        perform dbo.wl_filesection_updatestatistics(parent.SectionID);
    end if;
end $$;

-- wl_FilePost_Approve: approves a comment or withdraws its approval
create or replace function dbo.wl_filepost_approve(p_postid int, p_isapproved int) returns void language plpgsql as $$
declare
    post dbo.wl_FilePosts;
begin
    update dbo.wl_FilePosts set IsApproved = p_isapproved where PostID = p_postid returning * into post;
    if found then
        perform dbo.wl_filethread_updatestatistics(post.ThreadID);
        perform dbo.wl_filesection_updatestatistics(post.SectionID);
    end if;
end $$;

-- wl_FilePost_Delete: deletes a comment, or a file with its comments, attachment records and category links
create or replace function dbo.wl_filepost_delete(p_postid int) returns void language plpgsql as $$
declare
    post dbo.wl_FilePosts;
begin
    select * into post from dbo.wl_FilePosts where PostID = p_postid;
    if not found then
        return;
    end if;
    if post.ParentID = 0 then
        delete from dbo.wl_PostAttachments where PostID = p_postid and ApplicationType = 31;
        delete from dbo.wl_FileThreads where ThreadID = post.ThreadID;
        perform dbo.wl_filecategories_updatestatistics(post.SectionID);
    else
        delete from dbo.wl_FilePosts where PostID = p_postid;
        perform dbo.wl_filethread_updatestatistics(post.ThreadID);
    end if;
    perform dbo.wl_filesection_updatestatistics(post.SectionID);
end $$;

-- wl_FilePosts_GetSet: a page of the comments whose PostIDs the given T-SQL selects
create or replace function dbo.wl_fileposts_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out posts refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open posts for select F.* from unnest(ids) with ordinality I(id, n) join dbo.wl_FilePosts F on F.PostID = I.id order by I.n;
end $$;
