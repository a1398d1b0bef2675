-- 地区（Areas、Wordbook.Areas）
-- Areas (Areas, Wordbook.Areas): countries, provinces and cities.

create table if not exists dbo.wl_Areas (
    AreaID      int primary key,
    ParentID    int not null default 0,
    Name        varchar(64) not null,
    DisplayOrder int not null default 0
);

-- wl_Areas_GetAll: 全部地区 all areas
create or replace function dbo.wl_areas_getall()
returns table (AreaID int, ParentID int, Name varchar) language sql stable as $$
    select A.AreaID, A.ParentID, A.Name from dbo.wl_Areas A order by A.ParentID, A.DisplayOrder, A.AreaID;
$$;
