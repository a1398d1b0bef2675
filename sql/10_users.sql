-- 用户、角色和站点设置
-- Users, roles and the site settings.

create table if not exists dbo.wl_Users (
    UserID          serial primary key,
    UserName        varchar(64) not null,
    Password        varchar(256) not null,
    PasswordFormat  int not null default 0,
    Email           varchar(256) not null default '',
    NickName        varchar(64) not null default '',
    UserType        int not null default 1,
    AccountStatus   int not null default 1,
    DateCreated     timestamp not null default now()
);
create unique index if not exists ix_wl_Users_UserName on dbo.wl_Users (lower(UserName));
-- 小写的用户名（论坛提供者给出的SQL按它查找版主）
-- The user name in lower case, by which the forums' given SQL finds moderators.
alter table dbo.wl_Users add column if not exists LoweredUserName varchar(64) generated always as (lower(UserName)) stored;

create table if not exists dbo.wl_Roles (
    RoleID      serial primary key,
    RoleName    varchar(256) not null unique,
    Description varchar(512) not null default ''
);

create table if not exists dbo.wl_UsersInRoles (
    UserID  int not null references dbo.wl_Users on delete cascade,
    RoleID  int not null references dbo.wl_Roles on delete cascade,
    primary key (UserID, RoleID)
);

create table if not exists dbo.wl_SiteSettings (
    SettingsID  int primary key,
    SettingsXML text not null
);

-- wl_User_Get: the user with this name (names compare without case, as in SQL Server)
create or replace function dbo.wl_user_get(p_username text)
returns setof dbo.wl_Users language sql stable as $$
    select * from dbo.wl_Users where lower(UserName) = lower(p_username);
$$;

-- wl_User_GetByEmail: the user with this e-mail address
create or replace function dbo.wl_user_getbyemail(p_email text)
returns setof dbo.wl_Users language sql stable as $$
    select * from dbo.wl_Users where lower(Email) = lower(p_email) order by UserID limit 1;
$$;

-- wl_Roles_GetRoleNamesOfUser: the names of the user's roles; everyone, the anonymous user too,
-- is in Everyone, and every user of the table in RegisteredUsers
create or replace function dbo.wl_roles_getrolenamesofuser(p_userid int)
returns table (RoleName varchar) language sql stable as $$
    select R.RoleName from dbo.wl_Roles R join dbo.wl_UsersInRoles UR on UR.RoleID = R.RoleID
    where UR.UserID = p_userid
    union select 'Everyone'
    union select 'RegisteredUsers' where exists (select 1 from dbo.wl_Users where UserID = p_userid)
    order by 1;
$$;

-- wl_User_Create: adds a user
create or replace function dbo.wl_user_create(p_username text, p_password text, p_passwordformat int, p_email text,
    p_nickname text, p_usertype int, p_accountstatus int, out p_userid int)
language sql as $$
    insert into dbo.wl_Users (UserName, Password, PasswordFormat, Email, NickName, UserType, AccountStatus)
    values (p_username, p_password, p_passwordformat, coalesce(p_email, ''), coalesce(p_nickname, ''), p_usertype, p_accountstatus)
    returning UserID;
$$;

-- wl_SiteSettings_Save: stores the site settings as XML
create or replace function dbo.wl_sitesettings_save(p_settingsid int, p_settingsxml text) returns void language sql as $$
    insert into dbo.wl_SiteSettings (SettingsID, SettingsXML) values (p_settingsid, p_settingsxml)
    on conflict (SettingsID) do update set SettingsXML = excluded.SettingsXML;
$$;

-- wl_SiteSettings_Get: the site settings as XML
create or replace function dbo.wl_sitesettings_get(p_settingsid int)
returns table (SettingsXML text) language sql stable as $$
    select S.SettingsXML from dbo.wl_SiteSettings S where S.SettingsID = p_settingsid;
$$;

-- wl_Roles_Get: all the roles
create or replace function dbo.wl_roles_get()
returns setof dbo.wl_Roles language sql stable as $$
    select * from dbo.wl_Roles order by RoleID;
$$;

-- wl_User_GetByUserID: the user with this ID
create or replace function dbo.wl_user_getbyuserid(p_userid int)
returns setof dbo.wl_Users language sql stable as $$
    select * from dbo.wl_Users where UserID = p_userid;
$$;
