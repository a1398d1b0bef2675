-- 讯友（通讯簿，SqlContactDataProvider）；讯友的标签是类型 51（TagType.AddressList）的用户标签
-- Users' contacts (address books, SqlContactDataProvider). Contacts' tags are user tags of
-- type 51 (TagType.AddressList) on ContactIDs.

create table if not exists dbo.wl_Contacts (
    ContactID       serial primary key,
    UserID          int not null,
    DisplayName     varchar(256) not null default '',
    Gender          int not null default 0,
    PersonEmail     varchar(256) not null default '',
    Mobile          varchar(64) not null default '',
    HomeTel         varchar(64) not null default '',
    MsnIM           varchar(256) not null default '',
    YahooIM         varchar(256) not null default '',
    QQIM            varchar(64) not null default '',
    SkypeIM         varchar(256) not null default '',
    Title           varchar(256) not null default '',
    CompanyName     varchar(256) not null default '',
    WorkTel         varchar(64) not null default '',
    Source          int not null default 0,
    CreateDate      timestamp not null default now(),
    Friendliness    int not null default 500,
    FriendUserID    int not null default 0,
    MatchUserID     int not null default 0,
    PropertyNames   text not null default '',
    PropertyValues  text not null default ''
);
create index if not exists ix_wl_Contacts_User on dbo.wl_Contacts (UserID);

-- wl_Contact_CreateUpdateDelete: Action 0 创建（返回 ContactID），1 更新，2 删除
-- Action 0 creates a contact and returns its ContactID, 1 updates it, 2 deletes it.
create or replace function dbo.wl_contact_createupdatedelete(
    p_action int,
    inout p_contactid int default null,
    p_userid int default 0,
    p_displayname varchar default '',
    p_gender int default 0,
    p_personemail varchar default '',
    p_mobile varchar default '',
    p_hometel varchar default '',
    p_msnim varchar default '',
    p_yahooim varchar default '',
    p_qqim varchar default '',
    p_skypeim varchar default '',
    p_title varchar default '',
    p_companyname varchar default '',
    p_worktel varchar default '',
    p_source int default 0,
    p_friendliness int default 500,
    p_frienduserid int default 0,
    p_matchuserid int default 0,
    p_propertynames text default '',
    p_propertyvalues text default '')
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_Contacts (UserID, DisplayName, Gender, PersonEmail, Mobile, HomeTel, MsnIM, YahooIM, QQIM, SkypeIM,
            Title, CompanyName, WorkTel, Source, Friendliness, FriendUserID, MatchUserID, PropertyNames, PropertyValues)
        values (p_userid, p_displayname, p_gender, p_personemail, p_mobile, p_hometel, p_msnim, p_yahooim, p_qqim, p_skypeim,
            p_title, p_companyname, p_worktel, p_source, p_friendliness, p_frienduserid, p_matchuserid,
            coalesce(p_propertynames, ''), coalesce(p_propertyvalues, ''))
        returning ContactID into p_contactid;
    elsif p_action = 1 then
        update dbo.wl_Contacts set UserID = p_userid, DisplayName = p_displayname, Gender = p_gender, PersonEmail = p_personemail,
            Mobile = p_mobile, HomeTel = p_hometel, MsnIM = p_msnim, YahooIM = p_yahooim, QQIM = p_qqim, SkypeIM = p_skypeim,
            Title = p_title, CompanyName = p_companyname, WorkTel = p_worktel, Source = p_source, Friendliness = p_friendliness,
            FriendUserID = p_frienduserid, MatchUserID = p_matchuserid,
            PropertyNames = coalesce(p_propertynames, ''), PropertyValues = coalesce(p_propertyvalues, '')
        where ContactID = p_contactid;
    elsif p_action = 2 then
        delete from dbo.wl_Contacts where ContactID = p_contactid;
    end if;
end $$;

-- wl_Contacts_BatchDelete: 删除讯友（逗号分隔的 ContactID） deletes the contacts (comma separated IDs)
create or replace function dbo.wl_contacts_batchdelete(p_contactids text)
returns void language sql as $$
    delete from dbo.wl_Contacts where ContactID in (select t::int from unnest(string_to_array(p_contactids, ',')) t);
$$;

-- wl_Contacts_SetFriendliness: 设置讯友的亲密度 sets the contacts' friendliness
create or replace function dbo.wl_contacts_setfriendliness(p_contactids text, p_friendliness int)
returns void language sql as $$
    update dbo.wl_Contacts set Friendliness = p_friendliness
    where ContactID in (select t::int from unnest(string_to_array(p_contactids, ',')) t);
$$;

-- 讯友的标签名（ContactID、TagName） the tags' names of the contacts (ContactID, TagName)
create or replace function dbo.wl_contacts_tags(p_contactids int[])
returns table (ContactID int, TagName varchar) language sql stable as $$
    select I.ItemID, T.TagName from dbo.wl_UserTags T join dbo.wl_ItemsInUserTags I on I.TagID = T.TagID
    join dbo.wl_Contacts C on C.ContactID = I.ItemID and C.UserID = T.UserID
    where T.TagType = 51 and I.ItemID = any(p_contactids) order by T.TagName;
$$;

-- wl_Contact_Get: 讯友和它的标签名 a contact, then its tags' names
create or replace function dbo.wl_contact_get(p_contactid int)
returns setof refcursor language plpgsql as $$
declare
    contact refcursor;
    tags refcursor;
begin
    open contact for select * from dbo.wl_Contacts where ContactID = p_contactid;
    return next contact;
    open tags for select * from dbo.wl_contacts_tags(array[p_contactid]);
    return next tags;
end $$;

-- wl_Contacts_GetSet: 用户的讯友中的一页和总数，其后是它们的标签名。
-- ContactDistribute 0 全部、1 注册用户（FriendUserID 不为 0）、2 非注册用户；TagID 大于 0 时须带此标签；
-- Keyword 不为空时须出现在姓名、电子邮件、手机或公司中；SortBy 11 姓名、21 创建时间、31 亲密度，SortOrder 0 升序、1 降序。
-- One page of a user's contacts and the count of all, then their tags' names. ContactDistribute
-- 0 is all, 1 the registered members (FriendUserID not 0), 2 the others; TagID > 0 keeps the
-- contacts with that tag; a Keyword must appear (case ignored) in the name, e-mail, mobile or
-- company. SortBy 11 is the name, 21 the creation time, 31 the friendliness; SortOrder 0
-- ascending, 1 descending. IgnorePaging returns all on one page.
create or replace function dbo.wl_contacts_getset(p_userid int, p_contactdistribute int default 0, p_tagid int default 0,
    p_keyword varchar default '', p_sortby int default 11, p_sortorder int default 0,
    p_pageindex int default 0, p_pagesize int default 20, p_ignorepaging boolean default false,
    out p_totalrecords int, out contacts refcursor, out tags refcursor)
language plpgsql as $$
declare
    ids int[];
    page int[];
begin
    select array(
        select C.ContactID from dbo.wl_Contacts C
        where C.UserID = p_userid
          and (p_contactdistribute = 0 or (p_contactdistribute = 1 and C.FriendUserID <> 0) or (p_contactdistribute = 2 and C.FriendUserID = 0))
          and (p_tagid <= 0 or exists (select 1 from dbo.wl_ItemsInUserTags I where I.TagID = p_tagid and I.ItemID = C.ContactID))
          and (coalesce(p_keyword, '') = '' or strpos(lower(C.DisplayName || ' ' || C.PersonEmail || ' ' || C.Mobile || ' ' || C.CompanyName), lower(p_keyword)) > 0)
        order by
            case when p_sortby = 11 and p_sortorder = 0 then lower(C.DisplayName) end asc,
            case when p_sortby = 11 and p_sortorder <> 0 then lower(C.DisplayName) end desc,
            case when p_sortby = 31 and p_sortorder = 0 then C.Friendliness end asc,
            case when p_sortby = 31 and p_sortorder <> 0 then C.Friendliness end desc,
            case when p_sortorder = 0 then C.CreateDate end asc,
            C.CreateDate desc, C.ContactID) into ids;
    p_totalrecords := cardinality(ids);
    page := case when p_ignorepaging then ids else dbo.page_of(ids, p_pageindex, p_pagesize) end;
    open contacts for
        select C.* from unnest(page) with ordinality P(ID, N) join dbo.wl_Contacts C on C.ContactID = P.ID order by P.N;
    open tags for select * from dbo.wl_contacts_tags(page);
end $$;

-- wl_Contact_GetContactID: 用户为会员 FriendUserID 保存的讯友，没有时为 0
-- The contact that the user keeps for the member FriendUserID; 0 when none.
create or replace function dbo.wl_contact_getcontactid(p_userid int, p_frienduserid int, out p_contactid int)
language sql stable as $$
    select coalesce((select min(ContactID) from dbo.wl_Contacts where UserID = p_userid and FriendUserID = p_frienduserid), 0);
$$;

-- wl_Contact_FindRepeated: 用户的讯友中同名（不区分大小写）的第一个，没有时为 0
-- The user's first contact with this name, case ignored; 0 when none.
create or replace function dbo.wl_contact_findrepeated(p_userid int, p_displayname varchar, out p_contactid int)
language sql stable as $$
    select coalesce((select min(ContactID) from dbo.wl_Contacts where UserID = p_userid and lower(DisplayName) = lower(p_displayname)), 0);
$$;
