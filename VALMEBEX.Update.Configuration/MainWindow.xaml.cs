/*
 * Builds the main window by running the meta updater before showing any content. On failure or an
 * exception it shows a localized error and shuts the application down. On success it rebuilds the
 * container, initializes the updater database, puts the updater version in the title and adds the
 * view loaded by MainViewProvider to the grid.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VALMEBEX.Update.Bootstrapper;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.UI;
using VALMEBEX.Update.Common.UI.Framework;
using StructureMap;
using VALMEBEX.Update.Common.Framework.Logging;

namespace VALMEBEX.Update.Configuration
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();

            GlobalApplicationSettings.ConfigureWindow(this);

            AccessKeyManager.AddAccessKeyPressedHandler(this, AccessKeyPressed);
            IServiceLocator locator = ObjectFactory.GetInstance<IServiceLocator>();

            bool metaOk = false;
            IRunUpdaters metaUpdater = null;
            string exceptionErrorString = string.Empty;
            try
            {
                metaUpdater = locator.Get<IRunUpdaters>();
                // Item1 of the returned tuple is used as the success flag; the other items are
                // ignored.
                metaOk = metaUpdater.RunMetaUpdater().Item1;
            }
            catch (Exception e)
            {
                exceptionErrorString = e.ToString();
            }

            if (!metaOk)
            {
                // This should show an error message.
                string message = string.Format("{0}{1}",
                    I18NProperties.Instance.UiUnableToLoadUpdaterMessage,
                    !string.IsNullOrWhiteSpace(exceptionErrorString) ? string.Format("\n{0}", exceptionErrorString) : string.Empty);

                // With an exception the text is the localized message, a newline and the full
                // exception text; without one, only the message.
                MessageBox.Show(message, I18NProperties.Instance.UiUnableToLoadUpdater);

                Application.Current.Shutdown();
                // Shutdown does not stop this constructor, so without this return the code below
                // would run with a failed or null updater.
                return;
            }
            // It is probable that the MetaUpdater has updated the Configuration module, so reload all
            locator = ClientAppBootstrapper.ReInitialize();

            // The updater resolved before ReInitialize is reused here rather than fetched again
            // from the rebuilt container.
            metaUpdater.InitializeFmUpdaterDb();

            ILog log = locator.Get<ILog>();
            Title = I18NProperties.Instance.UiTitleBar(metaUpdater.GetUpdaterVersion().ToString(3));

            // Created directly instead of through the container, so composition runs now, after
            // the reload, and its exceptions leave this constructor.
            var mainViewProvider = new MainViewProvider(log);
            MainViewGrid.Children.Add(mainViewProvider.GetMainView());
        }

        /// <summary>
        /// Marks every access key as handled: an unscoped, untargeted key pressed without Alt is
        /// left with no target, and any other key is scoped to this window.
        /// </summary>
        void AccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            if (!e.Handled && e.Scope == null && e.Target == null && ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt))
            {
                e.Target = null;
                e.Handled = true;
            }
            else
            {
                e.Scope = this;
                e.Handled = true;
            }
        }
    }
}
