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

-- wl_PostAttachment_Add: stores an attachment
create or replace function dbo.wl_postattachment_add(p_postid int, p_sectionid int, p_userid int, p_applicationtype int,
    p_filename text, p_friendlyfilename text, p_contenttype text, p_contentsize int, p_width int, p_height int,
    p_isremote boolean, p_content bytea, out p_attachmentid int)
language sql as $$
    insert into dbo.wl_PostAttachments (PostID, SectionID, UserID, ApplicationType, FileName, FriendlyFileName,
        ContentType, ContentSize, Width, Height, IsRemote, Content)
    values (p_postid, p_sectionid, p_userid, p_applicationtype, coalesce(p_filename, ''), coalesce(p_friendlyfilename, ''),
        coalesce(p_contenttype, ''), p_contentsize, p_width, p_height, p_isremote::int, p_content)
    returning AttachmentID;
$$;

-- wl_PostAttachments_Delete: deletes the post's attachments
create or replace function dbo.wl_postattachments_delete(p_postid int, p_applicationtype int)
returns void language sql as $$
    delete from dbo.wl_PostAttachments where PostID = p_postid and ApplicationType = p_applicationtype;
$$;
