-- Stand-in for Microsoft SQL Server: the T-SQL built-ins that ZentatorWs's statements use and
-- PostgreSQL lacks, loaded into each catalog before the Zentator schema.
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE SCHEMA IF NOT EXISTS sys;
SET search_path = dbo;

CREATE FUNCTION dbo.isnull(value anycompatible, replacement anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE(value, replacement)';

CREATE FUNCTION dbo.getdate() RETURNS timestamp
    LANGUAGE sql STABLE AS 'SELECT LOCALTIMESTAMP(3)';

CREATE VIEW sys.objects AS
    SELECT upper(c.relname) AS name, CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END AS type, c.oid::integer AS object_id
    FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
    WHERE n.nspname = 'dbo' AND c.relkind IN ('r', 'v');

CREATE FUNCTION dbo.object_id(object_name text) RETURNS integer
    LANGUAGE sql STABLE AS 'SELECT object_id FROM sys.objects WHERE name = upper(object_name)';

-- 'a' + b between strings, and a date plus its time of day as text (LOG.TARIH + LOG.SAAT).
CREATE OPERATOR dbo.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
CREATE FUNCTION dbo.add_time_of_day(day timestamp, time_of_day text) RETURNS timestamp
    LANGUAGE sql IMMUTABLE AS 'SELECT day + time_of_day::interval';
CREATE OPERATOR dbo.+ (LEFTARG = timestamp, RIGHTARG = text, FUNCTION = dbo.add_time_of_day);
