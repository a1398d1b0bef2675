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

-- 地区（编号按 GB/T 2260 行政区划代码）
-- Areas, numbered by the GB/T 2260 administrative division codes.
insert into dbo.wl_Areas (AreaID, ParentID, Name, DisplayOrder) values
    (110000, 0, '北京市', 1),
    (310000, 0, '上海市', 2),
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
