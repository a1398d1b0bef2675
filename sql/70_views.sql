-- 访问计数（SpaceBuilder.Components.Views）
-- Visit counts (SpaceBuilder.Components.Views).

-- wl_Views_AddWebCount: counts one visit of a club's pages (1) or of an event (2)
create or replace function dbo.wl_views_addwebcount(p_viewobject int, p_objectid int) returns void language plpgsql as $$
begin
    if p_viewobject = 1 then
        update dbo.wl_Clubs set HitTimes = HitTimes + 1, WeekHitTimes = WeekHitTimes + 1 where ClubID = p_objectid;
    elsif p_viewobject = 2 then
        update dbo.wl_EventThreads set TotalViews = TotalViews + 1 where EventID = p_objectid;
    end if;
end $$;
