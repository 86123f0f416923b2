-- The FM updater's own database (Database.sdf; SQLite SQL, see stubs/SqlServerCe).
CREATE TABLE ProgressLog (Id uniqueidentifier NOT NULL PRIMARY KEY, Version nvarchar(50) NULL, Started datetime NOT NULL, IsManualUpdate bit NOT NULL, Success bit NULL, Action int NOT NULL)
GO
CREATE TABLE ProgressLogItems (Id uniqueidentifier NOT NULL PRIMARY KEY, ProgressLogId uniqueidentifier NOT NULL CONSTRAINT FK_ProgressLogItems_ProgressLogId REFERENCES ProgressLog (Id), Text nvarchar(4000) NOT NULL, Time datetime NOT NULL, Status nvarchar(1) NOT NULL)
GO
CREATE TABLE SystemConfiguration (Id nvarchar(100) NOT NULL PRIMARY KEY, Value nvarchar(4000) NULL)
GO
CREATE TABLE FmClientFolders (Id uniqueidentifier NOT NULL PRIMARY KEY, FolderPath nvarchar(4000) NOT NULL)
GO
CREATE TABLE UpdaterStatistics (Id nvarchar(100) NOT NULL PRIMARY KEY, Value nvarchar(4000) NULL)
GO
CREATE TABLE Extensions (Id uniqueidentifier NOT NULL PRIMARY KEY, Name nvarchar(255) NOT NULL, LastSuccessfulRunTime datetime NULL, Path nvarchar(4000) NOT NULL, AddedTime datetime NOT NULL, Version nvarchar(50) NULL)
GO
CREATE TABLE SchemaUpdateLogs (Version int NOT NULL, Date datetime NOT NULL, Successful bit NOT NULL)
