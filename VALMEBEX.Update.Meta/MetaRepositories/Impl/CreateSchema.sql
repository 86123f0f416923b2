-- The meta updater's own database (Database.sdf; SQLite SQL, see stubs/SqlServerCe).
CREATE TABLE MetaUpdaterConfiguration (Id nvarchar(100) NOT NULL PRIMARY KEY, Value nvarchar(4000) NULL)
GO
CREATE TABLE SchemaUpdateLogs (Version int NOT NULL, Date datetime NOT NULL, Successful bit NOT NULL)
