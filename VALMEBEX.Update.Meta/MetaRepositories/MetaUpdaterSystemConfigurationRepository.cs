/*
 * Maps the download configuration to and from key/value rows of MetaUpdaterConfiguration. Reading
 * loads every row into a dictionary and builds up to two sites from numbered keys such as
 * Download.Method1 and Download.Uri1. Writing turns the configuration back into a key/value
 * dictionary, and the private Save upserts each key in one data context, committed by a single
 * SaveChanges. SetLastSuccessfulUri writes only its own key through the same path.
 */
namespace VALMEBEX.Update.Meta.MetaRepositories
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Common.DataObjects;
    using Common.Framework.Repositories;
    using Impl;

    /// <summary>
    /// The meta updater's download settings, one MetaUpdaterConfiguration row per key, under the
    /// keys the FM updater uses for its own.
    /// </summary>
    public class MetaUpdaterSystemConfigurationRepository : IMetaUpdaterSystemConfigurationRepository
    {
        private const string DownloadMethodKey = "Download.Method";
        private const string DownloadUriKey = "Download.Uri";
        private const string DownloadUsernameKey = "Download.Username";
        private const string DownloadPasswordKey = "Download.Password";
        private const string LastSuccessUriKey = "Download.LastSuccessUri";
        private const string DownloadFolderKey = "DownloadFolder";
        private readonly IDataContextProvider<FmUpdateMetaDataContext> dataContextProvider;

        public MetaUpdaterSystemConfigurationRepository(IDataContextProvider<FmUpdateMetaDataContext> dataContextProvider)
        {
            this.dataContextProvider = dataContextProvider;
        }

        /// <summary>
        /// A site exists when its method and URI are stored; the last successful URI is kept only
        /// while it is one of the sites' URIs.
        /// </summary>
        public IDownloadConfiguration GetDownloadConfiguration()
        {
            Dictionary<string, string> values;
            using (var db = dataContextProvider.GetNewDataContext())
            {
                // Loads every row once, so the lookups below need no further queries.
                values = db.MetaUpdaterConfiguration.ToList().ToDictionary(x => x.Id, x => x.Value);
            }

            var config = new DownloadConfiguration
            {
                DownloadSite1 = GetSite(values, 1),
                DownloadSite2 = GetSite(values, 2),
                DownloadFolder = Get(values, DownloadFolderKey),
                LastSuccessfulUri = Get(values, LastSuccessUriKey)
            };
            if ((config.DownloadSite1 == null || config.DownloadSite1.Uri != config.LastSuccessfulUri)
                && (config.DownloadSite2 == null || config.DownloadSite2.Uri != config.LastSuccessfulUri))
            {
                config.LastSuccessfulUri = null;
            }
            return config;
        }

        /// <summary>
        /// The meta updater has no extensions: no sites.
        /// </summary>
        public IDownloadConfiguration GetExtensionConfiguration()
        {
            return new DownloadConfiguration();
        }

        public void SetLastSuccessfulUri(string value)
        {
            // Writes only the one key; every other row is left as it is.
            Save(new Dictionary<string, string> { { LastSuccessUriKey, value } });
        }

        /// <summary>
        /// A site left null gets its URI row cleared; a null download folder keeps the stored one.
        /// </summary>
        public void Save(IDownloadConfiguration config)
        {
            // LastSuccessUri is always written, so a null LastSuccessfulUri replaces the stored
            // value with null.
            var values = new Dictionary<string, string> { { LastSuccessUriKey, config.LastSuccessfulUri } };
            if (config.DownloadFolder != null)
            {
                values.Add(DownloadFolderKey, config.DownloadFolder);
            }
            // Each site is written under its number as suffix, e.g. Download.Method2 and
            // Download.Uri2 for site 2.
            AddSite(values, 1, config.DownloadSite1);
            AddSite(values, 2, config.DownloadSite2);
            Save(values);
        }

        private void Save(Dictionary<string, string> values)
        {
            using (var db = dataContextProvider.GetNewDataContext())
            {
                foreach (var item in values)
                {
                    // An existing row is updated in place; a missing key gets a new row added to
                    // the same context.
                    var entity = db.MetaUpdaterConfiguration.FirstOrDefault(x => x.Id == item.Key);
                    if (entity == null)
                    {
                        entity = MetaUpdaterConfigurationEntity.CreateMetaUpdaterConfigurationEntity(item.Key);
                        db.AddToMetaUpdaterConfiguration(entity);
                    }
                    entity.Value = item.Value;
                }
                // Nothing reaches the database before this call, so if saving fails, none of the
                // keys are stored.
                db.SaveChanges();
            }
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            // A missing key reads as null, the same as a stored null value.
            return values.TryGetValue(key, out value) ? value : null;
        }

        private static DownloadSite GetSite(Dictionary<string, string> values, int site)
        {
            var method = Get(values, DownloadMethodKey + site);
            var uri = Get(values, DownloadUriKey + site);
            int parsed;
            // The method must parse as an integer, e.g. "1"; a site with a URI but a missing or
            // non-numeric method is read as absent.
            if (uri == null || !int.TryParse(method, out parsed))
            {
                return null;
            }
            // Username and password may be null; the parsed number is cast straight to
            // DownloadMethod.
            return new DownloadSite((DownloadMethod)parsed, uri, Get(values, DownloadUsernameKey + site), Get(values, DownloadPasswordKey + site));
        }

        private static void AddSite(Dictionary<string, string> values, int site, DownloadSite downloadSite)
        {
            if (downloadSite == null)
            {
                // Only the URI row is cleared. The method, username and password rows stay, but
                // GetSite reads the site as absent once its URI is null.
                values.Add(DownloadUriKey + site, null);
                return;
            }
            // Written with the invariant culture, so the text is plain digits that GetSite parses
            // back with int.TryParse.
            values.Add(DownloadMethodKey + site, ((int)downloadSite.DownloadMethod).ToString(CultureInfo.InvariantCulture));
            values.Add(DownloadUriKey + site, downloadSite.Uri);
            values.Add(DownloadUsernameKey + site, downloadSite.Username);
            values.Add(DownloadPasswordKey + site, downloadSite.Password);
        }
    }
}
