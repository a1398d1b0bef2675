-- 数据库的公共部分：dbo 模式。
-- The database's common part: the dbo schema, which holds the tables and the stored procedures.
-- Each stored procedure that the providers call is a function dbo.<name in lower case>, with an
-- argument p_<name> for each @Name parameter (see stubs/SqlServer for how calls are mapped).
-- Every file in sql/ is applied in order at each start, so each one can run again.
create schema if not exists dbo;

-- T-SQL 兼容层：提供者拼出的 T-SQL 语句按原样传入，这里转换成 PostgreSQL 能执行的形式。
-- The compatibility layer: the T-SQL text that the providers build is passed as written and
-- turned here into a form PostgreSQL runs. The stand-in applies dbo.tsql to SQL batches; the
-- procedures apply it to the text they are given (@SqlPopulate).
create or replace function dbo.tsql(p_sql text) returns text language plpgsql immutable as $$
declare
    top text;
begin
    -- the isolation level prefix: PostgreSQL never reads uncommitted rows
    p_sql := regexp_replace(p_sql, 'set\s+transaction\s+isolation\s+level\s+read\s+uncommitted', '', 'gi');
    -- "select Top N ..." becomes "select ... limit N"
    top := substring(p_sql from '(?i)^\s*select\s+top\s+(\d+)\s');
    if top is not null then
        p_sql := regexp_replace(p_sql, '^\s*select\s+top\s+\d+\s', 'select ', 'i') || ' limit ' || top;
    end if;
    -- SQL Server compares text without case
    p_sql := regexp_replace(p_sql, '\slike\s', ' ilike ', 'gi');
    return p_sql;
end $$;

-- Year(), Month() and Day() of T-SQL
create or replace function public.year(timestamp) returns int language sql immutable as $$ select extract(year from $1)::int $$;
create or replace function public.month(timestamp) returns int language sql immutable as $$ select extract(month from $1)::int $$;
create or replace function public.day(timestamp) returns int language sql immutable as $$ select extract(day from $1)::int $$;

-- 运行一条返回ID的 T-SQL 查询，取出一页的ID和总数（PageIndex 从0开始）
-- Runs a T-SQL query that returns IDs, in its order, and gives one page of them (PageIndex
-- counts from 0) and their total.
create or replace function dbo.page_ids(p_sql text, p_pageindex int, p_pagesize int, out ids int[], out total int)
language plpgsql as $$
declare
    allids int[];
begin
    execute 'select array(' || dbo.tsql(p_sql) || ')' into allids;
    total := coalesce(array_length(allids, 1), 0);
    ids := coalesce(allids[least(p_pageindex::bigint * p_pagesize + 1, total + 1)::int : least((p_pageindex + 1)::bigint * p_pagesize, total)::int], '{}');
end $$;
