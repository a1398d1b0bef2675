-- 推荐：站点页面上展示的推荐对象（SqlCommendDataProvider 调用的存储过程）
-- Commended things shown on the site's pages, with the stored procedures that
-- SqlCommendDataProvider calls. CommendType: 1 club, 2 event, 3 weblog, 4 article, 5 gallery,
-- 6 picture, 7 bookmarks, 8 bookmark, 9 file gallery, 10 forum thread, 11 post in a section.

create table if not exists dbo.wl_CommendedItems (
    CommendID       serial primary key,
    CommendType     int not null,
    TypeID          int not null default 0,
    ItemID          int not null,
    ItemName        varchar(256) not null default '',
    ApplicationKey  varchar(256) not null default '',
    AuthorUserID    int not null default 0,
    Author          varchar(256) not null default '',
    CommenderUserID int not null default 0,
    Commender       varchar(256) not null default '',
    CommendedDate   timestamp not null default now(),
    SortOrder       int not null default 0
);

-- 推荐类别 Commendation categories, numbered by the administrator
create table if not exists dbo.wl_CommendedItemTypes (
    TypeID          int primary key,
    CommendType     int not null,
    TypeName        varchar(256) not null default '',
    TypeDescription varchar(512) not null default ''
);

-- the rows that the commended things' procedures return: with the category's name
create or replace view dbo.wl_CommendedItemsView as
    select C.*, coalesce(T.TypeName, '') as TypeName
    from dbo.wl_CommendedItems C left join dbo.wl_CommendedItemTypes T on T.TypeID = C.TypeID;

-- wl_CommendedItems_GetSet: a page of the commended things (values not above 0, and CommendType
-- -1, leave a condition out), with their category's name; SortBy 0 by sort order, then the latest
-- first, 1 by the date commended; SortOrder 1 turns it round
drop function if exists dbo.wl_commendeditems_getset(int, int, int, int, int);
create or replace function dbo.wl_commendeditems_getset(p_commendtype int, p_typeid int, p_itemid int,
    p_pageindex int, p_pagesize int, p_sortby int default 0, p_sortorder int default 0,
    out p_totalrecords int, out items refcursor)
language plpgsql as $$
declare
    ids int[];
    dir int := case when p_sortorder = 1 then -1 else 1 end;
begin
    ids := array(select C.CommendID from dbo.wl_CommendedItems C
                 where (p_commendtype < 0 or C.CommendType = p_commendtype) and (p_typeid <= 0 or C.TypeID = p_typeid)
                   and (p_itemid <= 0 or C.ItemID = p_itemid)
                 order by case when p_sortby = 1 then 0 else C.SortOrder * dir end,
                          case when p_sortby = 1 then extract(epoch from C.CommendedDate) * dir else -extract(epoch from C.CommendedDate) end,
                          C.CommendID * (case when p_sortby = 1 then dir else -1 end));
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open items for select C.* from unnest(ids) with ordinality I(id, n) join dbo.wl_CommendedItemsView C on C.CommendID = I.id order by I.n;
end $$;

-- wl_CommendedItem_Create: commends a thing
create or replace function dbo.wl_commendeditem_create(p_commendtype int, p_itemid int, p_typeid int default 0,
    p_itemname text default '', p_applicationkey text default '', p_authoruserid int default 0, p_author text default '',
    p_commenderuserid int default 0, p_commender text default '', p_sortorder int default 0, out p_commendid int)
language sql as $$
    insert into dbo.wl_CommendedItems (CommendType, TypeID, ItemID, ItemName, ApplicationKey, AuthorUserID, Author,
        CommenderUserID, Commender, SortOrder)
    values (p_commendtype, p_typeid, p_itemid, coalesce(p_itemname, ''), coalesce(p_applicationkey, ''), p_authoruserid,
        coalesce(p_author, ''), p_commenderuserid, coalesce(p_commender, ''), p_sortorder)
    returning CommendID;
$$;

-- wl_CommendedItem_Get: a commended thing with its category's name
create or replace function dbo.wl_commendeditem_get(p_commendid int)
returns setof dbo.wl_CommendedItemsView language sql stable as $$
    select * from dbo.wl_CommendedItemsView where CommendID = p_commendid;
$$;

-- wl_CommendedItem_Update: a commended thing's category, name and sort order
create or replace function dbo.wl_commendeditem_update(p_commendid int, p_typeid int, p_itemname text, p_sortorder int)
returns void language sql as $$
    update dbo.wl_CommendedItems set TypeID = p_typeid, ItemName = coalesce(p_itemname, ''), SortOrder = p_sortorder
    where CommendID = p_commendid;
$$;

-- wl_CommendedItem_Delete: withdraws a commendation
create or replace function dbo.wl_commendeditem_delete(p_commendid int) returns void language sql as $$
    delete from dbo.wl_CommendedItems where CommendID = p_commendid;
$$;

-- wl_CommendedItemTypes_Get: the categories commending a kind of thing (-1 all), by ID
create or replace function dbo.wl_commendeditemtypes_get(p_commendtype int)
returns setof dbo.wl_CommendedItemTypes language sql stable as $$
    select * from dbo.wl_CommendedItemTypes where p_commendtype < 0 or CommendType = p_commendtype order by TypeID;
$$;

-- wl_CommendedItemType_Get: the category with this ID
create or replace function dbo.wl_commendeditemtype_get(p_typeid int)
returns setof dbo.wl_CommendedItemTypes language sql stable as $$
    select * from dbo.wl_CommendedItemTypes where TypeID = p_typeid;
$$;

-- wl_CommendedItemType_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a category;
-- deleting takes the commendations in it too
create or replace function dbo.wl_commendeditemtype_createupdatedelete(p_action int, p_typeid int, p_commendtype int default 1,
    p_typename text default '', p_typedescription text default '')
returns void language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_CommendedItemTypes (TypeID, CommendType, TypeName, TypeDescription)
        values (p_typeid, p_commendtype, coalesce(p_typename, ''), coalesce(p_typedescription, ''));
    elsif p_action = 1 then
        update dbo.wl_CommendedItemTypes set CommendType = p_commendtype, TypeName = coalesce(p_typename, ''),
            TypeDescription = coalesce(p_typedescription, '') where TypeID = p_typeid;
    else
        delete from dbo.wl_CommendedItems where TypeID = p_typeid;
        delete from dbo.wl_CommendedItemTypes where TypeID = p_typeid;
    end if;
end $$;

-- 推荐用户和推荐用户的类别 Commended users and their categories (UserType: 1 person, 2 company)
create table if not exists dbo.wl_CommendedUserTypes (
    TypeID          int primary key,
    UserType        int not null default 1,
    TypeName        varchar(256) not null default '',
    TypeDescription varchar(512) not null default ''
);

create table if not exists dbo.wl_CommendedUsers (
    CommendID     serial primary key,
    TypeID        int not null,
    UserID        int not null,
    CommendedDate timestamp not null default now(),
    SortOrder     int not null default 0
);

-- the rows that the commended users' procedures return: with the category's name and the user's
-- nickname, or user name when there is none
create or replace view dbo.wl_CommendedUsersView as
    select C.*, coalesce(T.TypeName, '') as TypeName, coalesce(T.UserType, 1) as UserType,
        coalesce(nullif(U.NickName, ''), U.UserName, '') as DisplayName
    from dbo.wl_CommendedUsers C left join dbo.wl_CommendedUserTypes T on T.TypeID = C.TypeID
    left join dbo.wl_Users U on U.UserID = C.UserID;

-- wl_CommendedUsers_GetSet: a page of the commended users of a type of user, in a category (TypeID
-- above 0); SortBy 0 by sort order, then the latest first, 1 by the date commended; SortOrder 1
-- turns it round
create or replace function dbo.wl_commendedusers_getset(p_typeid int, p_usertype int, p_sortby int default 0,
    p_sortorder int default 0, p_pageindex int default 0, p_pagesize int default 10,
    out p_totalrecords int, out users refcursor)
language plpgsql as $$
declare
    ids int[];
    dir int := case when p_sortorder = 1 then -1 else 1 end;
begin
    ids := array(select C.CommendID from dbo.wl_CommendedUsersView C
                 where (p_typeid <= 0 or C.TypeID = p_typeid) and C.UserType = p_usertype
                 order by case when p_sortby = 1 then 0 else C.SortOrder * dir end,
                          case when p_sortby = 1 then extract(epoch from C.CommendedDate) * dir else -extract(epoch from C.CommendedDate) end,
                          C.CommendID * (case when p_sortby = 1 then dir else -1 end));
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open users for select C.* from unnest(ids) with ordinality I(id, n) join dbo.wl_CommendedUsersView C on C.CommendID = I.id order by I.n;
end $$;

-- wl_CommendedUser_Get: a commended user
create or replace function dbo.wl_commendeduser_get(p_commendid int)
returns setof dbo.wl_CommendedUsersView language sql stable as $$
    select * from dbo.wl_CommendedUsersView where CommendID = p_commendid;
$$;

-- wl_CommendedUser_CreateUpdateDelete: commends a user (Action 0, the new CommendID comes back),
-- stores the category and sort order (1) or withdraws (2)
create or replace function dbo.wl_commendeduser_createupdatedelete(p_action int, inout p_commendid int,
    p_typeid int default 0, p_userid int default 0, p_sortorder int default 0)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_CommendedUsers (TypeID, UserID, SortOrder) values (p_typeid, p_userid, p_sortorder)
        returning CommendID into p_commendid;
    elsif p_action = 1 then
        update dbo.wl_CommendedUsers set TypeID = p_typeid, SortOrder = p_sortorder where CommendID = p_commendid;
    else
        delete from dbo.wl_CommendedUsers where CommendID = p_commendid;
    end if;
end $$;

-- wl_CommendedUserTypes_Get: the categories commending users of a type, by ID
create or replace function dbo.wl_commendedusertypes_get(p_usertype int)
returns setof dbo.wl_CommendedUserTypes language sql stable as $$
    select * from dbo.wl_CommendedUserTypes where UserType = p_usertype order by TypeID;
$$;

-- wl_CommendedUserType_Get: the category with this ID
create or replace function dbo.wl_commendedusertype_get(p_typeid int)
returns setof dbo.wl_CommendedUserTypes language sql stable as $$
    select * from dbo.wl_CommendedUserTypes where TypeID = p_typeid;
$$;

-- wl_CommendedUserType_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a category;
-- deleting takes the commendations in it too
create or replace function dbo.wl_commendedusertype_createupdatedelete(p_action int, p_typeid int, p_usertype int default 1,
    p_typename text default '', p_typedescription text default '')
returns void language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_CommendedUserTypes (TypeID, UserType, TypeName, TypeDescription)
        values (p_typeid, p_usertype, coalesce(p_typename, ''), coalesce(p_typedescription, ''));
    elsif p_action = 1 then
        update dbo.wl_CommendedUserTypes set UserType = p_usertype, TypeName = coalesce(p_typename, ''),
            TypeDescription = coalesce(p_typedescription, '') where TypeID = p_typeid;
    else
        delete from dbo.wl_CommendedUsers where TypeID = p_typeid;
        delete from dbo.wl_CommendedUserTypes where TypeID = p_typeid;
    end if;
end $$;
