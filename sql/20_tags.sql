-- 用户标签
-- Users' tags (Tags, SqlTagDataProvider), and the items that carry them.

create table if not exists dbo.wl_UserTags (
    TagID       serial primary key,
    UserID      int not null,
    TagName     varchar(64) not null,
    TagType     int not null,
    ItemCount   int not null default 0,
    DateCreated timestamp not null default now()
);
create index if not exists ix_wl_UserTags_User on dbo.wl_UserTags (UserID, TagType);

create table if not exists dbo.wl_ItemsInUserTags (
    TagID   int not null references dbo.wl_UserTags on delete cascade,
    ItemID  int not null,
    primary key (TagID, ItemID)
);

-- wl_UserTags_Get: a user's tags of one type
create or replace function dbo.wl_usertags_get(p_userid int, p_tagtype int)
returns setof dbo.wl_UserTags language sql stable as $$
    select * from dbo.wl_UserTags where UserID = p_userid and TagType = p_tagtype order by TagName;
$$;

-- wl_UserTag_Create: creates a user's tag
create or replace function dbo.wl_usertag_create(p_userid int, p_tagname text, p_tagtype int, out p_tagid int)
language sql as $$
    insert into dbo.wl_UserTags (UserID, TagName, TagType) values (p_userid, p_tagname, p_tagtype) returning TagID;
$$;

-- wl_ItemsInUserTags_Paste: puts the tags (a comma separated list of TagIDs) on the item
create or replace function dbo.wl_itemsinusertags_paste(p_itemid int, p_tagids text)
returns void language sql as $$
    insert into dbo.wl_ItemsInUserTags (TagID, ItemID)
    select distinct t::int, p_itemid from unnest(string_to_array(p_tagids, ',')) t
    where exists (select 1 from dbo.wl_UserTags U where U.TagID = t::int)
    on conflict do nothing;
    update dbo.wl_UserTags U set ItemCount = (select count(*) from dbo.wl_ItemsInUserTags I where I.TagID = U.TagID)
    where U.TagID in (select t::int from unnest(string_to_array(p_tagids, ',')) t);
$$;

-- wl_ItemsInUserTags_Delete: takes the user's tags of this type off the items (comma separated ItemIDs)
create or replace function dbo.wl_itemsinusertags_delete(p_userid int, p_tagtype int, p_itemids text)
returns void language sql as $$
    delete from dbo.wl_ItemsInUserTags I using dbo.wl_UserTags U
    where I.TagID = U.TagID and U.UserID = p_userid and U.TagType = p_tagtype
      and I.ItemID in (select t::int from unnest(string_to_array(p_itemids, ',')) t);
    update dbo.wl_UserTags U set ItemCount = (select count(*) from dbo.wl_ItemsInUserTags I where I.TagID = U.TagID)
    where U.UserID = p_userid and U.TagType = p_tagtype;
$$;
