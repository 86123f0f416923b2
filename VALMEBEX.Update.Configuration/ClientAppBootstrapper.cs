using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using StructureMap;
using VALMEBEX.Update.Bootstrapper;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.UI;

// ReSharper disable CheckNamespace

namespace VALMEBEX.Update.Configuration
{
    public class ClientAppBootstrapper
    {
        /// <summary>
        /// The frame-rate metadata override is process-wide and may be applied only once per type,
        /// which a static constructor guarantees. It runs before the first use of this class.
        /// </summary>
        static ClientAppBootstrapper()
        {
            // http://stackoverflow.com/a/2631069
            int tier = RenderCapability.Tier >> 16;

            // The hardware path needs all three checks: render tier above 0, Windows 7 or newer,
            // and an NVIDIA or ATI adapter. Anything else gets software rendering at 15 FPS.
            if (tier > 0 && IsRunningOnWindows7OrNewer() && HasDiscreteGraphicsCard())
            {
                // Lock Timeline FPS to 30 FPS in order to reduce average CPU load.
                // This is mostly noticeable on slower hardware and in particular on
                // any CPU that tends to attempt to get CPU down to 8%, as opposed
                // to keeping it higher.
                Timeline.DesiredFrameRateProperty.OverrideMetadata(
                    typeof(Timeline),
                    new FrameworkPropertyMetadata { DefaultValue = 30 });
            }
            else
            {
                // This affects every window in the process, not just this one.
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

                // Lock Timeline FPS to 15 FPS in order to reduce average CPU load.
                // This is mostly noticeable on slower hardware and in particular on
                // any CPU that tends to attempt to get CPU down to 8%, as opposed
                // to keeping it higher.
                Timeline.DesiredFrameRateProperty.OverrideMetadata(
                    typeof(Timeline),
                    new FrameworkPropertyMetadata { DefaultValue = 15 });
            }
        }

        private static bool IsRunningOnWindows7OrNewer()
        {
            Version version = Environment.OSVersion.Version;
            // Windows 7 reports version 6.1. Vista (6.0) fails the next check, while 6.1 and 10.0
            // pass.
            if (version.Major < 6)
                return false;
            if (version.Major == 6 && version.Minor < 1)
                return false;
            return true;
        }

        private static bool HasDiscreteGraphicsCard()
        {
            try
            {
                IEnumerable<string> values = GetVideoControllerAdapterCompatibility();
                // The values are already upper-cased, so this match ignores case.
                return values.Any(compatibility => compatibility.Contains("NVIDIA") || compatibility.Contains("ATI"));
            }
            catch (Exception)
            {
                // Any WMI failure counts as no discrete card, which selects the software-rendering
                // path.
                return false;
            }
        }

        private static IEnumerable<string> GetVideoControllerAdapterCompatibility()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
            using (var results = searcher.Get())
            {
                // Read at once, before the results and the searcher are disposed.
                return
                    results
                        .Cast<ManagementObject>()
                        .SelectMany(mo => mo.Properties.Cast<PropertyData>(), (mo, property) => new { mo, property })
                        .Where(e => (e.property.Name == "AdapterCompatibility") && e.property.Value != null)
                        .Select(e => e.property.Value.ToString().ToUpper())
                        .Distinct().ToList();
            }
        }

        public static IServiceLocator Bootstrap()
        {
            // Initialize replaces the whole container, so this must run only once, at startup.
            ObjectFactory.Initialize(x =>
            {
                x.AddRegistry<CommonRegistry>();
                x.AddRegistry<CommonUiRegistry>();
                x.AddRegistry<ConfigurationRegistry>();
                x.AddRegistry<BootstrapperRegistry>();
            });
            return ObjectFactory.GetInstance<IServiceLocator>();
        }

        public static IServiceLocator ReInitialize()
        {
            // Configure adds to the existing container rather than replacing it. Later
            // registrations become the defaults for the same plugin type, so registry order
            // matters.
            ObjectFactory.Configure(x =>
            {
                x.AddRegistry<CommonRegistry>();
                x.AddRegistry<CommonUiRegistry>();
                x.AddRegistry<ConfigurationRegistry>();
                x.AddRegistry<BootstrapperRegistry>();
            });
            return ObjectFactory.GetInstance<IServiceLocator>();
        }
    }
}
