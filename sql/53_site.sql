-- 站点的友情链接和类别、表情、站点统计（后台的站点设置页）
-- The site's links and their categories (SiteLinks, SiteLinkCategories), the emoticons (Smilies)
-- and the site's statistics, with the stored procedures that SqlCommonDataProvider calls for the
-- console's site pages. LinkType (BaseLinkType) 0 text, 1 picture; IsEnabled 1/0.

create table if not exists dbo.wl_SiteLinkCategories (
    CategoryID   serial primary key,
    CategoryName varchar(256) not null default '',
    Description  varchar(512) not null default '',
    SortOrder    int not null default 0
);

create table if not exists dbo.wl_SiteLinks (
    LinkID     serial primary key,
    CategoryID int not null references dbo.wl_SiteLinkCategories on delete cascade,
    Title      varchar(256) not null default '',
    LinkTitle  varchar(256) not null default '',
    LinkHref   varchar(512) not null default '',
    LinkType   int not null default 0,
    ImageUrl   varchar(256) not null default '',
    IsEnabled  int not null default 1,
    SortOrder  int not null default 0
);

-- 链接和它的类别名称 Links with their categories' names
create or replace view dbo.wl_SiteLinksView as
    select L.*, C.CategoryName, C.SortOrder as CategorySortOrder
    from dbo.wl_SiteLinks L join dbo.wl_SiteLinkCategories C on C.CategoryID = L.CategoryID;

-- wl_SiteLink_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a link
create or replace function dbo.wl_sitelink_createupdatedelete(p_action int, inout p_linkid int,
    p_categoryid int default 0, p_title text default '', p_linktitle text default '', p_linkhref text default '',
    p_linktype int default 0, p_imageurl text default '', p_isenabled boolean default true, p_sortorder int default 0)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_SiteLinks (CategoryID, Title, LinkTitle, LinkHref, LinkType, ImageUrl, IsEnabled, SortOrder)
        values (p_categoryid, coalesce(p_title, ''), coalesce(p_linktitle, ''), coalesce(p_linkhref, ''),
            p_linktype, coalesce(p_imageurl, ''), p_isenabled::int, p_sortorder)
        returning LinkID into p_linkid;
    elsif p_action = 1 then
        update dbo.wl_SiteLinks set CategoryID = p_categoryid, Title = coalesce(p_title, ''), LinkTitle = coalesce(p_linktitle, ''),
            LinkHref = coalesce(p_linkhref, ''), LinkType = p_linktype, ImageUrl = coalesce(p_imageurl, ''),
            IsEnabled = p_isenabled::int, SortOrder = p_sortorder
        where LinkID = p_linkid;
    else
        delete from dbo.wl_SiteLinks where LinkID = p_linkid;
    end if;
end $$;

-- wl_SiteLink_Get: a link
create or replace function dbo.wl_sitelink_get(p_linkid int)
returns setof dbo.wl_SiteLinksView language sql stable as $$
    select * from dbo.wl_SiteLinksView where LinkID = p_linkid;
$$;

-- wl_SiteLinks_GetSet: a page of the links of a category (0 all), of a type (-1 all), on (1),
-- off (2) or both (0); by their categories' and their own order (SortBy 0) or by their text (1),
-- ascending (SortOrder 0) or descending (1)
create or replace function dbo.wl_sitelinks_getset(p_categoryid int default 0, p_linktype int default -1,
    p_enabled int default 0, p_sortby int default 0, p_sortorder int default 0, p_pageindex int default 0,
    p_pagesize int default 20, out p_totalrecords int, out links refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    ids := array(select T.LinkID from (
                     select L.LinkID, row_number() over (order by case when p_sortby = 1 then lower(L.Title) end,
                         L.CategorySortOrder, L.CategoryID, L.SortOrder, L.LinkID) as n
                     from dbo.wl_SiteLinksView L
                     where (p_categoryid = 0 or L.CategoryID = p_categoryid)
                       and (p_linktype = -1 or L.LinkType = p_linktype)
                       and (p_enabled = 0 or L.IsEnabled = case when p_enabled = 1 then 1 else 0 end)) T
                 order by case when p_sortorder = 1 then -T.n else T.n end);
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open links for select L.* from unnest(ids) with ordinality I(id, n) join dbo.wl_SiteLinksView L on L.LinkID = I.id order by I.n;
end $$;

-- wl_SiteLinkCategory_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2, with
-- its links) a link category
create or replace function dbo.wl_sitelinkcategory_createupdatedelete(p_action int, inout p_categoryid int,
    p_categoryname text default '', p_description text default '', p_sortorder int default 0)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_SiteLinkCategories (CategoryName, Description, SortOrder)
        values (coalesce(p_categoryname, ''), coalesce(p_description, ''), p_sortorder)
        returning CategoryID into p_categoryid;
    elsif p_action = 1 then
        update dbo.wl_SiteLinkCategories set CategoryName = coalesce(p_categoryname, ''),
            Description = coalesce(p_description, ''), SortOrder = p_sortorder
        where CategoryID = p_categoryid;
    else
        delete from dbo.wl_SiteLinkCategories where CategoryID = p_categoryid;
    end if;
end $$;

-- wl_SiteLinkCategories_GetSet: a page of the link categories in their order
create or replace function dbo.wl_sitelinkcategories_getset(p_pageindex int default 0, p_pagesize int default 2147483647,
    out p_totalrecords int, out categories refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    ids := array(select C.CategoryID from dbo.wl_SiteLinkCategories C order by C.SortOrder, C.CategoryID);
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open categories for select C.* from unnest(ids) with ordinality I(id, n) join dbo.wl_SiteLinkCategories C on C.CategoryID = I.id order by I.n;
end $$;

-- 表情：表第一次创建时放入几个（图片为空白的占位图）
-- The emoticons; a few are put in when the table is first made, their pictures blank
-- placeholders in Utility/Emoticons.
do $$
begin
    if to_regclass('dbo.wl_smilies') is null then
        create table dbo.wl_Smilies (
            SmileyID   serial primary key,
            SmileyCode varchar(32) not null default '',
            SmileyUrl  varchar(256) not null default '',
            SmileyText varchar(256) not null default ''
        );
        insert into dbo.wl_Smilies (SmileyCode, SmileyUrl, SmileyText) values
            (':)', 'smile.gif', '微笑'),
            (':(', 'sad.gif', '难过'),
            (':D', 'laugh.gif', '大笑');
    end if;
end $$;

-- wl_Smilies_Get: all the emoticons
create or replace function dbo.wl_smilies_get()
returns setof dbo.wl_Smilies language sql stable as $$
    select * from dbo.wl_Smilies order by SmileyID;
$$;

-- wl_Smiley_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) an emoticon
create or replace function dbo.wl_smiley_createupdatedelete(p_action int, inout p_smileyid int,
    p_smileycode text default '', p_smileyurl text default '', p_smileytext text default '')
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_Smilies (SmileyCode, SmileyUrl, SmileyText)
        values (coalesce(p_smileycode, ''), coalesce(p_smileyurl, ''), coalesce(p_smileytext, ''))
        returning SmileyID into p_smileyid;
    elsif p_action = 1 then
        update dbo.wl_Smilies set SmileyCode = coalesce(p_smileycode, ''), SmileyUrl = coalesce(p_smileyurl, ''),
            SmileyText = coalesce(p_smileytext, '')
        where SmileyID = p_smileyid;
    else
        delete from dbo.wl_Smilies where SmileyID = p_smileyid;
    end if;
end $$;

-- wl_SiteStatistics_Get: the counts of members and of approved clubs
create or replace function dbo.wl_sitestatistics_get()
returns table (TotalUsers int, TotalClubs int) language sql stable as $$
    select (select count(*)::int from dbo.wl_Users U where U.UserID > 0),
           (select count(*)::int from dbo.wl_Clubs C where C.ClubStatus = 1);
$$;
