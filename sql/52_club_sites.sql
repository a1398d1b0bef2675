-- 圈子子站：友情链接和链接类别、圈子标签、推荐到圈子的内容
-- A club's sub-site: its links and link categories (ClubLinks, ClubLinkCategories), its tags
-- (Tags, SqlTagDataProvider) and the items commended to it (CommendedPosts), with the stored
-- procedures that SqlClubDataProvider and SqlTagDataProvider call. LinkType (BaseLinkType) 0 text,
-- 1 picture; IsEnabled 1/0.

create table if not exists dbo.wl_ClubLinkCategories (
    CategoryID   serial primary key,
    ClubID       int not null references dbo.wl_Clubs on delete cascade,
    CategoryName varchar(256) not null default '',
    Description  varchar(512) not null default '',
    SortOrder    int not null default 0
);

create table if not exists dbo.wl_ClubLinks (
    LinkID     serial primary key,
    ClubID     int not null references dbo.wl_Clubs on delete cascade,
    CategoryID int not null references dbo.wl_ClubLinkCategories on delete cascade,
    Title      varchar(256) not null default '',
    LinkTitle  varchar(256) not null default '',
    LinkHref   varchar(512) not null default '',
    LinkType   int not null default 0,
    ImageUrl   varchar(256) not null default '',
    IsEnabled  int not null default 1,
    SortOrder  int not null default 0
);

-- 链接和它的类别名称 Links with their categories' names
create or replace view dbo.wl_ClubLinksView as
    select L.*, C.CategoryName, C.SortOrder as CategorySortOrder
    from dbo.wl_ClubLinks L join dbo.wl_ClubLinkCategories C on C.CategoryID = L.CategoryID;

-- wl_ClubLink_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a link
create or replace function dbo.wl_clublink_createupdatedelete(p_action int, inout p_linkid int, p_clubid int default 0,
    p_categoryid int default 0, p_title text default '', p_linktitle text default '', p_linkhref text default '',
    p_linktype int default 0, p_imageurl text default '', p_isenabled boolean default true, p_sortorder int default 0)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_ClubLinks (ClubID, CategoryID, Title, LinkTitle, LinkHref, LinkType, ImageUrl, IsEnabled, SortOrder)
        values (p_clubid, p_categoryid, coalesce(p_title, ''), coalesce(p_linktitle, ''), coalesce(p_linkhref, ''),
            p_linktype, coalesce(p_imageurl, ''), p_isenabled::int, p_sortorder)
        returning LinkID into p_linkid;
    elsif p_action = 1 then
        update dbo.wl_ClubLinks set CategoryID = p_categoryid, Title = coalesce(p_title, ''), LinkTitle = coalesce(p_linktitle, ''),
            LinkHref = coalesce(p_linkhref, ''), LinkType = p_linktype, ImageUrl = coalesce(p_imageurl, ''),
            IsEnabled = p_isenabled::int, SortOrder = p_sortorder
        where LinkID = p_linkid and ClubID = p_clubid;
    else
        delete from dbo.wl_ClubLinks where LinkID = p_linkid;
    end if;
end $$;

-- wl_ClubLink_Get: a link
create or replace function dbo.wl_clublink_get(p_linkid int)
returns setof dbo.wl_ClubLinksView language sql stable as $$
    select * from dbo.wl_ClubLinksView where LinkID = p_linkid;
$$;

-- wl_ClubLinks_GetSet: a page of a club's links, by their categories' order, then their own
create or replace function dbo.wl_clublinks_getset(p_clubid int, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out links refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    ids := array(select L.LinkID from dbo.wl_ClubLinksView L where L.ClubID = p_clubid
                 order by L.CategorySortOrder, L.CategoryID, L.SortOrder, L.LinkID);
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open links for select L.* from unnest(ids) with ordinality I(id, n) join dbo.wl_ClubLinksView L on L.LinkID = I.id order by I.n;
end $$;

-- wl_ClubLinkCategory_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2, with
-- its links) a link category
create or replace function dbo.wl_clublinkcategory_createupdatedelete(p_action int, inout p_categoryid int,
    p_clubid int default 0, p_categoryname text default '', p_description text default '', p_sortorder int default 0)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_ClubLinkCategories (ClubID, CategoryName, Description, SortOrder)
        values (p_clubid, coalesce(p_categoryname, ''), coalesce(p_description, ''), p_sortorder)
        returning CategoryID into p_categoryid;
    elsif p_action = 1 then
        update dbo.wl_ClubLinkCategories set CategoryName = coalesce(p_categoryname, ''),
            Description = coalesce(p_description, ''), SortOrder = p_sortorder
        where CategoryID = p_categoryid and ClubID = p_clubid;
    else
        delete from dbo.wl_ClubLinkCategories where CategoryID = p_categoryid;
    end if;
end $$;

-- wl_ClubLinkCategories_Get: a club's link categories in their order
create or replace function dbo.wl_clublinkcategories_get(p_clubid int)
returns setof dbo.wl_ClubLinkCategories language sql stable as $$
    select * from dbo.wl_ClubLinkCategories where ClubID = p_clubid order by SortOrder, CategoryID;
$$;

create table if not exists dbo.wl_ClubTags (
    TagID       serial primary key,
    ClubID      int not null references dbo.wl_Clubs on delete cascade,
    TagName     varchar(128) not null,
    CreatedDate timestamp not null default now()
);

create table if not exists dbo.wl_ClubCommendedPosts (
    CommendID       serial primary key,
    ClubID          int not null references dbo.wl_Clubs on delete cascade,
    ApplicationType int not null,
    PostID          int not null,
    SectionID       int not null default 0,
    Subject         varchar(256) not null default '',
    AuthorUserID    int not null default 0,
    Author          varchar(256) not null default '',
    CommenderUserID int not null default 0,
    Commender       varchar(256) not null default '',
    CommendedDate   timestamp not null default now()
);

create table if not exists dbo.wl_ClubCommendedPostsInTags (
    CommendID int not null references dbo.wl_ClubCommendedPosts on delete cascade,
    TagID     int not null references dbo.wl_ClubTags on delete cascade,
    primary key (CommendID, TagID)
);

-- 标签和带它的推荐内容数 Tags with the count of commended items carrying them
create or replace view dbo.wl_ClubTagsView as
    select T.*, (select count(*) from dbo.wl_ClubCommendedPostsInTags I where I.TagID = T.TagID)::int as ItemCount
    from dbo.wl_ClubTags T;

-- wl_ClubTags_Get: a club's tags by name
create or replace function dbo.wl_clubtags_get(p_clubid int)
returns setof dbo.wl_ClubTagsView language sql stable as $$
    select * from dbo.wl_ClubTagsView where ClubID = p_clubid order by TagName, TagID;
$$;

-- wl_ClubTag_Create: creates a club's tag
create or replace function dbo.wl_clubtag_create(p_clubid int, p_tagname text, out p_tagid int)
language sql as $$
    insert into dbo.wl_ClubTags (ClubID, TagName) values (p_clubid, p_tagname) returning TagID;
$$;

-- wl_ClubTag_Delete: deletes the club's tag
create or replace function dbo.wl_clubtag_delete(p_tagid int, p_clubid int)
returns void language sql as $$
    delete from dbo.wl_ClubTags where TagID = p_tagid and ClubID = p_clubid;
$$;

-- wl_ClubCommendedPost_Create: commends an item to a club with the club's tags (a comma
-- separated list of TagIDs of that club)
create or replace function dbo.wl_clubcommendedpost_create(p_clubid int, p_applicationtype int, p_postid int,
    p_sectionid int default 0, p_subject text default '', p_authoruserid int default 0, p_author text default '',
    p_commenderuserid int default 0, p_commender text default '', p_tagids text default '', out p_commendid int)
language plpgsql as $$
begin
    insert into dbo.wl_ClubCommendedPosts (ClubID, ApplicationType, PostID, SectionID, Subject, AuthorUserID, Author,
        CommenderUserID, Commender)
    values (p_clubid, p_applicationtype, p_postid, p_sectionid, coalesce(p_subject, ''), p_authoruserid, coalesce(p_author, ''),
        p_commenderuserid, coalesce(p_commender, ''))
    returning CommendID into p_commendid;
    insert into dbo.wl_ClubCommendedPostsInTags (CommendID, TagID)
    select distinct p_commendid, T.TagID from dbo.wl_ClubTags T
    where T.ClubID = p_clubid and T.TagID in (select t::int from unnest(string_to_array(nullif(p_tagids, ''), ',')) t);
end $$;

-- wl_ClubCommendedPosts_Delete: cancels the commendations (a comma separated list of
-- CommendIDs) of items of one application type
create or replace function dbo.wl_clubcommendedposts_delete(p_applicationtype int, p_commendids text)
returns void language sql as $$
    delete from dbo.wl_ClubCommendedPosts
    where ApplicationType = p_applicationtype and CommendID in (select t::int from unnest(string_to_array(nullif(p_commendids, ''), ',')) t);
$$;

-- wl_ClubCommendedPosts_GetSet: a page of the items of one application type commended to a club
-- (with one of its tags when TagID is above 0), the latest first, then their tags
create or replace function dbo.wl_clubcommendedposts_getset(p_clubid int, p_applicationtype int, p_tagid int,
    p_pageindex int, p_pagesize int, out p_totalrecords int, out posts refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    ids := array(select P.CommendID from dbo.wl_ClubCommendedPosts P
                 where P.ClubID = p_clubid and P.ApplicationType = p_applicationtype
                   and (p_tagid <= 0 or exists (select 1 from dbo.wl_ClubCommendedPostsInTags I where I.CommendID = P.CommendID and I.TagID = p_tagid))
                 order by P.CommendedDate desc, P.CommendID desc);
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open posts for select P.* from unnest(ids) with ordinality I(id, n) join dbo.wl_ClubCommendedPosts P on P.CommendID = I.id order by I.n;
    open tags for select I.CommendID, T.* from dbo.wl_ClubCommendedPostsInTags I join dbo.wl_ClubTagsView T on T.TagID = I.TagID
        where I.CommendID = any(ids) order by T.TagName;
end $$;
