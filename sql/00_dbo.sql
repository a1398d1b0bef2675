-- 数据库的公共部分：dbo 模式。
-- The database's common part: the dbo schema, which holds the tables and the stored procedures.
-- Each stored procedure that the providers call is a function dbo.<name in lower case>, with an
-- argument p_<name> for each @Name parameter (see stubs/SqlServer for how calls are mapped).
-- Every file in sql/ is applied in order at each start, so each one can run again.
create schema if not exists dbo;
