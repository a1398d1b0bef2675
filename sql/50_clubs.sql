-- 圈子：圈子、圈子成员和圈子类别（SqlClubDataProvider 调用的存储过程）
-- Clubs: the clubs, their members and their categories, and the stored procedures that
-- SqlClubDataProvider calls. Values are those of SpaceBuilder.Clubs.Components: Secrecy
-- (ClubSecrecyType) 0 public, 1 half open, 2 private; ClubStatus 0 requested, 1 approved,
-- 11 unapproved, 21 locked; ForumGroupOption 0 none, 1 club only, 2 club and forum group, 3 forum
-- group only; ClubRole 1 member, 2 assistant, 3 owner; a member's Status 0 waiting, 1 approved.

create table if not exists dbo.wl_ClubCategories (
    CategoryID   serial primary key,
    ParentID     int not null default 0,
    CategoryName varchar(256) not null,
    DisplayOrder int not null default 0
);

create table if not exists dbo.wl_Clubs (
    ClubID           serial primary key,
    ClubName         varchar(256) not null default '',
    DomainName       varchar(64) not null default '',
    Brief            varchar(512) not null default '',
    AboutUs          text not null default '',
    JoinNotice       varchar(2000) not null default '',
    CategoryID       int not null default 0,
    AreaID           int not null default 0,
    Secrecy          int not null default 0,
    ForumGroupOption int not null default 0,
    ClubStatus       int not null default 1,
    DisplayOrder     int not null default 0,
    LogoUrl          varchar(256) not null default '',
    PhotoUrl         varchar(256) not null default '',
    Theme            varchar(64) not null default '',
    SecondaryCSS     text not null default '',
    CreatedDate      timestamp not null default now(),
    HitTimes         int not null default 0,
    WeekHitTimes     int not null default 0,
    Points           int not null default 0,
    MemberCount      int not null default 0,
    PostCount        int not null default 0,
    BlogCount        int not null default 0,
    EventCount       int not null default 0,
    PhotoCount       int not null default 0
);
-- 个性域名不分大小写唯一（只有版块组的圈子可以没有）
-- Domain names are unique whatever their case; only a club that is just a forum group has none.
create unique index if not exists ix_wl_Clubs_DomainName on dbo.wl_Clubs (lower(DomainName)) where DomainName <> '';

create table if not exists dbo.wl_ClubMembers (
    ClubID   int not null references dbo.wl_Clubs on delete cascade,
    UserID   int not null references dbo.wl_Users on delete cascade,
    ClubRole int not null default 1,
    Status   int not null default 0,
    JoinDate timestamp not null default now(),
    primary key (ClubID, UserID)
);

-- 类别树：每个类别的深度（根类别为1）和排序路径 The tree of categories: each one's depth (1 for
-- the roots) and sort path
create or replace view dbo.wl_ClubCategoriesTree as
    with recursive T(CategoryID, Depth, Path) as (
        select C.CategoryID, 1, array[C.DisplayOrder, C.CategoryID] from dbo.wl_ClubCategories C where C.ParentID = 0
        union all
        select C.CategoryID, T.Depth + 1, T.Path || array[C.DisplayOrder, C.CategoryID]
        from dbo.wl_ClubCategories C join T on C.ParentID = T.CategoryID
    )
    select * from T;

-- 类别及其所有子类别的ID A category's ID with the IDs of all its children
create or replace function dbo.wl_clubcategory_subtree(p_categoryid int) returns setof int language sql stable as $$
    with recursive S(CategoryID) as (
        select p_categoryid
        union all
        select C.CategoryID from dbo.wl_ClubCategories C join S on C.ParentID = S.CategoryID
    )
    select CategoryID from S;
$$;

-- 圈子的成员数（已批准的） A club's count of approved members
create or replace function dbo.wl_club_updatemembercount(p_clubid int) returns void language sql as $$
    update dbo.wl_Clubs C set MemberCount = (select count(*) from dbo.wl_ClubMembers M where M.ClubID = C.ClubID and M.Status = 1)
    where C.ClubID = p_clubid;
$$;

-- wl_Club_CreateUpdateDelete: creates (Action 0; the user becomes its owner; ClubID -1 when the
-- domain name is taken), updates (1) or deletes (2) a club
create or replace function dbo.wl_club_createupdatedelete(p_action int, inout p_clubid int, p_userid int default 0,
    p_clubname text default '', p_domainname text default '', p_brief text default '', p_aboutus text default '',
    p_joinnotice text default '', p_categoryid int default 0, p_areaid int default 0, p_secrecy int default 0,
    p_forumgroupoption int default 0, p_clubstatus int default 1, p_displayorder int default 0, p_logourl text default '',
    p_photourl text default '', p_theme text default '', p_secondarycss text default '')
language plpgsql as $$
begin
    if p_action = 0 then
        if coalesce(p_domainname, '') <> '' and exists (select 1 from dbo.wl_Clubs C where lower(C.DomainName) = lower(p_domainname)) then
            p_clubid := -1;
            return;
        end if;
        insert into dbo.wl_Clubs (ClubName, DomainName, Brief, AboutUs, JoinNotice, CategoryID, AreaID, Secrecy,
            ForumGroupOption, ClubStatus, DisplayOrder, LogoUrl, PhotoUrl, Theme, SecondaryCSS)
        values (coalesce(p_clubname, ''), coalesce(p_domainname, ''), coalesce(p_brief, ''), coalesce(p_aboutus, ''),
            coalesce(p_joinnotice, ''), p_categoryid, p_areaid, p_secrecy, p_forumgroupoption, p_clubstatus, p_displayorder,
            coalesce(p_logourl, ''), coalesce(p_photourl, ''), coalesce(p_theme, ''), coalesce(p_secondarycss, ''))
        returning ClubID into p_clubid;
        if p_userid > 0 then
            insert into dbo.wl_ClubMembers (ClubID, UserID, ClubRole, Status) values (p_clubid, p_userid, 3, 1);
            perform dbo.wl_club_updatemembercount(p_clubid);
        end if;
    elsif p_action = 1 then
        update dbo.wl_Clubs set ClubName = coalesce(p_clubname, ''), DomainName = coalesce(p_domainname, ''),
            Brief = coalesce(p_brief, ''), AboutUs = coalesce(p_aboutus, ''), JoinNotice = coalesce(p_joinnotice, ''),
            CategoryID = p_categoryid, AreaID = p_areaid, Secrecy = p_secrecy, ForumGroupOption = p_forumgroupoption,
            ClubStatus = p_clubstatus, DisplayOrder = p_displayorder, LogoUrl = coalesce(p_logourl, ''),
            PhotoUrl = coalesce(p_photourl, ''), Theme = coalesce(p_theme, ''), SecondaryCSS = coalesce(p_secondarycss, '')
        where ClubID = p_clubid;
    elsif p_action = 2 then
        delete from dbo.wl_Clubs where ClubID = p_clubid;
    end if;
end $$;

-- wl_Club_Get: a club by its ID or, without one, by its domain name whatever its case
create or replace function dbo.wl_club_get(p_clubid int default null, p_domainname text default null)
returns setof dbo.wl_Clubs language sql stable as $$
    select * from dbo.wl_Clubs C
    where (p_clubid is not null and C.ClubID = p_clubid)
       or (p_clubid is null and C.DomainName <> '' and lower(C.DomainName) = lower(p_domainname));
$$;

-- wl_Club_DomainNameIsExist: whether a club has the domain name, whatever its case
create or replace function dbo.wl_club_domainnameisexist(p_domainname text, out p_isexist boolean) language sql stable as $$
    select exists (select 1 from dbo.wl_Clubs C where C.DomainName <> '' and lower(C.DomainName) = lower(p_domainname));
$$;

-- wl_Clubs_GetSet: a page of the clubs (not the groups that are only forum groups, ForumGroupOption
-- 3) that meet the conditions (-1 leaves one out; a category or area takes in its children),
-- sorted by SortBy (SortClubsBy: 11 week's visits, 1 created,
-- 2 points, 3 members, 4 events, 5 photos, 6 posts, 7 blogs, 8 visits, 9 when the actor joined),
-- SortOrder 1 descending; at most MaxRecords when above 0
create or replace function dbo.wl_clubs_getset(p_categoryid int, p_areaid int, p_sponsoruserid int, p_actoruserid int,
    p_status int, p_secrecy int, p_clubnamefilter text, p_sortby int, p_sortorder int, p_pageindex int, p_pagesize int,
    p_maxrecords int, out p_totalrecords int, out clubs refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select C.ClubID from dbo.wl_Clubs C
        left join dbo.wl_ClubMembers A on A.ClubID = C.ClubID and A.UserID = p_actoruserid and A.Status = 1
        where C.ForumGroupOption <> 3
          and (p_categoryid <= 0 or C.CategoryID in (select dbo.wl_clubcategory_subtree(p_categoryid)))
          and (p_areaid <= 0 or C.AreaID in (select dbo.wl_area_subtree(p_areaid)))
          and (p_sponsoruserid <= 0 or exists (select 1 from dbo.wl_ClubMembers M where M.ClubID = C.ClubID and M.UserID = p_sponsoruserid and M.ClubRole = 3))
          and (p_actoruserid <= 0 or A.UserID is not null)
          and (p_status < 0 or C.ClubStatus = p_status)
          and (p_secrecy < 0 or C.Secrecy = p_secrecy)
          and (coalesce(p_clubnamefilter, '') = '' or strpos(lower(C.ClubName), lower(p_clubnamefilter)) > 0)
        order by
            (case when p_sortorder = 1 then -1 else 1 end) * (case p_sortby
                when 1 then extract(epoch from C.CreatedDate)
                when 2 then C.Points when 3 then C.MemberCount when 4 then C.EventCount when 5 then C.PhotoCount
                when 6 then C.PostCount when 7 then C.BlogCount when 8 then C.HitTimes
                when 9 then extract(epoch from coalesce(A.JoinDate, C.CreatedDate))
                else C.WeekHitTimes end),
            (case when p_sortorder = 1 then -C.ClubID else C.ClubID end)
        limit case when p_maxrecords > 0 then p_maxrecords end) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := ids[p_pageindex * p_pagesize + 1 : (p_pageindex + 1) * p_pagesize];
    open clubs for select C.* from unnest(ids) with ordinality I(id, n) join dbo.wl_Clubs C on C.ClubID = I.id order by I.n;
end $$;

-- wl_Clubs_GetForumGroups: the clubs that are forum groups only (ForumGroupOption 3), and with
-- the flag those that are clubs and forum groups (2), by their sort order
create or replace function dbo.wl_clubs_getforumgroups(p_includeclubforumgroups boolean)
returns setof dbo.wl_Clubs language sql stable as $$
    select * from dbo.wl_Clubs C
    where C.ForumGroupOption = 3 or (p_includeclubforumgroups and C.ForumGroupOption = 2)
    order by C.DisplayOrder, C.ClubID;
$$;

-- wl_ClubMember_CreateUpdateDelete: adds (Action 0), updates the role and status of (1) or
-- removes (2) a member, then counts the club's approved members
create or replace function dbo.wl_clubmember_createupdatedelete(p_action int, p_clubid int, p_userid int,
    p_clubrole int default 1, p_status int default 0)
returns void language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_ClubMembers (ClubID, UserID, ClubRole, Status) values (p_clubid, p_userid, p_clubrole, p_status)
        on conflict do nothing;
    elsif p_action = 1 then
        update dbo.wl_ClubMembers set ClubRole = p_clubrole, Status = p_status where ClubID = p_clubid and UserID = p_userid;
    else
        delete from dbo.wl_ClubMembers where ClubID = p_clubid and UserID = p_userid;
    end if;
    perform dbo.wl_club_updatemembercount(p_clubid);
end $$;

-- 成员和他们的用户资料 Members with their users' columns
create or replace view dbo.wl_ClubMembersView as
    select M.ClubID, M.ClubRole, M.Status, M.JoinDate, U.*
    from dbo.wl_ClubMembers M join dbo.wl_Users U on U.UserID = M.UserID;

-- wl_ClubMembers_Get: all the club's members, those waiting too
create or replace function dbo.wl_clubmembers_get(p_clubid int)
returns setof dbo.wl_ClubMembersView language sql stable as $$
    select * from dbo.wl_ClubMembersView V where V.ClubID = p_clubid order by V.JoinDate, V.UserID;
$$;

-- wl_ClubMembers_GetSet: a page of the club's members with the status (-1 any), sorted by
-- SortBy (SortClubMembersBy: 0 join date, 1 user name, 2 role), SortOrder 1 descending
create or replace function dbo.wl_clubmembers_getset(p_clubid int, p_status int, p_sortby int, p_sortorder int,
    p_pageindex int, p_pagesize int, out p_totalrecords int, out members refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select V.UserID from dbo.wl_ClubMembersView V
        where V.ClubID = p_clubid and (p_status < 0 or V.Status = p_status)
        order by
            case when p_sortorder = 1 and p_sortby = 1 then lower(V.UserName) end desc,
            case when p_sortorder <> 1 and p_sortby = 1 then lower(V.UserName) end,
            (case when p_sortorder = 1 then -1 else 1 end) * (case p_sortby when 2 then V.ClubRole else extract(epoch from V.JoinDate) end),
            V.UserID) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := ids[p_pageindex * p_pagesize + 1 : (p_pageindex + 1) * p_pagesize];
    open members for select V.* from unnest(ids) with ordinality I(id, n)
        join dbo.wl_ClubMembersView V on V.UserID = I.id and V.ClubID = p_clubid order by I.n;
end $$;

-- wl_ClubCategory_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a category
-- with its children; Status 1 and nothing deleted while approved or other clubs remain in them
create or replace function dbo.wl_clubcategory_createupdatedelete(p_action int, inout p_categoryid int, out p_status int,
    p_parentid int default 0, p_categoryname text default '', p_displayorder int default 0)
language plpgsql as $$
begin
    p_status := 0;
    if p_action = 0 then
        insert into dbo.wl_ClubCategories (ParentID, CategoryName, DisplayOrder)
        values (coalesce(p_parentid, 0), coalesce(p_categoryname, ''), coalesce(p_displayorder, 0))
        returning CategoryID into p_categoryid;
    elsif p_action = 1 then
        update dbo.wl_ClubCategories set ParentID = coalesce(p_parentid, 0), CategoryName = coalesce(p_categoryname, ''),
            DisplayOrder = coalesce(p_displayorder, 0)
        where CategoryID = p_categoryid;
    elsif exists (select 1 from dbo.wl_Clubs C where C.CategoryID in (select dbo.wl_clubcategory_subtree(p_categoryid))) then
        p_status := 1;
    else
        delete from dbo.wl_ClubCategories where CategoryID in (select dbo.wl_clubcategory_subtree(p_categoryid));
    end if;
end $$;

-- wl_ClubCategories_Get: all the categories in tree order, with the approved clubs in each and
-- its children
create or replace function dbo.wl_clubcategories_get()
returns table (CategoryID int, ParentID int, CategoryName varchar, Depth int, DisplayOrder int, CumulateClubCount int)
language sql stable as $$
    select C.CategoryID, C.ParentID, C.CategoryName, T.Depth, C.DisplayOrder,
        (select count(*)::int from dbo.wl_Clubs B where B.ClubStatus = 1 and B.CategoryID in (select dbo.wl_clubcategory_subtree(C.CategoryID)))
    from dbo.wl_ClubCategories C join dbo.wl_ClubCategoriesTree T on T.CategoryID = C.CategoryID
    order by T.Path;
$$;
