/*
 * Edits the download sources for three configurations, Fm, Meta and Extensions, each with two
 * sites made of a URL, user and password, plus a database backup timeout. Initialize pulls the
 * stored configurations from the injected model and copies them into bindable properties. Save
 * builds new configurations from those properties and hands all of them to the model in one call.
 * The loaded configurations are kept in fields because Save copies their download folder and last
 * successful URI unchanged, so Initialize must run before Save. One URL predicate serves both as a
 * validation rule with a localized message and to recompute CanSave after any URL change.
 */
using System;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using FluentValidation;
using URI = System.Uri;

namespace VALMEBEX.Update.UI.ViewModel
{
    /// <summary>
    /// Property changes are reported through RaisePropertyChanged with a lambda that selects the
    /// property, and validation rules are registered through RuleFor; both are called unqualified
    /// on this type.
    /// </summary>
    public class AdvancedSettingsViewModel : ViewModelBase<AdvancedSettingsViewModel>
    {
        /// <summary>
        /// Source of the stored settings on load and target of Save, supplied once through the
        /// constructor.
        /// </summary>
        private readonly IAdvancedSettingsModel advancedSettingsModel;

        /// <summary>
        /// Configurations as last loaded by Initialize. Save reads DownloadFolder and
        /// LastSuccessfulUri from them, so they stay null and Save cannot run until Initialize has.
        /// </summary>
        private IDownloadConfiguration fmConfiguration;
        private IDownloadConfiguration metaConfiguration;
        private IDownloadConfiguration extensionsConfiguration;

        private bool canSave;
        /// <summary>
        /// Backing fields for the six site groups. They change only through their properties, but
        /// Save reads the Meta ones directly.
        /// </summary>
        private string fmDownload1Url;
        private string fmDownload2Url;
        private string fmDownload1User;
        private string fmDownload2User;
        private string fmDownload1Password;
        private string fmDownload2Password;
        private string metaDownload1Url;
        private string metaDownload2Url;
        private string metaDownload1User;
        private string metaDownload2User;
        private string metaDownload1Password;
        private string metaDownload2Password;
        private string extensionsDownload1Url;
        private string extensionsDownload2Url;
        private string extensionsDownload1User;
        private string extensionsDownload2User;
        private string extensionsDownload1Password;
        private string extensionsDownload2Password;
        /// <summary>
        /// The backup timeout is passed to the model as is. No rule or CanSave check applies to it.
        /// </summary>
        private int databaseBackupTimeout;

        /// <summary>
        /// Bindable flag that is true only while all six URLs pass IsUrlValid. It is recomputed by
        /// SetSaveButtonState and ignores the user, password and timeout values; Save itself does
        /// not check it.
        /// </summary>
        public bool CanSave
        {
            get { return canSave; }
            set
            {
                canSave = value;
                RaisePropertyChanged(x => x.CanSave);
            }
        }

        /// <summary>
        /// Each URL setter raises its own change and then recomputes CanSave, so the flag follows
        /// every edit. The user and password setters only raise their change.
        /// </summary>
        public string FmDownload1Url
        {
            get
            {
                return fmDownload1Url;
            }
            set
            {
                fmDownload1Url = value;
                RaisePropertyChanged(x => x.FmDownload1Url);
                SetSaveButtonState();
            }
        }
        public string FmDownload1Password
        {
            get
            {
                return fmDownload1Password;
            }
            set
            {
                fmDownload1Password = value;
                RaisePropertyChanged(x => x.FmDownload1Password);
            }
        }

        public string FmDownload1User
        {
            get
            {
                return fmDownload1User;
            }
            set
            {
                fmDownload1User = value;
                RaisePropertyChanged(x => x.FmDownload1User);
            }
        }

        public string FmDownload2Url
        {
            get
            {
                return fmDownload2Url;
            }
            set
            {
                fmDownload2Url = value;
                RaisePropertyChanged(x => x.FmDownload2Url);
                SetSaveButtonState();
            }
        }

        public string FmDownload2Password
        {
            get
            {
                return fmDownload2Password;
            }
            set
            {
                fmDownload2Password = value;
                RaisePropertyChanged(x => x.FmDownload2Password);
            }
        }

        public string FmDownload2User
        {
            get
            {
                return fmDownload2User;
            }
            set
            {
                fmDownload2User = value;
                RaisePropertyChanged(x => x.FmDownload2User);
            }
        }

        public string MetaDownload1Url
        {
            get
            {
                return metaDownload1Url;
            }
            set
            {
                metaDownload1Url = value;
                RaisePropertyChanged(x => x.MetaDownload1Url);
                SetSaveButtonState();
            }
        }

        public string MetaDownload1Password
        {
            get
            {
                return metaDownload1Password;
            }
            set
            {
                metaDownload1Password = value;
                RaisePropertyChanged(x => x.MetaDownload1Password);
            }
        }

        public string MetaDownload1User
        {
            get
            {
                return metaDownload1User;
            }
            set
            {
                metaDownload1User = value;
                RaisePropertyChanged(x => x.MetaDownload1User);
            }
        }

        public string MetaDownload2Url
        {
            get
            {
                return metaDownload2Url;
            }
            set
            {
                metaDownload2Url = value;
                RaisePropertyChanged(x => x.MetaDownload2Url);
                SetSaveButtonState();
            }
        }

        public string MetaDownload2Password
        {
            get
            {
                return metaDownload2Password;
            }
            set
            {
                metaDownload2Password = value;
                RaisePropertyChanged(x => x.MetaDownload2Password);
            }
        }

        public string MetaDownload2User
        {
            get
            {
                return metaDownload2User;
            }
            set
            {
                metaDownload2User = value;
                RaisePropertyChanged(x => x.MetaDownload2User);
            }
        }

        public string ExtensionsDownload1Url
        {
            get
            {
                return extensionsDownload1Url;
            }
            set
            {
                extensionsDownload1Url = value;
                RaisePropertyChanged(x => x.ExtensionsDownload1Url);
                SetSaveButtonState();
            }
        }

        public string ExtensionsDownload1Password
        {
            get
            {
                return extensionsDownload1Password;
            }
            set
            {
                extensionsDownload1Password = value;
                RaisePropertyChanged(x => x.ExtensionsDownload1Password);
            }
        }

        public string ExtensionsDownload1User
        {
            get
            {
                return extensionsDownload1User;
            }
            set
            {
                extensionsDownload1User = value;
                RaisePropertyChanged(x => x.ExtensionsDownload1User);
            }
        }

        public string ExtensionsDownload2Url
        {
            get
            {
                return extensionsDownload2Url;
            }
            set
            {
                extensionsDownload2Url = value;
                RaisePropertyChanged(x => x.ExtensionsDownload2Url);
                SetSaveButtonState();
            }
        }

        public string ExtensionsDownload2Password
        {
            get
            {
                return extensionsDownload2Password;
            }
            set
            {
                extensionsDownload2Password = value;
                RaisePropertyChanged(x => x.ExtensionsDownload2Password);
            }
        }

        public string ExtensionsDownload2User
        {
            get
            {
                return extensionsDownload2User;
            }
            set
            {
                extensionsDownload2User = value;
                RaisePropertyChanged(x => x.ExtensionsDownload2User);
            }
        }

        public int DatabaseBackupTimeout
        {
            get
            {
                return databaseBackupTimeout;
            }
            set
            {
                databaseBackupTimeout = value;
                RaisePropertyChanged(x => x.DatabaseBackupTimeout);
            }
        }

        /// <summary>
        /// Registers one rule per URL property, all using IsUrlValid and the same localized
        /// invalid-URL message, so the per-field error and CanSave agree on what is valid.
        /// </summary>
        public AdvancedSettingsViewModel(IAdvancedSettingsModel advancedSettingsModel)
        {
            this.advancedSettingsModel = advancedSettingsModel;
            RuleFor(x => x.FmDownload1Url).Must(IsUrlValid).WithMessage(I18N.AdvancedSettingsInvalidUrl);
            RuleFor(x => x.FmDownload2Url).Must(IsUrlValid).WithMessage(I18N.AdvancedSettingsInvalidUrl);
            RuleFor(x => x.MetaDownload1Url).Must(IsUrlValid).WithMessage(I18N.AdvancedSettingsInvalidUrl);
            RuleFor(x => x.MetaDownload2Url).Must(IsUrlValid).WithMessage(I18N.AdvancedSettingsInvalidUrl);
            RuleFor(x => x.ExtensionsDownload1Url).Must(IsUrlValid).WithMessage(I18N.AdvancedSettingsInvalidUrl);
            RuleFor(x => x.ExtensionsDownload2Url).Must(IsUrlValid).WithMessage(I18N.AdvancedSettingsInvalidUrl);
        }

        private static bool IsUrlValid(string url)
        {
            return String.IsNullOrEmpty(url) || ((url.StartsWith("ftp://") || url.StartsWith("http://")) && URI.TryCreate(url, UriKind.Absolute, out URI _));
        }		

        /// <summary>
        /// Loads the three configurations and copies each site into the properties. Assigning
        /// through the setters raises change notifications and recomputes CanSave as each URL
        /// arrives. The configurations themselves must be non-null, since their DownloadSite
        /// members are read without a check.
        /// </summary>
        public void Initialize()
        {
            fmConfiguration = advancedSettingsModel.GetFmConfig();
            metaConfiguration = advancedSettingsModel.GetMetaConfig();
            extensionsConfiguration = advancedSettingsModel.GetExtensionsConfig();

            if (fmConfiguration.DownloadSite1 != null)
            {
                FmDownload1Url = fmConfiguration.DownloadSite1.Uri;
                FmDownload1User = fmConfiguration.DownloadSite1.Username;
                FmDownload1Password = fmConfiguration.DownloadSite1.Password;
            }
            else
            {
                // A missing site clears URL, user and password to null, which IsUrlValid accepts.
                // If left that way, Save later writes this slot as a site with a null URL and the
                // Http method.
                FmDownload1Url = null;
                FmDownload1User = null;
                FmDownload1Password = null;
            }
            if (fmConfiguration.DownloadSite2 != null)
            {
                FmDownload2Url = fmConfiguration.DownloadSite2.Uri;
                FmDownload2User = fmConfiguration.DownloadSite2.Username;
                FmDownload2Password = fmConfiguration.DownloadSite2.Password;
            }
            else
            {
                FmDownload2Url = null;
                FmDownload2User = null;
                FmDownload2Password = null;
            }

            if (metaConfiguration.DownloadSite1 != null)
            {
                MetaDownload1Url = metaConfiguration.DownloadSite1.Uri;
                MetaDownload1User = metaConfiguration.DownloadSite1.Username;
                MetaDownload1Password = metaConfiguration.DownloadSite1.Password;
            }
            else
            {
                MetaDownload1Url = null;
                MetaDownload1User = null;
                MetaDownload1Password = null;
            }
            if (metaConfiguration.DownloadSite2 != null)
            {
                MetaDownload2Url = metaConfiguration.DownloadSite2.Uri;
                MetaDownload2User = metaConfiguration.DownloadSite2.Username;
                MetaDownload2Password = metaConfiguration.DownloadSite2.Password;
            }
            else
            {
                MetaDownload2Url = null;
                MetaDownload2User = null;
                MetaDownload2Password = null;
            }

            if (extensionsConfiguration.DownloadSite1 != null)
            {
                ExtensionsDownload1Url = extensionsConfiguration.DownloadSite1.Uri;
                ExtensionsDownload1User = extensionsConfiguration.DownloadSite1.Username;
                ExtensionsDownload1Password = extensionsConfiguration.DownloadSite1.Password;
            }
            else
            {
                ExtensionsDownload1Url = null;
                ExtensionsDownload1User = null;
                ExtensionsDownload1Password = null;
            }
            if (extensionsConfiguration.DownloadSite2 != null)
            {
                ExtensionsDownload2Url = extensionsConfiguration.DownloadSite2.Uri;
                ExtensionsDownload2User = extensionsConfiguration.DownloadSite2.Username;
                ExtensionsDownload2Password = extensionsConfiguration.DownloadSite2.Password;
            }
            else
            {
                ExtensionsDownload2Url = null;
                ExtensionsDownload2User = null;
                ExtensionsDownload2Password = null;
            }

            // The timeout comes from its own model call, not from any of the configurations.
            DatabaseBackupTimeout = advancedSettingsModel.GetDatabaseBackupTimeout();
        }

        /// <summary>
        /// Builds fresh DownloadConfiguration objects rather than editing the loaded ones. Both
        /// sites are always created, even when a URL is null or empty, with the method derived from
        /// the URL. Folder and last successful URI are copied from the matching loaded
        /// configuration.
        /// </summary>
        public void Save()
        {
            var fmDownloadConfig = new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethodFromUrl(FmDownload1Url), FmDownload1Url, FmDownload1User, FmDownload1Password),
                DownloadSite2 = new DownloadSite(DownloadMethodFromUrl(FmDownload2Url), FmDownload2Url, FmDownload2User, FmDownload2Password),
                DownloadFolder = fmConfiguration.DownloadFolder,
                LastSuccessfulUri = fmConfiguration.LastSuccessfulUri
            };
            // The Meta sites are built from the backing fields, which hold the same values as the
            // Meta properties.
            var metaDownloadConfig = new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethodFromUrl(metaDownload1Url), metaDownload1Url, metaDownload1User, metaDownload1Password),
                DownloadSite2 = new DownloadSite(DownloadMethodFromUrl(metaDownload2Url), metaDownload2Url, metaDownload2User, metaDownload2Password),
                DownloadFolder = metaConfiguration.DownloadFolder,
                LastSuccessfulUri = metaConfiguration.LastSuccessfulUri
            };
            var extensionsDownloadConfig = new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethodFromUrl(ExtensionsDownload1Url), ExtensionsDownload1Url, ExtensionsDownload1User, ExtensionsDownload1Password),
                DownloadSite2 = new DownloadSite(DownloadMethodFromUrl(ExtensionsDownload2Url), ExtensionsDownload2Url, ExtensionsDownload2User, ExtensionsDownload2Password),
                DownloadFolder = extensionsConfiguration.DownloadFolder,
                LastSuccessfulUri = extensionsConfiguration.LastSuccessfulUri
            };
            // All three configurations and the timeout go to the model in one call; nothing is
            // rechecked here.
            advancedSettingsModel.Save(fmDownloadConfig, metaDownloadConfig, extensionsDownloadConfig, DatabaseBackupTimeout);
        }

        /// <summary>
        /// Any single invalid URL makes CanSave false. Setting CanSave always raises a change
        /// notification, even when the value has not changed.
        /// </summary>
        private void SetSaveButtonState()
        {
            CanSave = IsUrlValid(FmDownload1Url)
                      && IsUrlValid(FmDownload2Url)
                      && IsUrlValid(MetaDownload1Url)
                      && IsUrlValid(MetaDownload2Url)
                      && IsUrlValid(ExtensionsDownload1Url)
                      && IsUrlValid(ExtensionsDownload2Url);
        }

        private static DownloadMethod DownloadMethodFromUrl(string url)
        {
            return (url != null && !url.StartsWith("http://")) ? DownloadMethod.Ftp : DownloadMethod.Http;
        }

    }
}
