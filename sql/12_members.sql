-- 后台管理的会员：帐号设置、查询、删除、角色、积分和等级
-- The members in the console: account settings, queries, deletion, roles, points and ranks.

-- 用户的帐号设置、积分和等级（个人资料的其他项尚未保存）
-- A user's account settings, points and rank (the rest of a person's profile is not kept yet).
alter table dbo.wl_Users
    add column if not exists CommonName varchar(64) not null default '',
    add column if not exists LastLoginDate timestamp not null default now(),
    add column if not exists IsAvatarApproved int not null default 1,
    add column if not exists ForceLogin int not null default 0,
    add column if not exists EnableAvatar int not null default 1,
    add column if not exists EnableDisplayInMemberList int not null default 1,
    add column if not exists BannedUntil timestamp not null default now(),
    add column if not exists BanReason int not null default 0,
    add column if not exists BasicPoints real not null default 0,
    add column if not exists ReportPoints real not null default 0,
    add column if not exists CreditPoints real not null default 0,
    add column if not exists TradePoints real not null default 0,
    add column if not exists Rank int not null default 0,
    add column if not exists Views int not null default 0,
    add column if not exists WeekViews int not null default 0,
    add column if not exists FriendCount int not null default 0;

-- 后台管理员的角色
-- The roles of the console's administrators.
insert into dbo.wl_Roles (RoleName, Description) values
    ('MemberAdministrator', '会员管理员'),
    ('MessageAdministrator', '消息管理员'),
    ('UserDomainAdministrator', '用户空间管理员'),
    ('BlogAdministrator', '博客管理员'),
    ('ForumAdministrator', '论坛管理员'),
    ('ClubAdministrator', '圈子管理员'),
    ('EventAdministrator', '活动管理员'),
    ('NewsAdministrator', '资讯管理员'),
    ('FileAdministrator', '文件管理员'),
    ('GalleryAdministrator', '相册管理员')
on conflict (RoleName) do nothing;
-- 内容（推荐）和网摘管理员 The content (commendation) and bookmark administrators
insert into dbo.wl_Roles (RoleName, Description) values
    ('ContentAdministrator', '内容管理员'),
    ('BookmarkAdministrator', '网摘管理员')
on conflict (RoleName) do nothing;

-- wl_User_Update: a user's account; a person's settings are left as they are when not given
create or replace function dbo.wl_user_update(p_userid int, p_email text, p_nickname text, p_accountstatus int,
    p_commonname text default null, p_isavatarapproved boolean default null, p_forcelogin boolean default null,
    p_enableavatar boolean default null, p_enabledisplayinmemberlist boolean default null,
    p_banneduntil timestamp default null, p_banreason int default null)
returns void language sql as $$
    update dbo.wl_Users set Email = coalesce(p_email, ''), NickName = coalesce(p_nickname, ''), AccountStatus = p_accountstatus,
        CommonName = coalesce(p_commonname, CommonName),
        IsAvatarApproved = coalesce(p_isavatarapproved::int, IsAvatarApproved),
        ForceLogin = coalesce(p_forcelogin::int, ForceLogin),
        EnableAvatar = coalesce(p_enableavatar::int, EnableAvatar),
        EnableDisplayInMemberList = coalesce(p_enabledisplayinmemberlist::int, EnableDisplayInMemberList),
        BannedUntil = coalesce(p_banneduntil, BannedUntil), BanReason = coalesce(p_banreason, BanReason)
    where UserID = p_userid;
$$;

-- wl_User_UpdatePassword: a user's password, in its stored form
create or replace function dbo.wl_user_updatepassword(p_userid int, p_password text, p_passwordformat int)
returns void language sql as $$
    update dbo.wl_Users set Password = p_password, PasswordFormat = p_passwordformat where UserID = p_userid;
$$;

-- wl_User_Delete: deletes a user (Status 0; 1 no such user, 2 no user NewUserName). The user's
-- rows in the tables with a UserID column go to NewUserName (ReassignContent) or are deleted,
-- with the rows that refer to them (the foreign keys cascade); the tables whose
-- UserID refers to wl_Users (roles, club members, moderators) lose the user's rows with the user.
-- A row that would repeat a key of NewUserName's is deleted.
create or replace function dbo.wl_user_delete(p_userid int, p_newusername text, p_reassigncontent boolean, out p_status int)
language plpgsql as $$
declare
    newid int;
    t text;
begin
    if not exists (select 1 from dbo.wl_Users where UserID = p_userid) then
        p_status := 1;
        return;
    end if;
    select UserID into newid from dbo.wl_Users where lower(UserName) = lower(p_newusername);
    if newid is null or newid = p_userid then
        p_status := 2;
        return;
    end if;
    for t in
        select C.table_name from information_schema.columns C
        join information_schema.tables T on T.table_schema = C.table_schema and T.table_name = C.table_name
        where C.table_schema = 'dbo' and lower(C.column_name) = 'userid' and T.table_type = 'BASE TABLE'
          and C.table_name <> 'wl_users'
          and not exists (select 1 from pg_constraint K where K.contype = 'f' and K.conrelid = format('dbo.%I', C.table_name)::regclass
                          and K.confrelid = 'dbo.wl_users'::regclass)
    loop
        if not p_reassigncontent then
            begin
                execute format('delete from dbo.%I where UserID = $1', t) using p_userid;
            exception when foreign_key_violation then
                null;
            end;
        end if;
        begin
            execute format('update dbo.%I set UserID = $1 where UserID = $2', t) using newid, p_userid;
        exception when unique_violation then
            execute format('delete from dbo.%I where UserID = $1', t) using p_userid;
        end;
    end loop;
    delete from dbo.wl_Users where UserID = p_userid;
    p_status := 0;
end $$;

-- wl_Users_GetPersonUsers: a page of the persons whose names, e-mail address, real name and nick
-- name hold the filters (any case), in the role (RoleID above 0) and with the status (9999 any),
-- hidden ones only with IncludeHiddenUsers; sorted by SortBy (SortPersonUsersBy: 0 registered,
-- 1 last sign-in, 2 user name, 3 e-mail, 4 visits, 5 visits this week, 6 points, 7 rank,
-- 8 friends), SortOrder 1 descending
create or replace function dbo.wl_users_getpersonusers(p_usernamefilter text default '', p_emailfilter text default '',
    p_commonnamefilter text default '', p_nicknamefilter text default '', p_roleid int default 0,
    p_accountstatus int default 9999, p_includehiddenusers boolean default true, p_sortby int default 0,
    p_sortorder int default 1, p_pageindex int default 0, p_pagesize int default 20,
    out p_totalrecords int, out users refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    select array(
        select U.UserID from dbo.wl_Users U
        where U.UserType = 1
          and strpos(lower(U.UserName), lower(coalesce(p_usernamefilter, ''))) > 0
          and strpos(lower(U.Email), lower(coalesce(p_emailfilter, ''))) > 0
          and strpos(lower(U.CommonName), lower(coalesce(p_commonnamefilter, ''))) > 0
          and strpos(lower(U.NickName), lower(coalesce(p_nicknamefilter, ''))) > 0
          and (p_roleid <= 0 or exists (select 1 from dbo.wl_UsersInRoles R where R.UserID = U.UserID and R.RoleID = p_roleid))
          and (p_accountstatus = 9999 or U.AccountStatus = p_accountstatus)
          and (p_includehiddenusers or U.EnableDisplayInMemberList = 1)
        order by
            case when p_sortorder = 1 and p_sortby = 2 then lower(U.UserName) when p_sortorder = 1 and p_sortby = 3 then lower(U.Email) end desc,
            case when p_sortorder <> 1 and p_sortby = 2 then lower(U.UserName) when p_sortorder <> 1 and p_sortby = 3 then lower(U.Email) end,
            (case when p_sortorder = 1 then -1 else 1 end) * (case p_sortby
                when 1 then extract(epoch from U.LastLoginDate)
                when 4 then U.Views when 5 then U.WeekViews when 6 then U.BasicPoints when 7 then U.Rank when 8 then U.FriendCount
                else extract(epoch from U.DateCreated) end),
            (case when p_sortorder = 1 then -U.UserID else U.UserID end)) into ids;
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open users for select U.* from unnest(ids) with ordinality I(id, n) join dbo.wl_Users U on U.UserID = I.id order by I.n;
end $$;

-- wl_Roles_RemoveUserFromAllRoles: takes the user out of all roles
create or replace function dbo.wl_roles_removeuserfromallroles(p_userid int) returns void language sql as $$
    delete from dbo.wl_UsersInRoles where UserID = p_userid;
$$;

-- wl_Roles_AddUserToRole: puts the user in the role named RoleName (any case)
create or replace function dbo.wl_roles_addusertorole(p_userid int, p_rolename text) returns void language sql as $$
    insert into dbo.wl_UsersInRoles (UserID, RoleID)
    select p_userid, R.RoleID from dbo.wl_Roles R where lower(R.RoleName) = lower(p_rolename)
    on conflict do nothing;
$$;

-- 积分项和积分记录 Point items and point records
create table if not exists dbo.wl_UserPointItems (
    ItemID        int primary key,
    Category      int not null default 1,
    ItemName      varchar(64) not null,
    Description   varchar(512) not null default '',
    BasicPoints   real not null default 0,
    ReportPoints  real not null default 0,
    CreditPoints  real not null default 0,
    TradePoints   real not null default 0,
    DisplayOrder  int not null default 0
);
-- UserPointItemEnum: 1 awarded, 2 deducted by an administrator (CategoryOfPoint 1, the basic items)
insert into dbo.wl_UserPointItems (ItemID, Category, ItemName, Description, DisplayOrder) values
    (1, 1, '管理员奖励', '管理员手工奖励的积分', 1),
    (2, 1, '管理员处罚', '管理员手工扣除的积分', 2)
on conflict (ItemID) do nothing;

create table if not exists dbo.wl_UserPointRecords (
    RecordID       serial primary key,
    UserID         int not null,
    PointItem      int not null,
    PointCategory  int not null,
    Points         real not null,
    Description    varchar(512) not null default '',
    DateCreated    timestamp not null default now()
);

-- 用户等级 User ranks
create table if not exists dbo.wl_UserRanks (
    Rank        int primary key,
    PointLower  int not null,
    PointUpper  int not null,
    TitleOfUserRankType1 varchar(64) not null default '',
    TitleOfUserRankType2 varchar(64) not null default '',
    TitleOfUserRankType3 varchar(64) not null default '',
    TitleOfUserRankType4 varchar(64) not null default '',
    TitleOfUserRankType5 varchar(64) not null default '',
    TitleOfUserRankType6 varchar(64) not null default '',
    TitleOfUserRankType7 varchar(64) not null default '',
    TitleOfUserRankType8 varchar(64) not null default '',
    TitleOfUserRankType9 varchar(64) not null default '',
    TitleOfUserRankType10 varchar(64) not null default ''
);
insert into dbo.wl_UserRanks (Rank, PointLower, PointUpper, TitleOfUserRankType1) values
    (1, 0, 99, '新手上路'),
    (2, 100, 499, '初级会员'),
    (3, 500, 1999, '中级会员'),
    (4, 2000, 9999, '高级会员'),
    (5, 10000, 99999, '资深会员')
on conflict (Rank) do nothing;

-- dbo.wl_user_rankof: the rank whose range holds the basic points (the highest such), else 0
create or replace function dbo.wl_user_rankof(p_points real) returns int language sql stable as $$
    select coalesce((select R.Rank from dbo.wl_UserRanks R where p_points between R.PointLower and R.PointUpper
                     order by R.Rank desc limit 1), 0);
$$;

-- 新用户按基本积分得到等级 A new user gets the rank of the basic points
create or replace function dbo.wl_users_setrank() returns trigger language plpgsql as $$
begin
    new.Rank := dbo.wl_user_rankof(new.BasicPoints);
    return new;
end $$;
drop trigger if exists wl_users_setrank on dbo.wl_Users;
create trigger wl_users_setrank before insert on dbo.wl_Users for each row execute function dbo.wl_users_setrank();
update dbo.wl_Users set Rank = dbo.wl_user_rankof(BasicPoints) where Rank = 0;

-- wl_UserPointItems_Get: all the point items, by group and display order
create or replace function dbo.wl_userpointitems_get()
returns setof dbo.wl_UserPointItems language sql stable as $$
    select * from dbo.wl_UserPointItems order by Category, DisplayOrder, ItemID;
$$;

-- wl_UserPointItem_Update: a point item's points and description
create or replace function dbo.wl_userpointitem_update(p_itemid int, p_description text, p_basicpoints real,
    p_reportpoints real, p_creditpoints real, p_tradepoints real)
returns void language sql as $$
    update dbo.wl_UserPointItems set Description = coalesce(p_description, ''), BasicPoints = p_basicpoints,
        ReportPoints = p_reportpoints, CreditPoints = p_creditpoints, TradePoints = p_tradepoints
    where ItemID = p_itemid;
$$;

-- wl_UserPointRecord_Create: enters a point record (UserPointCategory: 1 basic, 2 report,
-- 3 credit, 4 trade), adds its points to the user's and works out the user's rank anew
create or replace function dbo.wl_userpointrecord_create(p_userid int, p_pointitem int, p_pointcategory int,
    p_points real, p_description text default '', out p_recordid int)
language plpgsql as $$
begin
    insert into dbo.wl_UserPointRecords (UserID, PointItem, PointCategory, Points, Description)
    values (p_userid, p_pointitem, p_pointcategory, p_points, coalesce(p_description, ''))
    returning RecordID into p_recordid;
    update dbo.wl_Users set
        BasicPoints = BasicPoints + case when p_pointcategory = 1 then p_points else 0 end,
        ReportPoints = ReportPoints + case when p_pointcategory = 2 then p_points else 0 end,
        CreditPoints = CreditPoints + case when p_pointcategory = 3 then p_points else 0 end,
        TradePoints = TradePoints + case when p_pointcategory = 4 then p_points else 0 end
    where UserID = p_userid;
    update dbo.wl_Users set Rank = dbo.wl_user_rankof(BasicPoints) where UserID = p_userid;
end $$;

-- wl_UserRanks_Get: all the user ranks by their numbers
create or replace function dbo.wl_userranks_get()
returns setof dbo.wl_UserRanks language sql stable as $$
    select * from dbo.wl_UserRanks order by Rank;
$$;

-- wl_UserRank_Create: adds a user rank; Result is its number, or -1 when the number is taken
create or replace function dbo.wl_userrank_create(p_rank int, p_pointlower int, p_pointupper int,
    p_titleofuserranktype1 text default '', p_titleofuserranktype2 text default '', p_titleofuserranktype3 text default '', p_titleofuserranktype4 text default '', p_titleofuserranktype5 text default '', p_titleofuserranktype6 text default '', p_titleofuserranktype7 text default '', p_titleofuserranktype8 text default '', p_titleofuserranktype9 text default '', p_titleofuserranktype10 text default '', out p_result int)
language plpgsql as $$
begin
    insert into dbo.wl_UserRanks (Rank, PointLower, PointUpper, TitleOfUserRankType1, TitleOfUserRankType2, TitleOfUserRankType3, TitleOfUserRankType4, TitleOfUserRankType5, TitleOfUserRankType6, TitleOfUserRankType7, TitleOfUserRankType8, TitleOfUserRankType9, TitleOfUserRankType10)
    values (p_rank, p_pointlower, p_pointupper, coalesce(p_titleofuserranktype1, ''), coalesce(p_titleofuserranktype2, ''), coalesce(p_titleofuserranktype3, ''), coalesce(p_titleofuserranktype4, ''), coalesce(p_titleofuserranktype5, ''), coalesce(p_titleofuserranktype6, ''), coalesce(p_titleofuserranktype7, ''), coalesce(p_titleofuserranktype8, ''), coalesce(p_titleofuserranktype9, ''), coalesce(p_titleofuserranktype10, ''))
    on conflict (Rank) do nothing;
    p_result := case when found then p_rank else -1 end;
end $$;

-- wl_UserRank_Update: a user rank's range and titles
create or replace function dbo.wl_userrank_update(p_rank int, p_pointlower int, p_pointupper int,
    p_titleofuserranktype1 text default '', p_titleofuserranktype2 text default '', p_titleofuserranktype3 text default '', p_titleofuserranktype4 text default '', p_titleofuserranktype5 text default '', p_titleofuserranktype6 text default '', p_titleofuserranktype7 text default '', p_titleofuserranktype8 text default '', p_titleofuserranktype9 text default '', p_titleofuserranktype10 text default '', out p_result int)
language plpgsql as $$
begin
    update dbo.wl_UserRanks set PointLower = p_pointlower, PointUpper = p_pointupper,
        TitleOfUserRankType1 = coalesce(p_titleofuserranktype1, ''),
        TitleOfUserRankType2 = coalesce(p_titleofuserranktype2, ''),
        TitleOfUserRankType3 = coalesce(p_titleofuserranktype3, ''),
        TitleOfUserRankType4 = coalesce(p_titleofuserranktype4, ''),
        TitleOfUserRankType5 = coalesce(p_titleofuserranktype5, ''),
        TitleOfUserRankType6 = coalesce(p_titleofuserranktype6, ''),
        TitleOfUserRankType7 = coalesce(p_titleofuserranktype7, ''),
        TitleOfUserRankType8 = coalesce(p_titleofuserranktype8, ''),
        TitleOfUserRankType9 = coalesce(p_titleofuserranktype9, ''),
        TitleOfUserRankType10 = coalesce(p_titleofuserranktype10, '')
    where Rank = p_rank;
    p_result := p_rank;
end $$;

-- wl_UserRank_Delete: deletes a user rank
create or replace function dbo.wl_userrank_delete(p_rank int) returns void language sql as $$
    delete from dbo.wl_UserRanks where Rank = p_rank;
$$;

-- wl_UserRanks_ResetRankOfAllUser: works out every user's rank anew
create or replace function dbo.wl_userranks_resetrankofalluser() returns void language sql as $$
    update dbo.wl_Users set Rank = dbo.wl_user_rankof(BasicPoints);
$$;
