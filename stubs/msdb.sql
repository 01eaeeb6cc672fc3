-- msdb's MSdbms table for the stand-in SQL Server (tds_server.py)
CREATE TABLE MSdbms (Dbms_id int PRIMARY KEY, Dbms nvarchar(128) NOT NULL, Version nvarchar(128));
INSERT INTO MSdbms VALUES (3, 'ORACLE', '8.0'), (1, 'DB2', 'V5R4'), (2, 'MSSQLSERVER', '9.0'),
  (4, 'SYBASE', '12.5'), (6, 'INFORMIX', '11.5'), (5, 'MySQL', '5.0'), (7, 'ODBC', '3.0'),
  (8, 'Microsoft Jet', NULL);
