/*
 * Works on the FM database on SQL Server for the updater. It covers backups with verification,
 * restore over the database, connection and permission checks, disk and size estimates, and
 * counting and removing M9.6 messages. Public methods connect through Open, which reads the
 * connection string afresh from the FM server's configuration file; restore, verify and the folder
 * lookups connect to master instead. Every command gets its timeout from the BackupTimeout
 * setting, and long commands relay SQL Server's progress messages through Execute.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Repositories
{
    /// <summary>
    /// The FM database on SQL Server. The connection is the first connection string in the FM
    /// application server's own configuration file (its service executable's .config); backups are
    /// written by SQL Server into the updater's configured backup folder, with the configured
    /// timeout.
    /// </summary>
    public class FmServerRepository : IFmServerRepository
    {
        // The M9.6 message history: FM's message table and the type of the messages that may go.
        private const string MessageHistoryTable = "MessageHistory";
        private const string M96MessageType = "M9.6";
        public const int ExpressMaxMBytes = 10240;

        private readonly IServiceInformation serviceInformation;
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public FmServerRepository(IServiceInformation serviceInformation, IUpdaterSystemConfigurationRepository systemConfigurationRepository)
        {
            this.serviceInformation = serviceInformation;
            this.systemConfigurationRepository = systemConfigurationRepository;
        }

        /// <summary>
        /// A full backup, then a log backup unless the database uses the simple recovery model; both
        /// are verified. Throws when a step fails.
        /// </summary>
        public IDbBackupInfo BackupAll(Action<string> reportProgress)
        {
            var configuredFolder = systemConfigurationRepository.Read().FmDatabaseBackupDirectory;
            // The configured folder is used only when it is non-blank and SQL Server can create or
            // reach it. Otherwise the instance's default backup folder is used. The blank check
            // comes first, so an empty setting opens no master connection.
            var folder = string.IsNullOrWhiteSpace(configuredFolder) || ValidateDatabaseBackupFolder(configuredFolder) != null
                             ? GetFmConfiguredBackupFolder()
                             : configuredFolder;
            using (var connection = Open())
            {
                var database = connection.Database;
                var created = DateTime.Now;
                // One timestamp names both files, so the .bak and the .trn share a base name: a
                // database named Fm gives Fm_ followed by 14 digits of local time.
                var name = Path.Combine(folder, string.Format("{0}_{1:yyyyMMddHHmmss}", database, created));
                // WITH INIT overwrites any backup sets already in the file. STATS = 10 makes SQL
                // Server send a message at about every 10 percent, which Execute reports.
                Execute(connection, "BACKUP DATABASE @database TO DISK = @file WITH INIT, STATS = 10", reportProgress,
                        I18N.BackupProgressBackingUpDatabase(database), database, name + ".bak");
                string logFile = null;
                // A log backup is not possible under the simple recovery model. In that case
                // logFile stays null, and verify and restore skip the log.
                if ((string)Scalar(connection, "SELECT recovery_model_desc FROM sys.databases WHERE name = @database", database) != "SIMPLE")
                {
                    logFile = name + ".trn";
                    Execute(connection, "BACKUP LOG @database TO DISK = @file WITH INIT, STATS = 10", reportProgress,
                            I18N.BackupProgressBackingUpLog(database), database, logFile);
                }
                var backupInfo = new DbBackupInfo(database, name + ".bak", logFile, created);
                reportProgress(I18N.BackupProgressVerify);
                // Verification runs RESTORE VERIFYONLY on each file through ExistsDbBackup. Any
                // failure throws, rather than returning a backup that cannot be restored.
                if (!ExistsDbBackup(backupInfo))
                {
                    throw new InvalidOperationException(I18N.ProgressRollbackReportInvalidBackupOrFailedRestore);
                }
                return backupInfo;
            }
        }

        /// <summary>
        /// Restores over the FM database, closing other connections first; false when any step
        /// fails.
        /// </summary>
        public bool RestoreAll(IDbBackupInfo dbBackupInfo, Action<string> reportProgress)
        {
            try
            {
                // Connects to master, since a database cannot be restored while this connection is
                // using it.
                using (var connection = Open("master"))
                {
                    var database = dbBackupInfo.DatabaseName;
                    // ALTER DATABASE takes no variable for the name, so it is built as dynamic SQL
                    // with QUOTENAME. ROLLBACK IMMEDIATE rolls back and disconnects other
                    // sessions, and the DB_ID check skips this step when the database does not
                    // exist.
                    Execute(connection, "DECLARE @sql nvarchar(max) = N'ALTER DATABASE ' + QUOTENAME(@database) + N' SET SINGLE_USER WITH ROLLBACK IMMEDIATE'; IF DB_ID(@database) IS NOT NULL EXEC(@sql)", null, null, database);
                    // With a log backup, the database restore uses NORECOVERY so the log can still
                    // be applied. Without one, RECOVERY brings the database online at once.
                    Execute(connection, "RESTORE DATABASE @database FROM DISK = @file WITH REPLACE, " + (dbBackupInfo.LogBackupFile == null ? "RECOVERY" : "NORECOVERY") + ", STATS = 10",
                            reportProgress, I18N.BackupProgressRestoringDatabase(database), database, dbBackupInfo.DatabaseBackupFile);
                    if (dbBackupInfo.LogBackupFile != null)
                    {
                        Execute(connection, "RESTORE LOG @database FROM DISK = @file WITH RECOVERY, STATS = 10", reportProgress,
                                I18N.BackupProgressRestoringLog(database), database, dbBackupInfo.LogBackupFile);
                    }
                    // Other users are let back in only after the restores succeed. Any exception
                    // skips this step and is logged, then returned as false.
                    Execute(connection, "DECLARE @sql nvarchar(max) = N'ALTER DATABASE ' + QUOTENAME(@database) + N' SET MULTI_USER'; EXEC(@sql)", null, null, database);
                }
                return true;
            }
            catch (Exception e)
            {
                DebugLogger.Log("Error restoring the FM database: " + e);
                return false;
            }
        }

        public bool CanConnect()
        {
            try
            {
                using (Open())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Backing up and restoring over the database takes sysadmin or dbcreator.
        /// </summary>
        public bool HasPermission()
        {
            using (var connection = Open())
            {
                // IS_SRVROLEMEMBER gives 1 for a member. Unlike CanConnect, a connection failure
                // here throws.
                return (int)Scalar(connection, "SELECT CASE WHEN IS_SRVROLEMEMBER('sysadmin') = 1 OR IS_SRVROLEMEMBER('dbcreator') = 1 THEN 1 ELSE 0 END") == 1;
            }
        }

        /// <summary>
        /// Free space on the disk that holds the database's files, in MB.
        /// </summary>
        public int AvailableMBytes()
        {
            using (var connection = Open())
            {
                // The smallest free space across the volumes of all database files counts, divided
                // by 1048576 bytes per MB: 5368709120 free bytes give 5120.
                return Convert.ToInt32(Scalar(connection, "SELECT MIN(v.available_bytes) / 1048576 FROM sys.database_files f CROSS APPLY sys.dm_os_volume_stats(DB_ID(), f.file_id) v"));
            }
        }

        /// <summary>
        /// The space the database's files use, in MB (pages of 8 KB).
        /// </summary>
        public int BackupSizeEstimate()
        {
            using (var connection = Open())
            {
                // SpaceUsed counts 8 KB pages over data and log files alike, so 256000 pages give
                // 256000 * 8 / 1024 = 2000 MB.
                return Convert.ToInt32(Scalar(connection, "SELECT SUM(CAST(FILEPROPERTY(name, 'SpaceUsed') AS bigint)) * 8 / 1024 FROM sys.database_files"));
            }
        }

        public bool ExistsDbBackup(IDbBackupInfo backupInfo)
        {
            if (backupInfo == null)
            {
                return false;
            }
            try
            {
                using (var connection = Open("master"))
                {
                    // No database parameter is needed, since VERIFYONLY reads only the file. Any
                    // verify error is caught and gives false.
                    Execute(connection, "RESTORE VERIFYONLY FROM DISK = @file", null, null, null, backupInfo.DatabaseBackupFile);
                    if (backupInfo.LogBackupFile != null)
                    {
                        Execute(connection, "RESTORE VERIFYONLY FROM DISK = @file", null, null, null, backupInfo.LogBackupFile);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Null when SQL Server has (or could create) the folder, otherwise the reason.
        /// </summary>
        public string ValidateDatabaseBackupFolder(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return I18N.SettingsNoFmDatabaseBackupFolderConfiguration;
            }
            try
            {
                using (var connection = Open("master"))
                {
                    // xp_create_subdir creates the folder on SQL Server's side, where the backups
                    // are written. Its error message becomes the returned reason.
                    Execute(connection, "EXEC master.dbo.xp_create_subdir @file", null, null, null, folderPath);
                }
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// The backup folder configured for the SQL Server instance that holds the FM database;
        /// null when it cannot be read.
        /// </summary>
        public string GetFmConfiguredBackupFolder()
        {
            try
            {
                using (var connection = Open("master"))
                {
                    // xp_instance_regread maps the key to the instance's own registry location. A
                    // NULL result becomes null through the as cast.
                    return Scalar(connection, "DECLARE @folder nvarchar(4000); EXEC master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\\Microsoft\\MSSQLServer\\MSSQLServer', N'BackupDirectory', @folder OUTPUT; SELECT @folder") as string;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public int GetNumberOfDeletableM96Messages()
        {
            using (var connection = Open())
            {
                // COUNT(*) comes back as an int, so the cast holds. The message type is passed as
                // a parameter, while the table name is a constant in the text.
                return (int)Scalar(connection, "SELECT COUNT(*) FROM " + MessageHistoryTable + " WHERE MessageType = @messageType", null, M96MessageType);
            }
        }

        /// <summary>
        /// In MB, as the disk space it is compared with.
        /// </summary>
        public long GetTotalSizeOfDeletableM96Messages()
        {
            using (var connection = Open())
            {
                // ISNULL turns an empty set into 0, and integer division rounds down, so 3.9 MB of
                // content reports 3.
                return Convert.ToInt64(Scalar(connection, "SELECT ISNULL(SUM(CAST(DATALENGTH(Content) AS bigint)), 0) / 1048576 FROM " + MessageHistoryTable + " WHERE MessageType = @messageType", null, M96MessageType));
            }
        }

        public int DeleteM96MessageHistory(int rowCount)
        {
            // TOP (@rowCount) deletes at most that many matching rows, in no set order. The return
            // value is the number actually deleted, which is 0 once none remain.
            using (var connection = Open())
            using (var command = new SqlCommand("DELETE TOP (@rowCount) FROM " + MessageHistoryTable + " WHERE MessageType = @messageType", connection))
            {
                command.CommandTimeout = Timeout;
                command.Parameters.AddWithValue("@rowCount", rowCount);
                command.Parameters.AddWithValue("@messageType", M96MessageType);
                return command.ExecuteNonQuery();
            }
        }

        public void RebuildDocumentIndex()
        {
            using (var connection = Open())
            {
                // Rebuilds every index of the message table without progress reports, under the
                // same timeout as the backups.
                Execute(connection, "ALTER INDEX ALL ON " + MessageHistoryTable + " REBUILD", null, null);
            }
        }

        /// <summary>
        /// The SQL Server edition, e.g. "Express Edition (64-bit)".
        /// </summary>
        public string SystemVendor()
        {
            using (var connection = Open())
            {
                return Convert.ToString(Scalar(connection, "SELECT SERVERPROPERTY('Edition')"));
            }
        }

        /// <summary>
        /// Only SQL Server Express limits a database's size (10 GB of data); within 10 % of that an
        /// update, which grows the database, is not tried.
        /// </summary>
        public bool IsDatabaseToBigToUpdate()
        {
            // Editions are matched on their leading word, so "Express Edition with Advanced
            // Services" also counts as Express.
            if (!SystemVendor().StartsWith("Express", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            using (var connection = Open())
            {
                // Only data files (type 0) count, in 8 KB pages. The limit is 10240 * 0.9 = 9216
                // MB, so 9300 MB of data is too big and 9000 MB is not.
                var dataMBytes = Convert.ToInt32(Scalar(connection, "SELECT SUM(CAST(size AS bigint)) * 8 / 1024 FROM sys.database_files WHERE type = 0"));
                return dataMBytes > ExpressMaxMBytes * 0.9;
            }
        }

        private int Timeout
        {
            // BackupTimeout is in minutes and CommandTimeout in seconds, so 30 gives 1800. A
            // SqlCommand timeout of 0 waits without limit.
            get { return systemConfigurationRepository.Read().BackupTimeout * 60; }
        }

        /// <summary>
        /// Throws when the FM server's configuration holds no connection string.
        /// </summary>
        private SqlConnection Open(string database = null)
        {
            // The configuration file sits next to the service executable, named as the executable
            // plus .config, and it is read on every call.
            var executable = serviceInformation.GetExecutablePath(ApplicationServer.ServiceName);
            // The first add element under connectionStrings with a non-blank connectionString is
            // used. A missing service, file or string ends in the exception below.
            var connectionString = executable == null || !File.Exists(executable + ".config") ? null :
                XDocument.Load(executable + ".config").Descendants("connectionStrings").Elements("add")
                    .Select(x => (string)x.Attribute("connectionString")).FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            if (connectionString == null)
            {
                throw new InvalidOperationException("No connection string in the FM application server's configuration");
            }
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (database != null)
            {
                // Only the catalog is replaced, so master is reached with the same server and
                // credentials.
                builder.InitialCatalog = database;
            }
            var connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
            // The connection is returned open; callers dispose of it with using.
            return connection;
        }

        private object Scalar(SqlConnection connection, string sql, string database = null, string messageType = null)
        {
            using (var command = new SqlCommand(sql, connection))
            {
                command.CommandTimeout = Timeout;
                // Parameters are added only when given, so a command without @database or
                // @messageType gets none.
                if (database != null) command.Parameters.AddWithValue("@database", database);
                if (messageType != null) command.Parameters.AddWithValue("@messageType", messageType);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Reports the text, then the text with each message SQL Server sends while working (the
        /// STATS percentages).
        /// </summary>
        private void Execute(SqlConnection connection, string sql, Action<string> reportProgress, string text, string database = null, string file = null)
        {
            // The handler is created before the check so the same instance can be removed in
            // finally; removing a handler that was never added does nothing.
            SqlInfoMessageEventHandler onInfo = (s, e) => reportProgress(string.Format("{0} - {1}", text, e.Message));
            if (reportProgress != null)
            {
                reportProgress(text);
                connection.InfoMessage += onInfo;
            }
            try
            {
                using (var command = new SqlCommand(sql, connection))
                {
                    command.CommandTimeout = Timeout;
                    if (database != null) command.Parameters.AddWithValue("@database", database);
                    if (file != null) command.Parameters.AddWithValue("@file", file);
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                // Detached so that later commands on the same connection do not report under this
                // text.
                connection.InfoMessage -= onInfo;
            }
        }
    }
}
