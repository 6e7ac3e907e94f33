-- The tables the jobs use, for MariaDB (database type 4). Columns come from the code's own
-- queries, in their plainest form.

-- 005 DBCommon.GetMaxID: the last number handed out for each table's key.
CREATE TABLE DataNo_WebNew (
  TransNo INT NOT NULL,
  TabName VARCHAR(100) NOT NULL,
  FieldName VARCHAR(100) NOT NULL
);
