/*
 * Stores and looks up extension records in the data context's Extensions set. RegisterExtension
 * inserts a record for a new name or refreshes the existing one. MapExtension finds a record by
 * name and version and returns it as an ExtensionInfo. Each call opens and disposes its own data
 * context.
 */
using System;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Repositories.Impl;

namespace VALMEBEX.Update.Repositories
{
    public class ExtensionsRepository : IExtensionsRepository
    {
        #region Declarations

        private readonly IDataContextProvider dataContextProvider;
        private readonly IClock clock;

        #endregion

        #region Constructor

        public ExtensionsRepository(IDataContextProvider dataContextProvider, IClock clock)
        {
            this.dataContextProvider = dataContextProvider;
            this.clock = clock;
        }

        #endregion

        #region Methods

        public void RegisterExtension(ExtensionFileInfo extension)
        {
            using(var dataContext = dataContextProvider.GetNewDataContext())
            {
                // ToList loads every extension row, and the name match then runs in memory with
                // ordinal, case-sensitive string comparison.
                var versionExtension = dataContext.Extensions.ToList().FirstOrDefault(x => x.Name == extension.Name);

                // An existing record keeps its Id and AddedTime; only its run time, version and
                // path are refreshed.
                if(versionExtension != null)
                {
                    versionExtension.LastSuccessfulRunTime = clock.Now;
                    versionExtension.Version = extension.PrintVersion;
                    versionExtension.Path = extension.LocalPath;
                    versionExtension.Name = extension.Name;
                }
                else
                {
                    // New records get a fresh Guid, and AddedTime and LastSuccessfulRunTime each
                    // read clock.Now separately.
                    var newExtension = new Impl.Extensions
                    {
                        AddedTime = clock.Now,
                        Id = Guid.NewGuid(),
                        LastSuccessfulRunTime = clock.Now,
                        Name = extension.Name,
                        Path = extension.LocalPath,
                        Version = extension.PrintVersion
                    };
                    dataContext.Extensions.AddObject(newExtension);
                }

                dataContext.SaveChanges();
            }
        }

        public IExtensionInfo MapExtension(string extensionName, string version)
        {
            using(var dataContext = dataContextProvider.GetNewDataContext())
            {
                // Both name and version must match, and this filter runs in the store query rather
                // than in memory.
                var repositoryExtension = dataContext.Extensions.FirstOrDefault(x => x.Name == extensionName && x.Version == version);

                if(repositoryExtension != null)
                {
                    // The result carries no version or run time; only Id, name, path and added
                    // time are copied.
                    return new ExtensionInfo
                    {
                        Id = repositoryExtension.Id,
                        Name = repositoryExtension.Name,
                        Path = repositoryExtension.Path,
                        AddedTime = repositoryExtension.AddedTime
                    };
                }

                // Null, not an exception, signals that no record matches.
                return null;
            }
        }
        #endregion
    }
}
