-- 广告：广告、广告位和广告的投放（SqlAdvertisingDataProvider 调用的存储过程）
-- Advertisements, their positions and where they are shown, with the stored procedures that
-- SqlAdvertisingDataProvider calls. OwnerType (AdvertisingOwnerType) 0 the site, 1 a club;
-- AdvertisingType 0 script, 1 picture, 2 Flash; the positions' IsAllow* flags 1/0.

create table if not exists dbo.wl_Advertisings (
    AdvertisingID       serial primary key,
    OwnerType           int not null default 0,
    OwnerID             int not null default 0,
    AdvertisingName     varchar(256) not null default '',
    Description         varchar(1024) not null default '',
    AdvertisingType     int not null default 0,
    Script              text not null default '',
    ResourceURL         varchar(256) not null default '',
    ResourceRedirectURL varchar(512) not null default '',
    EffectiveDateFrom   timestamp not null default now(),
    EffectiveDateTo     timestamp not null default now(),
    DateCreated         timestamp not null default now()
);
create index if not exists ix_wl_Advertisings_Owner on dbo.wl_Advertisings (OwnerType, OwnerID);

create table if not exists dbo.wl_AdvertisingPositions (
    PositionCode  int primary key,
    PositionName  varchar(256) not null,
    Description   varchar(512) not null default '',
    IsAllowSystem int not null default 0,
    IsAllowClub   int not null default 0,
    IsAllowUser   int not null default 0
);

create table if not exists dbo.wl_AdvertisingsInPositions (
    AdvertisingID int not null references dbo.wl_Advertisings on delete cascade,
    PositionCode  int not null references dbo.wl_AdvertisingPositions on delete cascade,
    primary key (AdvertisingID, PositionCode)
);

-- 广告和投放的广告位数 Advertisements with the count of positions showing them
create or replace view dbo.wl_AdvertisingsView as
    select A.*, (select count(*) from dbo.wl_AdvertisingsInPositions P where P.AdvertisingID = A.AdvertisingID)::int as UsedNumber
    from dbo.wl_Advertisings A;

-- wl_Advertising_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) an
-- advertisement
create or replace function dbo.wl_advertising_createupdatedelete(p_action int, inout p_advertisingid int,
    p_ownertype int default 0, p_ownerid int default 0, p_advertisingname text default '', p_description text default '',
    p_advertisingtype int default 0, p_script text default '', p_resourceurl text default '',
    p_resourceredirecturl text default '', p_effectivedatefrom timestamp default null, p_effectivedateto timestamp default null)
language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_Advertisings (OwnerType, OwnerID, AdvertisingName, Description, AdvertisingType, Script,
            ResourceURL, ResourceRedirectURL, EffectiveDateFrom, EffectiveDateTo)
        values (p_ownertype, p_ownerid, coalesce(p_advertisingname, ''), coalesce(p_description, ''), p_advertisingtype,
            coalesce(p_script, ''), coalesce(p_resourceurl, ''), coalesce(p_resourceredirecturl, ''),
            coalesce(p_effectivedatefrom, now()), coalesce(p_effectivedateto, now()))
        returning AdvertisingID into p_advertisingid;
    elsif p_action = 1 then
        update dbo.wl_Advertisings set AdvertisingName = coalesce(p_advertisingname, ''), Description = coalesce(p_description, ''),
            AdvertisingType = p_advertisingtype, Script = coalesce(p_script, ''), ResourceURL = coalesce(p_resourceurl, ''),
            ResourceRedirectURL = coalesce(p_resourceredirecturl, ''),
            EffectiveDateFrom = coalesce(p_effectivedatefrom, EffectiveDateFrom), EffectiveDateTo = coalesce(p_effectivedateto, EffectiveDateTo)
        where AdvertisingID = p_advertisingid;
    else
        delete from dbo.wl_Advertisings where AdvertisingID = p_advertisingid;
    end if;
end $$;

-- wl_Advertising_Get: an advertisement
create or replace function dbo.wl_advertising_get(p_advertisingid int)
returns setof dbo.wl_AdvertisingsView language sql stable as $$
    select * from dbo.wl_AdvertisingsView where AdvertisingID = p_advertisingid;
$$;

-- wl_Advertisings_GetSet: a page of one owner's advertisements, the latest first
create or replace function dbo.wl_advertisings_getset(p_ownertype int, p_ownerid int, p_pageindex int, p_pagesize int,
    out p_totalrecords int, out advertisings refcursor)
language plpgsql as $$
declare
    ids int[];
begin
    ids := array(select A.AdvertisingID from dbo.wl_Advertisings A where A.OwnerType = p_ownertype and A.OwnerID = p_ownerid
                 order by A.AdvertisingID desc);
    p_totalrecords := coalesce(array_length(ids, 1), 0);
    ids := dbo.page_of(ids, p_pageindex, p_pagesize);
    open advertisings for select A.* from unnest(ids) with ordinality I(id, n) join dbo.wl_AdvertisingsView A on A.AdvertisingID = I.id order by I.n;
end $$;

-- wl_AdvertisingPositions_Get: the positions showing the advertisement, or all when
-- AdvertisingID is not above 0, by code
create or replace function dbo.wl_advertisingpositions_get(p_advertisingid int default 0)
returns setof dbo.wl_AdvertisingPositions language sql stable as $$
    select P.* from dbo.wl_AdvertisingPositions P
    where p_advertisingid <= 0 or exists (select 1 from dbo.wl_AdvertisingsInPositions M where M.PositionCode = P.PositionCode and M.AdvertisingID = p_advertisingid)
    order by P.PositionCode;
$$;

-- wl_AdvertisingMapping_CreateDelete: shows the advertisement in the position (IsUsed) or takes
-- it off
create or replace function dbo.wl_advertisingmapping_createdelete(p_advertisingid int, p_positioncode int, p_isused boolean)
returns void language plpgsql as $$
begin
    if p_isused then
        insert into dbo.wl_AdvertisingsInPositions (AdvertisingID, PositionCode) values (p_advertisingid, p_positioncode)
        on conflict do nothing;
    else
        delete from dbo.wl_AdvertisingsInPositions where AdvertisingID = p_advertisingid and PositionCode = p_positioncode;
    end if;
end $$;

-- 广告位：站点首页和圈子首页的顶部、侧栏 The positions: the top and the side of the site's and of
-- a club's home page
insert into dbo.wl_AdvertisingPositions (PositionCode, PositionName, Description, IsAllowSystem, IsAllowClub, IsAllowUser) values
    (101, '首页顶部', '站点首页顶部的横幅', 1, 0, 0),
    (102, '首页侧栏', '站点首页右侧', 1, 0, 0),
    (201, '圈子首页顶部', '圈子首页顶部的横幅', 0, 1, 0),
    (202, '圈子首页侧栏', '圈子首页右侧', 0, 1, 0)
on conflict (PositionCode) do nothing;
