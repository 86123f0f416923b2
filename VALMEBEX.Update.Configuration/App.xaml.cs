/*
 * Starts the WPF application and wires up failure handling before any window exists. The
 * constructor builds the service container, takes the clock and unhandled-exception manager from
 * it, and routes dispatcher exceptions to that manager. App-domain exceptions go to a local
 * handler that appends a text record to a log in the temp folder. At startup a
 * -GenerateTranslationFile argument exports the "no" translation document instead of running
 * normally.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.UI;
using VALMEBEX.Update.Common.UI.Framework;
using File = System.IO.File;
using Environment = System.Environment;

// ReSharper disable CheckNamespace

namespace VALMEBEX.Update.Configuration
{
    public partial class App : Application
    {
        private readonly IServiceLocator locator;
        private readonly IUnhandledExceptionManager unhandledExceptionManager;
        private readonly IClock clock;

        public App()
        {
            Startup += App_OnStartup;

            locator = ClientAppBootstrapper.Bootstrap();
            clock = locator.Get<IClock>();
            unhandledExceptionManager = locator.Get<IUnhandledExceptionManager>();

            DispatcherUnhandledException += (obj, arg) => unhandledExceptionManager.ProcessApplicationDispatcherUnhandledException(obj, arg);

            // This catches failures the dispatcher handler cannot see, such as those thrown on
            // other threads, and writes them to the crash log.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
            
            // Must be after ClientAppBootstrapper.Bootstrap();
            GlobalApplicationSettings.ConfigureGlobal();
        }

        /// <summary>
        /// Without this attribute the .NET Framework does not deliver corrupted-state exceptions,
        /// such as access violations, to managed handlers, so they would not be logged.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The true argument opens the file for appending, so each crash adds a block after
            // earlier ones.
            using (var f = new StreamWriter(Path.Combine(Path.GetTempPath(), "FM Updater UI Crash.log"), true))
            {
                f.WriteLine("---------- ERROR ----------");
                f.WriteLine();
                // Only the short time is written, with no date, so entries from different days
                // show the same kind of stamp.
                f.WriteLine(clock.Now.ToShortTimeString() + " Unhandled exception in application domain:");
                f.WriteLine(e.ExceptionObject.ToString());

                f.WriteLine();
                f.Flush();
            }
        }

        private void App_OnStartup(object sender, StartupEventArgs e)
        {
            foreach (var arg in e.Args)
            {
                if (arg.Equals("-GenerateTranslationFile", StringComparison.CurrentCultureIgnoreCase))
                {
                    string saveToFileName = GetNorwegianTranslationDocument();
                    MessageBox.Show("Translation file saved to: " + saveToFileName);
                    // Exit code 1 ends the process at the first matching argument, so the main
                    // window never opens and later arguments are not examined.
                    Environment.Exit(1);
                }
            }
        }

        public string GetNorwegianTranslationDocument()
        {
            // Force load
            var ignored = I18NProperties.Instance;

            XDocument doc = I18NPropertiesBase.GetTranslationDocument("no");
            // The time part uses hyphens because colons are not allowed in Windows file names; it
            // reads DateTime.Now, not the injected clock.
            string saveToFileName = @"c:\temp\eResept Forskrivningsmodule Translations - " +
                                           DateTime.Now.ToString("yyyy.MM.dd HH-mm-ss") + ".xml";
            doc.Save(saveToFileName);

            return saveToFileName;
        }
    }
}
