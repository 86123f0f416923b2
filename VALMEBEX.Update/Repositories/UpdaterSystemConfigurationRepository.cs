/*
 * Turns the flat key/value rows of the system configuration table into an updater configuration,
 * and writes chosen keys back as rows. Read builds two optional download sites each for updates
 * and for extensions, an active notifications site, the update mode and the backup settings,
 * taking rows from a static cache that every instance shares. GetEntities fills that cache once
 * under a reader-writer lock. Each write method commits its rows in its own data context and then
 * calls ClearCache, so the next Read reloads from the database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Repositories;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Repositories.Impl;

namespace VALMEBEX.Update.Repositories
{
    public class UpdaterSystemConfigurationRepository : IUpdaterSystemConfigurationRepository, ISystemConfigurationRepository
    {
        private readonly IDataContextProvider dataContextProvider;
        private readonly IPath path;
        /// <summary>
        /// Static, so one lock guards the cache for every instance; GetEntities takes the write
        /// lock while it holds the upgradeable read lock.
        /// </summary>
        private static readonly ReaderWriterLockSlim rwl = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        /// <summary>
        /// Null means not loaded. It is set by GetEntities and reset to null by ClearCache after
        /// each committed write.
        /// </summary>
        private static IEnumerable<SystemConfigurationEntity> cache;
        /// <summary>
        /// Row Ids matched case-sensitively by the switch in Read and by the save methods. The
        /// Download and Extensions groups mirror each other, with a 1 and 2 set per site.
        /// </summary>
        private const string DownloadMethod1 = "Download.Method1";
        private const string DownloadMethod2 = "Download.Method2";
        private const string DownloadPassword1 = "Download.Password1";
        private const string DownloadPassword2 = "Download.Password2";
        private const string DownloadUsername1 = "Download.Username1";
        private const string DownloadUsername2 = "Download.Username2";
        private const string DownloadUri1 = "Download.Uri1";
        private const string DownloadUri2 = "Download.Uri2";
        private const string LastSuccessUri = "Download.LastSuccessUri";
        private const string ExtensionMethod1 = "Extensions.Method1";
        private const string ExtensionMethod2 = "Extensions.Method2";
        private const string ExtensionPassword1 = "Extensions.Password1";
        private const string ExtensionPassword2 = "Extensions.Password2";
        private const string ExtensionUsername1 = "Extensions.Username1";
        private const string ExtensionUsername2 = "Extensions.Username2";
        private const string ExtensionUri2 = "Extensions.Uri2";
        private const string ExtensionUri1 = "Extensions.Uri1";
        private const string ExtensionLastSuccessUri = "Extensions.LastSuccessUri";
        private const string DownloadFolder = "DownloadFolder";
        private const string UpdateMode = "UpdateMode";
        private const string ActiveNotificationUsername = "ActiveNotifications.Username";
        private const string ActiveNotificationPassword = "ActiveNotifications.Password";
        private const string ActiveNotificationUri = "ActiveNotifications.Uri";
        private const string FmDatabaseBackupDirectory = "FmDatabaseBackupDirectory";
        private const string FmDatabaseBackupTimeout = "FmDatabaseBackupTimeout";
        private const string ShouldDisconnectClients = "ShouldDisconnectClients";

        public UpdaterSystemConfigurationRepository(IDataContextProvider dataContextProvider, IPath path)
        {
            this.dataContextProvider = dataContextProvider;
            this.path = path;
        }

        /// <summary>
        /// Builds a new configuration on every call from a copy of the cached rows. Site parts are
        /// collected into locals first, so a site is built only after all rows are seen, whatever
        /// their order. Rows with unknown Ids are ignored.
        /// </summary>
        public IUpdaterConfiguration Read()
        {
            var config = new UpdaterConfiguration();
            var downloadConfig = new DownloadConfiguration();
            var extensionsConfig = new DownloadConfiguration();
            // Starts with an Unknown method and empty strings. Its rows only overwrite the three
            // strings, and Read never sets its method.
            var activeNotificationsConfig = new DownloadSite(DownloadMethod.Unknown, string.Empty, string.Empty, string.Empty);

            DownloadMethod? downloadMethod1 = null, downloadMethod2 = null, extensionMethod1 = null, extensionMethod2 = null;
            string uri1 = null, uri2 = null, username1 = null, username2 = null, password1 = null, password2 = null;
            string extUri1 = null, extUri2 = null, extUsername1 = null, extUsername2 = null, extPassword1 = null, extPassword2 = null;
            string backupTimeout = null;
            string shouldDisconnectClients = null;

            // If two rows share an Id, the later one in the list wins.
            GetEntities().ToList().ForEach(x =>
            {
                switch (x.Id)
                {
                    case DownloadMethod1:
                        downloadMethod1 = GetDownloadMethod(x.Value);
                        break;
                    case DownloadMethod2:
                        downloadMethod2 = GetDownloadMethod(x.Value);
                        break;
                    case DownloadUri1:
                        uri1 = x.Value;
                        break;
                    case DownloadUri2:
                        uri2 = x.Value;
                        break;
                    case DownloadUsername1:
                        username1 = x.Value;
                        break;
                    case DownloadUsername2:
                        username2 = x.Value;
                        break;
                    case DownloadPassword1:
                        password1 = x.Value;
                        break;
                    case DownloadPassword2:
                        password2 = x.Value;
                        break;
                    case LastSuccessUri:
                        downloadConfig.LastSuccessfulUri = x.Value;
                        break;
                    case ExtensionMethod1:
                        extensionMethod1 = GetDownloadMethod(x.Value);
                        break;
                    case ExtensionMethod2:
                        extensionMethod2 = GetDownloadMethod(x.Value);
                        break;
                    case ExtensionUri1:
                        extUri1 = x.Value;
                        break;
                    case ExtensionUri2:
                        extUri2 = x.Value;
                        break;
                    case ExtensionUsername1:
                        extUsername1 = x.Value;
                        break;
                    case ExtensionUsername2:
                        extUsername2 = x.Value;
                        break;
                    case ExtensionPassword1:
                        extPassword1 = x.Value;
                        break;
                    case ExtensionPassword2:
                        extPassword2 = x.Value;
                        break;
                    case ExtensionLastSuccessUri:
                        extensionsConfig.LastSuccessfulUri = x.Value;
                        break;
                    case DownloadFolder:
                        downloadConfig.DownloadFolder = x.Value;
                        // The extensions folder is derived here and nowhere else. Without a
                        // DownloadFolder row, both folders keep their defaults.
                        extensionsConfig.DownloadFolder = path.Combine(downloadConfig.DownloadFolder, "Extensions");
                        break;
                    case UpdateMode:
                        config.UpdateMode = GetUpdateMode(x.Value);
                        break;
                    case ActiveNotificationUsername:
                        activeNotificationsConfig.Username = x.Value;
                        break;
                    case ActiveNotificationUri:
                        activeNotificationsConfig.Uri = x.Value;
                        break;
                    case ActiveNotificationPassword:
                        activeNotificationsConfig.Password = x.Value;
                        break;
                    case FmDatabaseBackupDirectory:
                        config.FmDatabaseBackupDirectory = x.Value;
                        break;
                    case FmDatabaseBackupTimeout:
                        backupTimeout = x.Value;
                        break;
                    case ShouldDisconnectClients:
                        shouldDisconnectClients = x.Value;
                        break;
                }
            });

            // GetDownloadMethod always returns a value, so HasValue just means the method row
            // exists. A site needs both that row and a non-null URI; username and password may
            // stay null.
            if (downloadMethod1.HasValue && uri1 != null)
            {
                downloadConfig.DownloadSite1 = new DownloadSite(downloadMethod1.Value, uri1, username1, password1);
            }

            if (downloadMethod2.HasValue && uri2 != null)
            {
                downloadConfig.DownloadSite2 = new DownloadSite(downloadMethod2.Value, uri2, username2, password2);
            }

            // Drops a stored last URI that matches neither built site. With sites "a" and "b", a
            // stored "c" becomes null and a stored "b" is kept. With no sites built, it always
            // becomes null.
            if ((downloadConfig.DownloadSite1 == null || downloadConfig.DownloadSite1.Uri != downloadConfig.LastSuccessfulUri)
                && (downloadConfig.DownloadSite2 == null || downloadConfig.DownloadSite2.Uri != downloadConfig.LastSuccessfulUri))
            {
                downloadConfig.LastSuccessfulUri = null;
            }

            if (extensionMethod1.HasValue && extUri1 != null)
            {
                extensionsConfig.DownloadSite1 = new DownloadSite(extensionMethod1.Value, extUri1, extUsername1, extPassword1);
            }

            if (extensionMethod2.HasValue && extUri2 != null)
            {
                extensionsConfig.DownloadSite2 = new DownloadSite(extensionMethod2.Value, extUri2, extUsername2, extPassword2);
            }

            // Same reset for the extensions sites and their own last URI.
            if ((extensionsConfig.DownloadSite1 == null || extensionsConfig.DownloadSite1.Uri != extensionsConfig.LastSuccessfulUri)
                && (extensionsConfig.DownloadSite2 == null || extensionsConfig.DownloadSite2.Uri != extensionsConfig.LastSuccessfulUri))
            {
                extensionsConfig.LastSuccessfulUri = null;
            }

            config.UpdateConfiguration = downloadConfig;
            config.ExtensionConfiguration = extensionsConfig;
            config.ActiveNotificationsConfiguration = activeNotificationsConfig;

            int parsedBackupTimeout;
            // A missing row gives null, and int.TryParse fails on null, so both a missing row and
            // text like "abc" give 120, while "300" gives 300.
            config.BackupTimeout = int.TryParse(backupTimeout, out parsedBackupTimeout) ? parsedBackupTimeout : 120;
            // A missing row or "1" gives true. "0", or any other stored text, gives false.
            config.ShouldDisconnectClients = shouldDisconnectClients == null || shouldDisconnectClients == "1";
            return config;
        }

        /// <summary>
        /// Text that is not an integer maps to Third. Any integer is cast as it is, so the result
        /// can be a number the enum does not name.
        /// </summary>
        private static DownloadMethod GetDownloadMethod(string value)
        {
            int parsed;
            return int.TryParse(value, out parsed) ? (DownloadMethod)parsed : DownloadMethod.Third;
        }

        /// <summary>
        /// Same parsing as GetDownloadMethod, but the fallback is All.
        /// </summary>
        private static UpdateMode GetUpdateMode(string value)
        {
            int parsed;
            return int.TryParse(value, out parsed) ? (UpdateMode)parsed : VALMEBEX.Update.Common.Framework.UpdateMode.All;
        }

        /// <summary>
        /// Writes the update download keys, and the update mode when config also implements
        /// IUpdaterConfiguration.
        /// </summary>
        public void Save(IDownloadConfiguration config)
        {
            DoSave(ConvertToDictionary(config));
        }

        /// <summary>
        /// Writes only the Extensions keys. There is no folder row here, because Read derives that
        /// folder from DownloadFolder.
        /// </summary>
        public void SaveExtensionConfig(IDownloadConfiguration config)
        {
            DoSave(ConvertExtensionsConfigToDictionary(config));
        }

        /// <summary>
        /// All keys are written through a single context and committed in one SaveChanges call. The
        /// cache is cleared after the commit, so a concurrent Read cannot keep the old values cached.
        /// </summary>
        private void DoSave(IEnumerable<KeyValuePair<string, string>> dictionary)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                foreach (var item in dictionary)
                {
                    Save(db, item.Key, item.Value);
                }
                db.SaveChanges();
                // If SaveChanges throws, this is not reached and the cache keeps the rows it had.
                ClearCache();
            }
        }

        public void Save(UpdateMode updateMode)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                // The integer text is what GetUpdateMode parses back.
                Save(db, UpdateMode, Convert.ToString((int)updateMode));
                db.SaveChanges();
                ClearCache();
            }
        }

        public void SaveFmDatabaseBackupFolder(string folderPath)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                Save(db, FmDatabaseBackupDirectory, folderPath);
                db.SaveChanges();
                ClearCache();
            }
        }

        public void SaveDatabaseBackupTimeout(int backupTimeout)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                // Read parses this back and falls back to 120 if the stored text is not an
                // integer.
                Save(db, FmDatabaseBackupTimeout, backupTimeout.ToString());
                db.SaveChanges();
                ClearCache();
            }
        }

        public void SaveShouldDisconnectClients(bool shouldDisconnect)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                // "1" and "0" match Read, where only "1" or a missing row give true.
                Save(db, ShouldDisconnectClients, shouldDisconnect ? "1" : "0");
                db.SaveChanges();
                ClearCache();
            }
        }

        /// <summary>
        /// Site keys are written for sites that are present. A site set to null gets its URI row
        /// cleared, so Read no longer builds that site.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ConvertToDictionary(IDownloadConfiguration config)
        {
            // The last URI is always written, so passing null clears the stored value. Each key is
            // added at most once, so Dictionary.Add does not throw.
            var dictionary = new Dictionary<string, string>
            {
                { LastSuccessUri, config.LastSuccessfulUri }
            };

            // Like a missing site, a missing download folder leaves its row as it is: Read
            // combines the stored folder with the extensions folder and takes no null.
            if (config.DownloadFolder != null)
            {
                dictionary.Add(DownloadFolder, config.DownloadFolder);
            }

            if (config.DownloadSite1 != null)
            {
                // Invariant integer text, such as "2" for a method whose value is 2, which
                // GetDownloadMethod parses back.
                dictionary.Add(DownloadMethod1, ((int)config.DownloadSite1.DownloadMethod).ToString(CultureInfo.InvariantCulture));
                dictionary.Add(DownloadUri1, config.DownloadSite1.Uri);
                dictionary.Add(DownloadUsername1, config.DownloadSite1.Username);
                dictionary.Add(DownloadPassword1, config.DownloadSite1.Password);
            }
            else
            {
                // Only the URI row is cleared. The stored method, username and password rows stay
                // as they are.
                dictionary.Add(DownloadUri1, null);
            }

            if (config.DownloadSite2 != null)
            {
                dictionary.Add(DownloadMethod2, ((int)config.DownloadSite2.DownloadMethod).ToString(CultureInfo.InvariantCulture));
                dictionary.Add(DownloadUri2, config.DownloadSite2.Uri);
                dictionary.Add(DownloadUsername2, config.DownloadSite2.Username);
                dictionary.Add(DownloadPassword2, config.DownloadSite2.Password);
            }
            else
            {
                dictionary.Add(DownloadUri2, null);
            }

            // A plain download configuration leaves the stored update mode untouched.
            var updaterConfiguration = config as IUpdaterConfiguration;
            if (updaterConfiguration != null)
            {
                dictionary.Add(UpdateMode, ((int)updaterConfiguration.UpdateMode).ToString(CultureInfo.InvariantCulture));
            }

            return dictionary;
        }

        /// <summary>
        /// Mirrors ConvertToDictionary with the Extensions keys. It writes no folder row and no
        /// update mode.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ConvertExtensionsConfigToDictionary(IDownloadConfiguration config)
        {
            var dictionary = new Dictionary<string, string>
            {
                { ExtensionLastSuccessUri, config.LastSuccessfulUri }
            };

            if (config.DownloadSite1 != null)
            {
                dictionary.Add(ExtensionMethod1, ((int)config.DownloadSite1.DownloadMethod).ToString(CultureInfo.InvariantCulture));
                dictionary.Add(ExtensionUri1, config.DownloadSite1.Uri);
                dictionary.Add(ExtensionUsername1, config.DownloadSite1.Username);
                dictionary.Add(ExtensionPassword1, config.DownloadSite1.Password);
            }
            else
            {
                dictionary.Add(ExtensionUri1, null);
            }

            if (config.DownloadSite2 != null)
            {
                dictionary.Add(ExtensionMethod2, ((int)config.DownloadSite2.DownloadMethod).ToString(CultureInfo.InvariantCulture));
                dictionary.Add(ExtensionUri2, config.DownloadSite2.Uri);
                dictionary.Add(ExtensionUsername2, config.DownloadSite2.Username);
                dictionary.Add(ExtensionPassword2, config.DownloadSite2.Password);
            }
            else
            {
                dictionary.Add(ExtensionUri2, null);
            }

            return dictionary;
        }

        /// <summary>
        /// Upsert on the given context. It looks up the row by Id and adds a new entity if there is
        /// none. Nothing reaches the database until the caller runs SaveChanges.
        /// </summary>
        private static void Save(FmUpdateDataContext db, string key, string value)
        {
            var item = db.SystemConfiguration.Where(x => x.Id == key).FirstOrDefault();
            if (item == null)
            {
                item = new SystemConfigurationEntity { Id = key };
                db.SystemConfiguration.AddObject(item);
            }
            item.Value = value;
        }

        /// <summary>
        /// Loads all rows at most once per cache lifetime. The null check under the write lock
        /// skips a reload when the cache was filled before the lock was held.
        /// </summary>
        private IEnumerable<SystemConfigurationEntity> GetEntities()
        {
            using (rwl.UpgradeableRead())
            {
                if (cache == null)
                {
                    using (rwl.Write())
                    {
                        if (cache == null)
                        {
                            using (var context = this.dataContextProvider.GetNewDataContext())
                            {
                                // ToList must run inside the using, because the query cannot be
                                // enumerated once the context is disposed.
                                cache = context.SystemConfiguration.ToList();
                            }
                        }
                    }
                }

                // Returns a new list so callers enumerate their own snapshot, even if ClearCache
                // resets the shared field. The entities in it are the same objects as in the
                // cache.
                return new List<SystemConfigurationEntity>(cache);
            }
        }

        /// <summary>
        /// Static, so clearing here forces every instance to reload on its next read.
        /// </summary>
        private static void ClearCache()
        {
            using (rwl.Write())
            {
                cache = null;
            }
        }

        /// <summary>
        /// Runs a full Read and keeps only the update part.
        /// </summary>
        public IDownloadConfiguration GetDownloadConfiguration()
        {
            return Read().UpdateConfiguration;
        }

        /// <summary>
        /// Runs a full Read and keeps only the extensions part.
        /// </summary>
        public IDownloadConfiguration GetExtensionConfiguration()
        {
            return Read().ExtensionConfiguration;
        }

        /// <summary>
        /// Sets only the update download last URI, never the extensions one, with the same upsert
        /// as the private Save helper. On the next Read the value is kept only if it equals one of
        /// the built site URIs.
        /// </summary>
        public void SetLastSuccessfulUri(string value)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                var item = db.SystemConfiguration.Where(x => x.Id == LastSuccessUri).FirstOrDefault();
                if (item == null)
                {
                    item = new SystemConfigurationEntity { Id = LastSuccessUri };
                    db.SystemConfiguration.AddObject(item);
                }

                item.Value = value;
                db.SaveChanges();
                ClearCache();
            }
        }
    }
}
