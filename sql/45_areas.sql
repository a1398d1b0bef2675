-- 地区
-- The areas (SpaceBuilder.Components.Areas) that clubs and events are in, with the counts of
-- clubs and events in each area and its lower areas.

create table if not exists dbo.wl_Areas (
    AreaID       int primary key,
    ParentID     int not null default 0,
    Name         varchar(64) not null,
    DisplayOrder int not null default 0
);

-- 地区树：每个地区的深度、排序路径和它自己及下级地区的ID
-- The tree of areas: each area's depth, sort path, and the IDs of itself and its lower areas.
create or replace view dbo.wl_AreasTree as
    with recursive T(AreaID, RootID, Depth, Path) as (
        select A.AreaID, A.AreaID, 0, array[A.DisplayOrder, A.AreaID] from dbo.wl_Areas A where A.ParentID = 0
        union all
        select A.AreaID, T.RootID, T.Depth + 1, T.Path || array[A.DisplayOrder, A.AreaID]
        from dbo.wl_Areas A join T on A.ParentID = T.AreaID
    )
    select * from T;

-- 地区及其所有下级地区的ID An area's ID with the IDs of all its lower areas
create or replace function dbo.wl_area_subtree(p_areaid int) returns setof int language sql stable as $$
    with recursive S(AreaID) as (
        select p_areaid
        union all
        select A.AreaID from dbo.wl_Areas A join S on A.ParentID = S.AreaID
    )
    select AreaID from S;
$$;

-- wl_Areas_Get: all the areas in tree order, with their counts (approved clubs; published (1)
-- and finished (9) events) in them and their lower areas
create or replace function dbo.wl_areas_get()
returns table (AreaID int, ParentID int, Name varchar, Depth int, DisplayOrder int, ChildCount int,
    CumulateClubCount int, CumulatePublishedEventCount int, CumulateFinishedEventCount int)
language plpgsql stable as $$
begin
    return query
    select A.AreaID, A.ParentID, A.Name, T.Depth, A.DisplayOrder,
        (select count(*)::int from dbo.wl_Areas C where C.ParentID = A.AreaID),
        (select count(*)::int from dbo.wl_Clubs C where C.ClubStatus = 1 and C.AreaID in (select dbo.wl_area_subtree(A.AreaID))),
        (select count(*)::int from dbo.wl_EventThreads E where E.Status = 1 and E.AreaID in (select dbo.wl_area_subtree(A.AreaID))),
        (select count(*)::int from dbo.wl_EventThreads E where E.Status = 9 and E.AreaID in (select dbo.wl_area_subtree(A.AreaID)))
    from dbo.wl_Areas A join dbo.wl_AreasTree T on T.AreaID = A.AreaID
    order by T.Path;
end $$;

-- wl_Area_Delete: deletes an area that has no lower areas
create or replace function dbo.wl_area_delete(p_areaid int) returns void language sql as $$
    delete from dbo.wl_Areas A where A.AreaID = p_areaid and not exists (select 1 from dbo.wl_Areas C where C.ParentID = p_areaid);
$$;

-- wl_Area_Create: adds an area under its number (p_created 0 when the number is taken)
create or replace function dbo.wl_area_create(p_areaid int, p_parentid int, p_name text, p_displayorder int default 0,
    out p_created int)
language plpgsql as $$
begin
    insert into dbo.wl_Areas (AreaID, ParentID, Name, DisplayOrder)
    values (p_areaid, p_parentid, coalesce(p_name, ''), p_displayorder)
    on conflict (AreaID) do nothing;
    p_created := case when found then 1 else 0 end;
end $$;

-- wl_Area_Update: an area's name and display order
create or replace function dbo.wl_area_update(p_areaid int, p_name text, p_displayorder int default 0)
returns void language sql as $$
    update dbo.wl_Areas set Name = coalesce(p_name, ''), DisplayOrder = p_displayorder where AreaID = p_areaid;
$$;
