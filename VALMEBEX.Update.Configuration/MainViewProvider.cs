/*
 * Supplies the element shown in the main window by loading a user-interface provider through MEF
 * from the update folder. The constructor composes at once, so a missing folder or a failed
 * composition is logged and then thrown from construction. GetMainView only delegates to the
 * imported provider.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.UI;
using Directory = System.IO.Directory;

namespace VALMEBEX.Update.Configuration
{
    public class MainViewProvider : IMainViewProvider
    {
        private readonly ILog log;
        /// <summary>
        /// Only ComposeParts sets this field, through the Import attribute; zero or several
        /// matching exports make composition fail.
        /// </summary>
        [Import(typeof(IUserInterfaceProvider))]
#pragma warning disable 0649 // A zero is stored in this field
        IUserInterfaceProvider userInterfaceProvider;
#pragma warning restore 0649

        public MainViewProvider(ILog log)
        {
            this.log = log;
            LoadProvider();
        }

        void LoadProvider()
        {
            string currentModuleFolder = FileLocations.FmUpdateFolder;
            try
            {
                // DirectoryCatalog scans the assemblies in the folder and throws
                // DirectoryNotFoundException when the folder does not exist.
                var catalog = new DirectoryCatalog(currentModuleFolder);
                var container = new CompositionContainer(catalog);

                // Fill the imports of this object
                container.ComposeParts(this);
            }
            catch (DirectoryNotFoundException e)
            {
                // Each handler logs a wrapped exception and then rethrows the original, so callers
                // still see the first failure and its stack.
                log.TraceException(new CatalogDirectoryNotFound(typeof(IUserInterfaceProvider).Name, currentModuleFolder, e));
                // The control was not found in the directory, meaning that the build-process did not place it there.
                throw;
            }
            catch (CompositionException e)
            {
                log.TraceException(new CompositionFailure(GetType().Name, currentModuleFolder, e));
                // The control was found, but failed to complete composition
                throw;
            }
        }

        public UIElement GetMainView()
        {
            return userInterfaceProvider.MainView();
        }
    }

    public interface IMainViewProvider
    {
        UIElement GetMainView();
    }
}
