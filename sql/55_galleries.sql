-- 相册：相册、图片、评论、相簿和图片的元数据（SqlGalleryDataProvider 调用的存储过程）
-- Photo galleries: the galleries, their pictures, comments, albums and the pictures' metadata,
-- and the stored procedures that SqlGalleryDataProvider calls. A picture is a thread whose first
-- post carries the image (an attachment of ApplicationType 21, Gallery) and whose CategoryID is
-- its album; comments are its other posts.

create table if not exists dbo.wl_GallerySections (
    SectionID              serial primary key,
    ApplicationKey         varchar(256) not null,
    ClubID                 int not null default 0,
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
create unique index if not exists ix_wl_GallerySections_Key on dbo.wl_GallerySections (lower(ApplicationKey));

create table if not exists dbo.wl_GalleryThreads (
    ThreadID        serial primary key,
    SectionID       int not null references dbo.wl_GallerySections on delete cascade,
    PostID          int not null default 0,
    UserID          int not null,
    Author          varchar(256) not null default '',
    CategoryID      int not null default 0,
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
    TotalRatings    int not null default 0
);

create table if not exists dbo.wl_GalleryPosts (
    PostID          serial primary key,
    ThreadID        int not null references dbo.wl_GalleryThreads on delete cascade,
    ParentID        int not null default 0,
    SectionID       int not null,
    UserID          int not null,
    Author          varchar(256) not null default '',
    Subject         varchar(512) not null default '',
    Body            text not null default '',
    IsApproved      int not null default 1,
    UserHostAddress varchar(64) not null default '',
    PostDate        timestamp not null default now(),
    PropertyNames   text not null default '',
    PropertyValues  text not null default ''
);
create index if not exists ix_wl_GalleryPosts_Thread on dbo.wl_GalleryPosts (ThreadID, ParentID);

-- 图片的元数据：每个标签一行，DirectoryType 为 TunyNet.ImageMetadata 中目录的类型名
-- A picture's metadata, one row a tag; DirectoryType is the type name of a TunyNet.ImageMetadata
-- directory.
create table if not exists dbo.wl_GalleryPostMetadata (
    PostID        int not null references dbo.wl_GalleryPosts on delete cascade,
    DirectoryType varchar(256) not null,
    TagType       int not null,
    TagName       varchar(256) not null default '',
    Description   text not null default '',
    primary key (PostID, DirectoryType, TagType)
);

-- 图片：主题和它的第一帖 A picture: its thread with its first post
create or replace view dbo.wl_GalleryThreadsView as
    select T.ThreadID, T.SectionID, T.PostID, T.UserID, T.Author, T.CategoryID, T.PostDate, T.LastRepliedDate,
        T.IsPublic, T.IsLocked, T.IsSticky, T.StickyDate, T.HitTimes, T.ReplyCount, T.RssViewTimes, T.RatingSum,
        T.TotalRatings, P.ParentID, P.Subject, P.Body, P.IsApproved, P.UserHostAddress, P.PropertyNames, P.PropertyValues
    from dbo.wl_GalleryThreads T join dbo.wl_GalleryPosts P on P.PostID = T.PostID;

-- 相册的图片数、评论数和最近的图片时间 A gallery's picture and comment counts and latest picture date
create or replace function dbo.wl_gallerysection_updatestatistics(p_sectionid int) returns void language sql as $$
    update dbo.wl_GallerySections S set
        PostCount = (select count(*) from dbo.wl_GalleryPosts P where P.SectionID = S.SectionID and P.ParentID = 0),
        CommentCount = (select count(*) from dbo.wl_GalleryPosts P where P.SectionID = S.SectionID and P.ParentID > 0 and P.IsApproved = 1),
        MostRecentPostDate = (select max(P.PostDate) from dbo.wl_GalleryPosts P where P.SectionID = S.SectionID and P.ParentID = 0)
    where S.SectionID = p_sectionid;
    -- 相簿的图片数 The albums' picture counts
    update dbo.wl_PostCategories C set
        TotalThreads = (select count(*) from dbo.wl_GalleryThreads T where T.CategoryID = C.CategoryID),
        MostRecentPostDate = (select max(T.PostDate) from dbo.wl_GalleryThreads T where T.CategoryID = C.CategoryID)
    where C.SectionID = p_sectionid and C.ApplicationType = 21;
$$;

-- 图片的评论数和最后评论时间 A picture's comment count and last comment date
create or replace function dbo.wl_gallerythread_updatestatistics(p_threadid int) returns void language sql as $$
    update dbo.wl_GalleryThreads T set
        ReplyCount = (select count(*) from dbo.wl_GalleryPosts P where P.ThreadID = T.ThreadID and P.ParentID > 0 and P.IsApproved = 1),
        LastRepliedDate = coalesce((select max(P.PostDate) from dbo.wl_GalleryPosts P where P.ThreadID = T.ThreadID and P.ParentID > 0), T.PostDate)
    where T.ThreadID = p_threadid;
$$;

-- wl_GallerySection_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a gallery
create or replace function dbo.wl_gallerysection_createupdatedelete(p_action int, inout p_sectionid int,
    p_clubid int default 0, p_applicationkey text default null, p_sectionname text default null,
    p_description text default null, p_isactive boolean default true, p_issearchable boolean default true,
    p_enableanonymousposting boolean default false, p_propertynames text default null, p_propertyvalues text default null)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_GallerySections (ApplicationKey, ClubID, SectionName, Description, IsActive, IsSearchable,
            EnableAnonymousPosting, PropertyNames, PropertyValues)
        values (p_applicationkey, p_clubid, coalesce(p_sectionname, ''), coalesce(p_description, ''), p_isactive::int,
            p_issearchable::int, p_enableanonymousposting::int, coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning SectionID into p_sectionid;
    elsif p_action = 1 then
        update dbo.wl_GallerySections set ApplicationKey = p_applicationkey, ClubID = p_clubid,
            SectionName = coalesce(p_sectionname, ''), Description = coalesce(p_description, ''), IsActive = p_isactive::int,
            IsSearchable = p_issearchable::int, EnableAnonymousPosting = p_enableanonymousposting::int,
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where SectionID = p_sectionid;
    else
        delete from dbo.wl_PostAttachments where SectionID = p_sectionid and ApplicationType = 21;
        delete from dbo.wl_SectionPermissions where SectionID = p_sectionid and ApplicationType = 21;
        delete from dbo.wl_PostCategories where SectionID = p_sectionid and ApplicationType = 21;
        delete from dbo.wl_GallerySections where SectionID = p_sectionid;
    end if;
end $$;

-- wl_GallerySection_Get: a gallery by its ApplicationKey or its SectionID
create or replace function dbo.wl_gallerysection_get(p_applicationkey text default null, p_sectionid int default null)
returns setof dbo.wl_GallerySections language sql stable as $$
    select * from dbo.wl_GallerySections
    where (p_sectionid is not null and SectionID = p_sectionid)
       or (p_sectionid is null and lower(ApplicationKey) = lower(p_applicationkey));
$$;

-- wl_Galleries_GetSet: a page of the galleries that the given T-SQL selects
create or replace function dbo.wl_galleries_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out sections refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open sections for select S.* from unnest(ids) with ordinality I(id, n) join dbo.wl_GallerySections S on S.SectionID = I.id order by I.n;
end $$;

-- wl_GalleryThread_CreateUpdate: creates (Action 0) or updates (1) a picture: its thread and first post
create or replace function dbo.wl_gallerythread_createupdate(p_action int, p_updatesectionstatistics boolean,
    p_enableuserstatistics boolean, inout p_postid int, inout p_threadid int, p_sectionid int default null,
    p_userid int default null, p_author text default null, p_subject text default null, p_body text default null,
    p_propertynames text default null, p_propertyvalues text default null, p_userhostaddress text default null,
    p_isapproved boolean default true, p_ispublic boolean default true, p_islocked boolean default false,
    p_categoryid int default 0, p_issticky boolean default false, p_stickydate timestamp default null)
language plpgsql as $$
declare
    section int := p_sectionid;
begin
    if p_action = 0 then
        insert into dbo.wl_GalleryThreads (SectionID, UserID, Author, CategoryID, IsPublic, IsLocked, IsSticky, StickyDate)
        values (p_sectionid, p_userid, coalesce(p_author, ''), p_categoryid, p_ispublic::int, p_islocked::int,
            p_issticky::int, coalesce(p_stickydate, now()))
        returning ThreadID into p_threadid;
        insert into dbo.wl_GalleryPosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, IsApproved,
            UserHostAddress, PropertyNames, PropertyValues)
        values (p_threadid, 0, p_sectionid, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''), coalesce(p_body, ''),
            p_isapproved::int, coalesce(p_userhostaddress, ''), coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
        update dbo.wl_GalleryThreads set PostID = p_postid where ThreadID = p_threadid;
    else
        update dbo.wl_GalleryThreads set CategoryID = p_categoryid, IsPublic = p_ispublic::int, IsLocked = p_islocked::int,
            IsSticky = p_issticky::int, StickyDate = coalesce(p_stickydate, StickyDate)
        where ThreadID = p_threadid returning SectionID into section;
        update dbo.wl_GalleryPosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''),
            IsApproved = p_isapproved::int, PropertyNames = coalesce(p_propertynames, ''),
            PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid;
    end if;
    if p_updatesectionstatistics then
        perform dbo.wl_gallerysection_updatestatistics(section);
    end if;
end $$;

-- 图片的标签（PostID 和标签的列）The tags of pictures: the PostID and the tag's columns
create or replace function dbo.wl_gallerythreads_tags(p_postids int[])
returns table (PostID int, TagID int, UserID int, TagName varchar, TagType int, ItemCount int) language sql stable as $$
    select I.ItemID, U.TagID, U.UserID, U.TagName, U.TagType, U.ItemCount
    from dbo.wl_ItemsInUserTags I join dbo.wl_UserTags U on U.TagID = I.TagID
    where I.ItemID = any(p_postids) and U.TagType = 21 order by U.TagName;
$$;

-- wl_GalleryThread_GetByPostID: a picture, only a public one with the filter, then its tags
create or replace function dbo.wl_gallerythread_getbypostid(p_postid int, p_ispublicfilter boolean default false,
    p_includetags boolean default false)
returns setof refcursor language plpgsql as $$
declare
    thread refcursor := 'thread';
    tags refcursor := 'tags';
begin
    open thread for select * from dbo.wl_GalleryThreadsView where PostID = p_postid and (not p_ispublicfilter or IsPublic = 1);
    return next thread;
    if p_includetags then
        open tags for select * from dbo.wl_gallerythreads_tags(array[p_postid]);
        return next tags;
    end if;
end $$;

-- wl_GalleryThreads_GetSet: a page of the pictures whose ThreadIDs the given T-SQL selects, then their tags
create or replace function dbo.wl_gallerythreads_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    p_includetags boolean default false, out p_totalrecords int, out threads refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open threads for select V.* from unnest(ids) with ordinality I(id, n) join dbo.wl_GalleryThreadsView V on V.ThreadID = I.id order by I.n;
    if p_includetags then
        open tags for select * from dbo.wl_gallerythreads_tags(array(select PostID from dbo.wl_GalleryThreads where ThreadID = any(ids)));
    end if;
end $$;

-- wl_GalleryThread_GetSortOrder: the picture's place (from 1) among the pictures that the given
-- T-SQL selects; 0 when it is not among them
create or replace function dbo.wl_gallerythread_getsortorder(p_postid int, p_sqlpopulate text)
returns int language sql as $$
    select coalesce(array_position(P.ids, (select G.ThreadID from dbo.wl_GalleryPosts G where G.PostID = p_postid)), 0)
    from dbo.page_ids(p_sqlpopulate, 0, 2147483647) P;
$$;

-- wl_GalleryThread_GetRandomPostID: a public picture of the gallery (and album) at random
create or replace function dbo.wl_gallerythread_getrandompostid(p_sectionid int, p_categoryid int)
returns table (PostID int) language sql as $$
    select T.PostID from dbo.wl_GalleryThreads T
    where (p_sectionid <= 0 or T.SectionID = p_sectionid) and (p_categoryid <= 0 or T.CategoryID = p_categoryid)
      and T.IsPublic = 1
    order by random() limit 1;
$$;

-- wl_GalleryThread_UpdatePostInCategories: puts the picture in the first album that the XML list
-- names (none for an empty list); the albums missing from the gallery are created
create or replace function dbo.wl_gallerythread_updatepostincategories(p_sectionid int, p_postid int, p_categorylist text)
returns void language plpgsql as $$
declare
    ids int[] := dbo.wl_postcategories_ensure(p_sectionid, 21, p_categorylist);
begin
    update dbo.wl_GalleryThreads set CategoryID = coalesce(ids[1], 0) where PostID = p_postid;
    perform dbo.wl_gallerysection_updatestatistics(p_sectionid);
end $$;

-- wl_GalleryPostCategory_Get: an album
create or replace function dbo.wl_gallerypostcategory_get(p_categoryid int)
returns setof dbo.wl_PostCategories language sql stable as $$
    select * from dbo.wl_PostCategories where CategoryID = p_categoryid;
$$;

-- wl_GalleryPost_CreateUpdate: creates (Action 0) or updates (1) a comment; its picture and gallery are its parent's
create or replace function dbo.wl_gallerypost_createupdate(p_action int, p_updatesectionstatistics boolean,
    inout p_postid int, p_parentid int default 0, p_userid int default 0, p_author text default null,
    p_subject text default null, p_body text default null, p_propertynames text default null,
    p_propertyvalues text default null, p_userhostaddress text default null, p_isapproved boolean default true)
language plpgsql as $$
declare
    parent dbo.wl_GalleryPosts;
begin
    if p_action = 0 then
        select * into parent from dbo.wl_GalleryPosts where PostID = p_parentid;
        if not found then
            raise exception 'The post % that is commented on does not exist', p_parentid;
        end if;
        insert into dbo.wl_GalleryPosts (ThreadID, ParentID, SectionID, UserID, Author, Subject, Body, IsApproved,
            UserHostAddress, PropertyNames, PropertyValues)
        values (parent.ThreadID, p_parentid, parent.SectionID, p_userid, coalesce(p_author, ''), coalesce(p_subject, ''),
            coalesce(p_body, ''), p_isapproved::int, coalesce(p_userhostaddress, ''), coalesce(p_propertynames, ''),
            coalesce(p_propertyvalues, ''))
        returning PostID into p_postid;
    else
        update dbo.wl_GalleryPosts set Subject = coalesce(p_subject, ''), Body = coalesce(p_body, ''), IsApproved = p_isapproved::int,
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where PostID = p_postid returning * into parent;
    end if;
    perform dbo.wl_gallerythread_updatestatistics(parent.ThreadID);
    if p_updatesectionstatistics then
        perform dbo.wl_gallerysection_updatestatistics(parent.SectionID);
    end if;
end $$;

-- wl_GalleryPost_Approve: approves a comment or withdraws its approval
create or replace function dbo.wl_gallerypost_approve(p_postid int, p_isapproved int) returns void language plpgsql as $$
declare
    post dbo.wl_GalleryPosts;
begin
    update dbo.wl_GalleryPosts set IsApproved = p_isapproved where PostID = p_postid returning * into post;
    if found then
        perform dbo.wl_gallerythread_updatestatistics(post.ThreadID);
        perform dbo.wl_gallerysection_updatestatistics(post.SectionID);
    end if;
end $$;

-- wl_GalleryPost_Delete: deletes a comment, or a picture with its comments, attachment records and metadata
create or replace function dbo.wl_gallerypost_delete(p_postid int) returns void language plpgsql as $$
declare
    post dbo.wl_GalleryPosts;
begin
    select * into post from dbo.wl_GalleryPosts where PostID = p_postid;
    if not found then
        return;
    end if;
    if post.ParentID = 0 then
        delete from dbo.wl_PostAttachments where PostID = p_postid and ApplicationType = 21;
        delete from dbo.wl_GalleryThreads where ThreadID = post.ThreadID;
    else
        delete from dbo.wl_GalleryPosts where PostID = p_postid;
        perform dbo.wl_gallerythread_updatestatistics(post.ThreadID);
    end if;
    perform dbo.wl_gallerysection_updatestatistics(post.SectionID);
end $$;

-- wl_GalleryPosts_GetSet: a page of the comments whose PostIDs the given T-SQL selects
create or replace function dbo.wl_galleryposts_getset(p_sqlpopulate text, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out posts refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select P.ids, P.total into ids, p_totalrecords from dbo.page_ids(p_sqlpopulate, p_pageindex, p_pagesize) P;
    open posts for select G.* from unnest(ids) with ordinality I(id, n) join dbo.wl_GalleryPosts G on G.PostID = I.id order by I.n;
end $$;

-- wl_GalleryPostMetaData_Update: replaces the picture's metadata with the XML list
-- (<Metadata><Tag directory="..." type="..." name="...">description</Tag>...</Metadata>)
create or replace function dbo.wl_gallerypostmetadata_update(p_postid int, p_metadatalist text) returns void language sql as $$
    delete from dbo.wl_GalleryPostMetadata where PostID = p_postid;
    insert into dbo.wl_GalleryPostMetadata (PostID, DirectoryType, TagType, TagName, Description)
    select p_postid, X.directory, X.type, coalesce(X.name, ''), coalesce(X.description, '')
    from xmltable('/Metadata/Tag' passing xmlparse(document p_metadatalist)
                  columns directory text path '@directory', type int path '@type', name text path '@name',
                          description text path '.') X
    on conflict do nothing;
$$;

-- wl_GalleryPostMetaData_Get: the picture's metadata, a row a tag
create or replace function dbo.wl_gallerypostmetadata_get(p_postid int)
returns setof dbo.wl_GalleryPostMetadata language sql stable as $$
    select * from dbo.wl_GalleryPostMetadata where PostID = p_postid order by DirectoryType, TagType;
$$;
