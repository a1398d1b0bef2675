-- 帖子框架：版块权限和附件
-- The post framework: section permissions and attachments, shared by the post applications.

-- 版块中各角色的权限；SectionID 为 0 的是该应用所有版块的默认权限
-- Each role's permission in a section; SectionID 0 holds the defaults of every section of the
-- application. The masks are SpaceBuilder.Posts.Permissions.Permission bits.
create table if not exists dbo.wl_SectionPermissions (
    SectionID       int not null,
    ApplicationType int not null,
    RoleID          int not null references dbo.wl_Roles on delete cascade,
    AllowMask       bigint not null default 0,
    DenyMask        bigint not null default 0,
    primary key (SectionID, ApplicationType, RoleID)
);

create table if not exists dbo.wl_PostAttachments (
    AttachmentID     serial primary key,
    PostID           int not null,
    SectionID        int not null,
    UserID           int not null,
    ApplicationType  int not null,
    FileName         varchar(256) not null default '',
    FriendlyFileName varchar(256) not null default '',
    ContentType      varchar(64) not null default '',
    ContentSize      int not null default 0,
    Width            int not null default 0,
    Height           int not null default 0,
    IsRemote         int not null default 0,
    Content          bytea,
    DateCreated      timestamp not null default now()
);
create index if not exists ix_wl_PostAttachments_Post on dbo.wl_PostAttachments (PostID, ApplicationType);

-- wl_Section_Permissions_Get: the section's permissions by role, the defaults for roles it does not set
create or replace function dbo.wl_section_permissions_get(p_sectionid int, p_applicationtype int)
returns table (SectionID int, RoleID int, RoleName varchar, AllowMask bigint, DenyMask bigint)
language sql stable as $$
    select distinct on (P.RoleID) p_sectionid, P.RoleID, R.RoleName, P.AllowMask, P.DenyMask
    from dbo.wl_SectionPermissions P join dbo.wl_Roles R on R.RoleID = P.RoleID
    where P.ApplicationType = p_applicationtype and P.SectionID in (p_sectionid, 0)
    order by P.RoleID, P.SectionID desc;
$$;

-- 临时附件（上传后还不属于帖子，PostID 为 0）以 AttachmentGuid 标识
-- A temporary attachment, uploaded and not yet a post's (PostID 0), is known by its AttachmentGuid.
alter table dbo.wl_PostAttachments add column if not exists AttachmentGuid uuid;
create index if not exists ix_wl_PostAttachments_Guid on dbo.wl_PostAttachments (AttachmentGuid);

-- wl_PostAttachment_Add: stores an attachment (a temporary one with its AttachmentGuid)
drop function if exists dbo.wl_postattachment_add(int, int, int, int, text, text, text, int, int, int, boolean, bytea);
create or replace function dbo.wl_postattachment_add(p_postid int, p_sectionid int, p_userid int, p_applicationtype int,
    p_filename text, p_friendlyfilename text, p_contenttype text, p_contentsize int, p_width int, p_height int,
    p_isremote boolean, p_content bytea, p_attachmentguid uuid default null, out p_attachmentid int)
language sql as $$
    insert into dbo.wl_PostAttachments (PostID, SectionID, UserID, ApplicationType, FileName, FriendlyFileName,
        ContentType, ContentSize, Width, Height, IsRemote, Content, AttachmentGuid)
    values (p_postid, p_sectionid, p_userid, p_applicationtype, coalesce(p_filename, ''), coalesce(p_friendlyfilename, ''),
        coalesce(p_contenttype, ''), p_contentsize, p_width, p_height, p_isremote::int, p_content, p_attachmentguid)
    returning AttachmentID;
$$;

-- wl_PostAttachment_ToggleTemporary: makes a temporary attachment the post's, its shown name the
-- given one when that is not empty, its content dropped when asked; returns it as it was, with
-- the new PostID and name
create or replace function dbo.wl_postattachment_toggletemporary(p_applicationtype int, p_attachmentguid uuid,
    p_friendlyfilename text, p_deletecontent boolean, p_postid int)
returns setof dbo.wl_PostAttachments language plpgsql as $$
declare
    attachment dbo.wl_PostAttachments;
begin
    select * into attachment from dbo.wl_PostAttachments
    where AttachmentGuid = p_attachmentguid and ApplicationType = p_applicationtype and PostID = 0;
    if not found then
        return;
    end if;
    attachment.PostID := p_postid;
    attachment.FriendlyFileName := coalesce(nullif(p_friendlyfilename, ''), attachment.FriendlyFileName);
    update dbo.wl_PostAttachments set PostID = attachment.PostID, FriendlyFileName = attachment.FriendlyFileName,
        Content = case when p_deletecontent then null else Content end
    where AttachmentID = attachment.AttachmentID;
    return next attachment;
end $$;

-- wl_PostAttachments_Get: the post's attachments
drop function if exists dbo.wl_postattachments_get(int, int);
create function dbo.wl_postattachments_get(p_postid int, p_applicationtype int)
returns setof dbo.wl_PostAttachments language sql stable as $$
    select * from dbo.wl_PostAttachments where PostID = p_postid and ApplicationType = p_applicationtype order by AttachmentID;
$$;

-- wl_PostAttachment_Get: an attachment with its content
create or replace function dbo.wl_postattachment_get(p_attachmentid int)
returns setof dbo.wl_PostAttachments language sql stable as $$
    select * from dbo.wl_PostAttachments where AttachmentID = p_attachmentid;
$$;

-- wl_PostAttachments_Delete: deletes the post's attachments
create or replace function dbo.wl_postattachments_delete(p_postid int, p_applicationtype int)
returns void language sql as $$
    delete from dbo.wl_PostAttachments where PostID = p_postid and ApplicationType = p_applicationtype;
$$;

-- 帖子的分类（文件库的分类、相册的相簿），名称在版块中不分大小写地唯一
-- Categories of posts (a file gallery's categories, a photo gallery's albums); a name is unique
-- in its section, whatever its case. TotalThreads and MostRecentPostDate are kept by the
-- applications' procedures.
create table if not exists dbo.wl_PostCategories (
    CategoryID         serial primary key,
    SectionID          int not null,
    ApplicationType    int not null,
    CategoryName       varchar(256) not null,
    Description        varchar(1000) not null default '',
    ParentID           int not null default 0,
    IsEnabled          int not null default 1,
    FeaturedPostID     int not null default -1,
    CreateDate         timestamp not null default now(),
    TotalThreads       int not null default 0,
    MostRecentPostDate timestamp
);
create unique index if not exists ix_wl_PostCategories_Name on dbo.wl_PostCategories (SectionID, ApplicationType, lower(CategoryName));

-- wl_PostCategory_Create: creates a category
create or replace function dbo.wl_postcategory_create(p_sectionid int, p_applicationtype int, p_categoryname text,
    p_description text default '', p_parentid int default 0, p_isenabled boolean default true,
    p_featuredpostid int default -1, out p_categoryid int)
language sql as $$
    insert into dbo.wl_PostCategories (SectionID, ApplicationType, CategoryName, Description, ParentID, IsEnabled, FeaturedPostID)
    values (p_sectionid, p_applicationtype, p_categoryname, coalesce(p_description, ''), p_parentid, p_isenabled::int, p_featuredpostid)
    returning CategoryID;
$$;

-- wl_PostCategory_Get: the section's category of that name
create or replace function dbo.wl_postcategory_get(p_applicationtype int, p_categoryname text, p_sectionid int)
returns setof dbo.wl_PostCategories language sql stable as $$
    select * from dbo.wl_PostCategories
    where SectionID = p_sectionid and ApplicationType = p_applicationtype and lower(CategoryName) = lower(p_categoryname);
$$;

-- 分类名称的XML列表（<Categories><Category>名称</Category>...</Categories>）对应的分类ID，按列表顺序；
-- 没有的分类被创建
-- The IDs of the categories that an XML list of names names, in its order; the ones missing are
-- created.
create or replace function dbo.wl_postcategories_ensure(p_sectionid int, p_applicationtype int, p_categorylist text)
returns int[] language plpgsql as $$
declare
    name text;
    id int;
    ids int[] := '{}';
begin
    for name in select X.name from xmltable('/Categories/Category' passing xmlparse(document p_categorylist)
                                             columns n for ordinality, name text path '.') X order by X.n loop
        select C.CategoryID into id from dbo.wl_PostCategories C
        where C.SectionID = p_sectionid and C.ApplicationType = p_applicationtype and lower(C.CategoryName) = lower(name);
        if not found then
            insert into dbo.wl_PostCategories (SectionID, ApplicationType, CategoryName)
            values (p_sectionid, p_applicationtype, name) returning CategoryID into id;
        end if;
        if not id = any(ids) then
            ids := ids || id;
        end if;
    end loop;
    return ids;
end $$;
