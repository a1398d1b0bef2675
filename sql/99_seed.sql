-- 初始数据：系统管理员 admin（密码 admin888）和普通会员 member（密码 member888），
-- 密码以 SHA1 哈希保存（PasswordFormat 1 = HashedFromMembership）。
-- Seed data: the administrator admin (password admin888) and the ordinary member member
-- (password member888), their passwords kept as SHA1 hashes.
insert into dbo.wl_Roles (RoleName, Description) values
    ('SystemAdministrator', '系统管理员'),
    ('Everyone', '所有人'),
    ('RegisteredUsers', '注册用户')
on conflict (RoleName) do nothing;

insert into dbo.wl_Users (UserName, Password, PasswordFormat, Email, NickName, AccountStatus)
select v.* from (values
    ('admin', '09+9BXmby8wbEJM/3/tffOujDwI=', 1, 'admin@localhost', '管理员', 1),
    ('member', 'i27CRwEF6qkWRYDG9x/qQ9NBScQ=', 1, 'member@localhost', '会员', 1)
) v where not exists (select 1 from dbo.wl_Users U where lower(U.UserName) = lower(v.column1));

insert into dbo.wl_UsersInRoles (UserID, RoleID)
select U.UserID, R.RoleID from dbo.wl_Users U, dbo.wl_Roles R
where U.UserName = 'admin' and R.RoleName = 'SystemAdministrator'
on conflict do nothing;

-- 博客的默认权限：所有人可以浏览和评论（发表文章是博客所有者的权限）
-- Weblogs' default permissions (ApplicationType 1): everyone may view and comment; posting is
-- the owner's. View = 1, Reply = 2048.
insert into dbo.wl_SectionPermissions (SectionID, ApplicationType, RoleID, AllowMask, DenyMask)
select 0, 1, R.RoleID, 1 | 2048, 0 from dbo.wl_Roles R where R.RoleName = 'Everyone'
on conflict do nothing;

-- 地区（编号按 GB/T 2260 行政区划代码）；圈子、活动和会员按地区归类，后台可以添加更多
-- Areas, numbered by the GB/T 2260 administrative division codes, that clubs, events and members
-- are placed in; the console adds more.
insert into dbo.wl_Areas (AreaID, ParentID, Name, DisplayOrder) values
    (110000, 0, '北京市', 1),
    (110105, 110000, '朝阳区', 2),
    (110108, 110000, '海淀区', 1),
    (310000, 0, '上海市', 2),
    (310115, 310000, '浦东新区', 1),
    (440000, 0, '广东省', 3),
    (440100, 440000, '广州市', 1),
    (440300, 440000, '深圳市', 2)
on conflict (AreaID) do nothing;

-- 文件库的默认权限：所有人可以浏览、下载和评论（上传是文件夹所有者的权限）
-- File galleries' default permissions (ApplicationType 34, FileManager): everyone may view,
-- download and comment; uploading is the owner's. View = 1, Download = 128, Reply = 2048.
insert into dbo.wl_SectionPermissions (SectionID, ApplicationType, RoleID, AllowMask, DenyMask)
select 0, 34, R.RoleID, 1 | 128 | 2048, 0 from dbo.wl_Roles R where R.RoleName = 'Everyone'
on conflict do nothing;

-- 相册的默认权限：所有人可以浏览和评论（上传是相册所有者的权限）
-- Photo galleries' default permissions (ApplicationType 21): everyone may view and comment;
-- uploading is the owner's. View = 1, Reply = 2048.
insert into dbo.wl_SectionPermissions (SectionID, ApplicationType, RoleID, AllowMask, DenyMask)
select 0, 21, R.RoleID, 1 | 2048, 0 from dbo.wl_Roles R where R.RoleName = 'Everyone'
on conflict do nothing;

-- 论坛的默认权限（ApplicationType 13）：所有人可以浏览和阅读；注册用户还可以发帖、回复、
-- 编辑和删除自己的帖子、上传附件和投票；系统管理员可以做一切
-- The forums' default permissions (ApplicationType 13): everyone may view and read; registered
-- users may also post, reply, edit and delete their own posts, attach files and vote; system
-- administrators may do everything. View 1, Read 2, Post 1024, Reply 2048, Attachment 16384,
-- Vote 131072, Edit 1048576, Delete 16777216; every bit below 2^38 for the administrators.
insert into dbo.wl_SectionPermissions (SectionID, ApplicationType, RoleID, AllowMask, DenyMask)
select 0, 13, R.RoleID, case R.RoleName
        when 'Everyone' then 1 | 2
        when 'RegisteredUsers' then 1 | 2 | 1024 | 2048 | 16384 | 131072 | 1048576 | 16777216
        else (1::bigint << 38) - 1 end, 0
from dbo.wl_Roles R where R.RoleName in ('Everyone', 'RegisteredUsers', 'SystemAdministrator')
on conflict do nothing;

-- 活动类别：没有类别就不能发起活动（类别的管理在后台）；户外下有登山
-- Event categories: no event can be started without one (the console manages them); 登山
-- (climbing) sits under 户外 (outdoors).
insert into dbo.wl_EventCategories (ParentID, CategoryName, DisplayOrder)
select 0, v.name, v.ord from (values ('户外', 1), ('聚会', 2)) v(name, ord)
where not exists (select 1 from dbo.wl_EventCategories C where C.ParentID = 0 and C.CategoryName = v.name);
insert into dbo.wl_EventCategories (ParentID, CategoryName, DisplayOrder)
select P.CategoryID, '登山', 1 from dbo.wl_EventCategories P
where P.ParentID = 0 and P.CategoryName = '户外'
  and not exists (select 1 from dbo.wl_EventCategories C where C.ParentID = P.CategoryID and C.CategoryName = '登山');

-- 圈子类别：没有类别就不能创建圈子（由后台管理）；摄影在兴趣之下
-- Club categories: no club can be created without one (the console manages them); 摄影
-- (photography) sits under 兴趣 (hobbies).
insert into dbo.wl_ClubCategories (ParentID, CategoryName, DisplayOrder)
select 0, v.name, v.ord from (values ('兴趣', 1), ('地方', 2)) v(name, ord)
where not exists (select 1 from dbo.wl_ClubCategories C where C.ParentID = 0 and C.CategoryName = v.name);
insert into dbo.wl_ClubCategories (ParentID, CategoryName, DisplayOrder)
select P.CategoryID, '摄影', 1 from dbo.wl_ClubCategories P
where P.ParentID = 0 and P.CategoryName = '兴趣'
  and not exists (select 1 from dbo.wl_ClubCategories C where C.ParentID = P.CategoryID and C.CategoryName = '摄影');
