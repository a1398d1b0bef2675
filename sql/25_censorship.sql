-- 敏感词
-- The censored words (TunyNet.Common.Censors) and what replaces them.

create table if not exists dbo.wl_Censorship (
    Word        varchar(64) primary key,
    Replacement varchar(64) not null default ''
);

-- wl_Censorship_Get: all the censored words
create or replace function dbo.wl_censorship_get()
returns setof dbo.wl_Censorship language sql stable as $$
    select * from dbo.wl_Censorship order by Word;
$$;

-- wl_Censorship_CreateUpdateDelete: creates (Action 0), updates (1) or deletes (2) a censored word
create or replace function dbo.wl_censorship_createupdatedelete(p_action int, p_word text, p_replacement text default '')
returns void language plpgsql as $$
begin
    if p_action = 0 then
        insert into dbo.wl_Censorship (Word, Replacement) values (p_word, coalesce(p_replacement, ''));
    elsif p_action = 1 then
        update dbo.wl_Censorship set Replacement = coalesce(p_replacement, '') where lower(Word) = lower(p_word);
    else
        delete from dbo.wl_Censorship where lower(Word) = lower(p_word);
    end if;
end $$;
