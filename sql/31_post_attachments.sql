-- 帖子附件的读取和临时附件
-- Reading a post's attachments, and the temporary attachments that users upload before their
-- post is saved (SpaceBuilder.Posts.Components.PostAttachments).

-- 临时附件是 PostAttachments.AddTemporary 存入 wl_PostAttachments 的 PostID 为 0 的行（sql/30_posts.sql），
-- 文件库和论坛读的是同一处
-- The temporary attachments are the rows of PostID 0 that PostAttachments.AddTemporary stores in
-- wl_PostAttachments (sql/30_posts.sql): the file galleries and the forums read the same store.

-- wl_PostAttachments_GetTemporary: the user's temporary attachments in the section
create or replace function dbo.wl_postattachments_gettemporary(p_sectionid int, p_userid int)
returns table (AttachmentGuid text, AttachmentID int, PostID int, SectionID int, UserID int, FileName varchar,
    FriendlyFileName varchar, ContentType varchar, ContentSize int, Width int, Height int, IsRemote int, Content bytea)
language sql stable as $$
    select A.AttachmentGuid::text, A.AttachmentID, A.PostID, A.SectionID, A.UserID, A.FileName, A.FriendlyFileName, A.ContentType,
        A.ContentSize, A.Width, A.Height, A.IsRemote, A.Content
    from dbo.wl_PostAttachments A
    where A.PostID = 0 and A.AttachmentGuid is not null and A.SectionID = p_sectionid and A.UserID = p_userid
    order by A.AttachmentID;
$$;

-- wl_PostAttachments_ToggleTemporary: binds the user's temporary attachments of the application
-- in the section to the post (without their content when p_removecontent) and returns them
create or replace function dbo.wl_postattachments_toggletemporary(p_applicationtype int, p_sectionid int, p_postid int,
    p_userid int, p_removecontent boolean)
returns table (AttachmentGuid text, AttachmentID int, PostID int, SectionID int, UserID int, FileName varchar,
    FriendlyFileName varchar, ContentType varchar, ContentSize int, Width int, Height int, IsRemote int, Content bytea)
language sql as $$
    update dbo.wl_PostAttachments A set PostID = p_postid, Content = case when p_removecontent then null else A.Content end
    where A.PostID = 0 and A.AttachmentGuid is not null and A.SectionID = p_sectionid and A.UserID = p_userid
      and A.ApplicationType = p_applicationtype
    returning A.AttachmentGuid::text, A.AttachmentID, A.PostID, A.SectionID, A.UserID, A.FileName, A.FriendlyFileName,
        A.ContentType, A.ContentSize, A.Width, A.Height, A.IsRemote, A.Content;
$$;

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
