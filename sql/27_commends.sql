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

-- wl_CommendedItems_GetSet: a page of the commended things (values not above 0, and CommendType
-- -1, leave a condition out), by sort order, then the latest first
create or replace function dbo.wl_commendeditems_getset(p_commendtype int, p_typeid int, p_itemid int,
    p_pageindex int, p_pagesize int, out p_totalrecords int, out items refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    ids := array(select C.CommendID from dbo.wl_CommendedItems C
                 where (p_commendtype < 0 or C.CommendType = p_commendtype) and (p_typeid <= 0 or C.TypeID = p_typeid)
                   and (p_itemid <= 0 or C.ItemID = p_itemid)
                 order by C.SortOrder, C.CommendedDate desc, C.CommendID desc);
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open items for select C.* from unnest(ids) with ordinality I(id, n) join dbo.wl_CommendedItems C on C.CommendID = I.id order by I.n;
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
