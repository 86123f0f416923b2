/*
 * Stores updater statistics as string key/value rows, here the time of the last update check.
 * Last-successful-update queries are passed straight to the progress log repository.
 * SetLastCheckTime writes the clock's time as text and GetLastCheckTime parses it back. Both
 * conversions use the current culture.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Repositories.Impl;

namespace VALMEBEX.Update.Repositories
{
    public class UpdaterStatisticsRepository : IUpdaterStatisticsRepository
    {
        private readonly IDataContextProvider dataContextProvider;
        private readonly IClock clock;
        private readonly IProgressLogRepository progressLogRepository;

        /// <summary>
        /// Row key under which the last check time is stored.
        /// </summary>
        private const string LastCheckTime = "LastCheckTime";
        
        [ImportingConstructor]
        public UpdaterStatisticsRepository(IDataContextProvider dataContextProvider, IClock clock, IProgressLogRepository progressLogRepository)
        {
            this.dataContextProvider = dataContextProvider;
            this.clock = clock;
            this.progressLogRepository = progressLogRepository;
        }

        public Common.DataObjects.ILastSuccessfulUpdateInfo GetLastSuccessfulUpdateInfo()
        {
            return progressLogRepository.GetLastSuccessfulUpdateDateTime();
        }

        public DateTime? GetLastCheckTime()
        {
            using (var db = dataContextProvider.GetNewDataContext())
            {
                // With no matching row, FirstOrDefault yields null, the parse fails, and null is
                // returned.
                return GetDate(db.UpdaterStatistics.Where(stat => stat.Id == LastCheckTime).Select(stat => stat.Value).FirstOrDefault());
            }
        }

        /// <summary>
        /// Returns null for null, empty or unparsable text instead of throwing.
        /// </summary>
        private static DateTime? GetDate(string x)
        {
            DateTime date;
            if (!DateTime.TryParse(x, out date))
            {
                return null;
            }
            return date;
        }

        /// <summary>
        /// Returns the full clock value, but the stored text from ToString drops fractions of a
        /// second. A later GetLastCheckTime therefore returns, for example, 10:15:30 for
        /// 10:15:30.742.
        /// </summary>
        public DateTime SetLastCheckTime()
        {
            var date = clock.Now;
            using (var db = dataContextProvider.GetNewDataContext())
            {
                Save(db, LastCheckTime, date.ToString());
                db.SaveChanges();
            }
            return date;
        }


        /// <summary>
        /// Updates the row for the key or adds a new one. Nothing is persisted until the caller
        /// invokes SaveChanges on the same context.
        /// </summary>
        private static void Save(FmUpdateDataContext db, string key, string value)
        {
            var item = db.UpdaterStatistics.Where(item1 => item1.Id == key).FirstOrDefault();
            if(item == null)
            {
                item = new UpdaterStatisticsEntity
                          {
                              Id = key,
                          };
                db.UpdaterStatistics.AddObject(item);
            }
            item.Value = value;
        }
    }
}
