-- 帖子附件的读取和临时附件
-- Reading a post's attachments, and the temporary attachments that users upload before their
-- post is saved (SpaceBuilder.Posts.Components.PostAttachments).

create table if not exists dbo.wl_PostAttachments_Temp (
    AttachmentGuid   uuid primary key,
    SectionID        int not null,
    UserID           int not null,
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
create index if not exists ix_wl_PostAttachments_Temp_User on dbo.wl_PostAttachments_Temp (SectionID, UserID);

-- wl_PostAttachments_GetTemporary: the user's temporary attachments in the section
create or replace function dbo.wl_postattachments_gettemporary(p_sectionid int, p_userid int)
returns table (AttachmentGuid text, AttachmentID int, PostID int, SectionID int, UserID int, FileName varchar,
    FriendlyFileName varchar, ContentType varchar, ContentSize int, Width int, Height int, IsRemote int, Content bytea)
language sql stable as $$
    select T.AttachmentGuid::text, 0, 0, T.SectionID, T.UserID, T.FileName, T.FriendlyFileName, T.ContentType,
        T.ContentSize, T.Width, T.Height, T.IsRemote, T.Content
    from dbo.wl_PostAttachments_Temp T where T.SectionID = p_sectionid and T.UserID = p_userid order by T.DateCreated;
$$;

-- wl_PostAttachments_ToggleTemporary: binds the user's temporary attachments in the section to
-- the post (without their content when p_removecontent) and returns them with their new IDs
create or replace function dbo.wl_postattachments_toggletemporary(p_applicationtype int, p_sectionid int, p_postid int,
    p_userid int, p_removecontent boolean)
returns table (AttachmentGuid text, AttachmentID int, PostID int, SectionID int, UserID int, FileName varchar,
    FriendlyFileName varchar, ContentType varchar, ContentSize int, Width int, Height int, IsRemote int, Content bytea)
language plpgsql as $$
declare
    temp dbo.wl_PostAttachments_Temp;
    newid int;
begin
    for temp in select * from dbo.wl_PostAttachments_Temp T where T.SectionID = p_sectionid and T.UserID = p_userid order by T.DateCreated loop
        insert into dbo.wl_PostAttachments (PostID, SectionID, UserID, ApplicationType, FileName, FriendlyFileName,
            ContentType, ContentSize, Width, Height, IsRemote, Content)
        values (p_postid, temp.SectionID, temp.UserID, p_applicationtype, temp.FileName, temp.FriendlyFileName, temp.ContentType,
            temp.ContentSize, temp.Width, temp.Height, temp.IsRemote, case when p_removecontent then null else temp.Content end)
        returning wl_PostAttachments.AttachmentID into newid;
        delete from dbo.wl_PostAttachments_Temp T where T.AttachmentGuid = temp.AttachmentGuid;
        return query select temp.AttachmentGuid::text, newid, p_postid, temp.SectionID, temp.UserID, temp.FileName, temp.FriendlyFileName,
            temp.ContentType, temp.ContentSize, temp.Width, temp.Height, temp.IsRemote, temp.Content;
    end loop;
end $$;

-- 内容选择器 The content selector
-- wl_PostAttachments_GetBySectionID: the application's attachments in the section, without their
-- content, the first uploaded first
create or replace function dbo.wl_postattachments_getbysectionid(p_sectionid int, p_applicationtype int)
returns table (AttachmentGuid text, AttachmentID int, PostID int, SectionID int, UserID int, FileName varchar,
    FriendlyFileName varchar, ContentType varchar, ContentSize int, Width int, Height int, IsRemote int)
language sql stable as $$
    select A.AttachmentGuid::text, A.AttachmentID, A.PostID, A.SectionID, A.UserID, A.FileName, A.FriendlyFileName,
        A.ContentType, A.ContentSize, A.Width, A.Height, A.IsRemote
    from dbo.wl_PostAttachments A
    where A.SectionID = p_sectionid and A.ApplicationType = p_applicationtype and A.PostID > 0
    order by A.AttachmentID;
$$;

-- wl_PostAttachment_GetMetaData: one of the application's attachments, without its content
create or replace function dbo.wl_postattachment_getmetadata(p_attachmentid int, p_applicationtype int)
returns table (AttachmentGuid text, AttachmentID int, PostID int, SectionID int, UserID int, FileName varchar,
    FriendlyFileName varchar, ContentType varchar, ContentSize int, Width int, Height int, IsRemote int)
language sql stable as $$
    select A.AttachmentGuid::text, A.AttachmentID, A.PostID, A.SectionID, A.UserID, A.FileName, A.FriendlyFileName,
        A.ContentType, A.ContentSize, A.Width, A.Height, A.IsRemote
    from dbo.wl_PostAttachments A where A.AttachmentID = p_attachmentid and A.ApplicationType = p_applicationtype;
$$;

-- wl_PostCategories_Get: the section's categories of the application, by name
create or replace function dbo.wl_postcategories_get(p_applicationtype int, p_sectionid int)
returns setof dbo.wl_PostCategories language sql stable as $$
    select * from dbo.wl_PostCategories
    where SectionID = p_sectionid and ApplicationType = p_applicationtype order by lower(CategoryName), CategoryID;
$$;
