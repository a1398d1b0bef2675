-- 数据库的公共部分：dbo 模式。
-- The database's common part: the dbo schema, which holds the tables and the stored procedures.
-- Each stored procedure that the providers call is a function dbo.<name in lower case>, with an
-- argument p_<name> for each @Name parameter (see stubs/SqlServer for how calls are mapped).
-- Every file in sql/ is applied in order at each start, so each one can run again.
create schema if not exists dbo;

-- SQL Server 的默认架构是 dbo：给定SQL中不带架构的表名（如 wl_UserTags）在 dbo 中查找
-- SQL Server's default schema is dbo: table names without a schema in the providers' SQL text
-- (wl_UserTags) are found in dbo.
do $$ begin
    execute format('alter database %I set search_path = dbo, public', current_database());
end $$;

-- SQL Server 比较文本不区分大小写：需要这样比较的列用 citext
-- SQL Server compares text without case: columns that the code compares that way use citext.
create extension if not exists citext with schema public;

-- bit 列与整数比较（给定SQL中的 IsPrivate = 0）：如 SQL Server，bit 先转换成整数
-- A bit (boolean) column compared with an integer, as in the providers' "IsPrivate = 0": like
-- SQL Server, the bit is taken as the integer 0 or 1.
create or replace function dbo.bit_eq_int(boolean, integer) returns boolean
language sql immutable as 'select $1::int = $2';
do $$ begin
    if not exists (select 1 from pg_operator o join pg_namespace n on n.oid = o.oprnamespace
                   where n.nspname = 'dbo' and o.oprname = '=' and o.oprleft = 'boolean'::regtype and o.oprright = 'integer'::regtype) then
        create operator dbo.= (leftarg = boolean, rightarg = integer, function = dbo.bit_eq_int);
    end if;
end $$;

-- dbo.tsql: 把提供者拼出的 T-SQL 文本改写成 PostgreSQL 能运行的形式（SQL批处理和 sp_executesql
-- 由 SQL Server 替身自动调用，执行动态SQL的存储过程自己调用）：
--   SET TRANSACTION ISOLATION LEVEL ...  去掉（PostgreSQL 按 READ COMMITTED 读取）
--   文本开头的 SELECT [DISTINCT] TOP n    改成文本末尾的 LIMIT n
--   LIKE                                  改成 ILIKE
-- dbo.tsql rewrites the T-SQL text that providers build so that PostgreSQL runs it (the SQL
-- Server stand-in applies it to SQL batches and sp_executesql; procedures that EXECUTE dynamic
-- text call it themselves):
--   SET TRANSACTION ISOLATION LEVEL ...   dropped (PostgreSQL reads committed rows)
--   a leading SELECT [DISTINCT] TOP n     becomes LIMIT n at the end of the text
--   LIKE                                  becomes ILIKE (SQL Server compares text without case)
create or replace function dbo.tsql(p_sql text) returns text
language plpgsql immutable as $$
declare
    s text := p_sql;
    top text[];
begin
    s := regexp_replace(s, '\mset\s+transaction\s+isolation\s+level\s+(read\s+uncommitted|read\s+committed|repeatable\s+read|snapshot|serializable)\s*;?', ' ', 'gi');
    top := regexp_match(s, '^\s*select\s+(distinct\s+)?top\s*\(?\s*(\d+)\s*\)?', 'i');
    if top is not null then
        s := regexp_replace(s, '^\s*select\s+(distinct\s+)?top\s*\(?\s*\d+\s*\)?', 'select \1', 'i');
        s := regexp_replace(s, '[\s;]*$', '') || ' limit ' || top[2];
    end if;
    -- SQL Server compares text without case
    s := regexp_replace(s, '\slike\s', ' ilike ', 'gi');
    return s;
end $$;

-- dbo.tsql_ids: 提供者的 T-SQL 查询（只选一列 ID）选出的 ID，按查询的顺序
-- dbo.tsql_ids: the IDs that a provider's T-SQL query (one ID column) selects, in its order.
create or replace function dbo.tsql_ids(p_sql text) returns int[]
language plpgsql as $$
declare
    ids int[];
begin
    execute 'select array(' || dbo.tsql(p_sql) || ')' into ids;
    return ids;
end $$;

-- dbo.page_of: ID 列表中的一页（页次从 0 开始）
-- dbo.page_of: one page of a list of IDs (pages count from 0).
create or replace function dbo.page_of(p_ids int[], p_pageindex int, p_pagesize int) returns int[]
language sql immutable as $$
    select coalesce(p_ids[least(greatest(p_pageindex, 0)::bigint * p_pagesize + 1, 2147483647)::int
                         : least((greatest(p_pageindex, 0)::bigint + 1) * p_pagesize, 2147483647)::int], '{}');
$$;

-- Year(), Month() and Day() of T-SQL
create or replace function public.year(timestamp) returns int language sql immutable as $$ select extract(year from $1)::int $$;
create or replace function public.month(timestamp) returns int language sql immutable as $$ select extract(month from $1)::int $$;
create or replace function public.day(timestamp) returns int language sql immutable as $$ select extract(day from $1)::int $$;

-- dbo.page_ids: 一条 T-SQL 查询选出的ID中的一页，和ID的总数
-- dbo.page_ids: one page of the IDs that a T-SQL query selects, and their total.
create or replace function dbo.page_ids(p_sql text, p_pageindex int, p_pagesize int, out ids int[], out total int)
language plpgsql as $$
declare
    allids int[] := dbo.tsql_ids(p_sql);
begin
    total := coalesce(array_length(allids, 1), 0);
    ids := dbo.page_of(allids, p_pageindex, p_pagesize);
end $$;
