/*
 * Provides localized strings and date formatting: derived classes register each key with a default
 * text through Define, and a static constructor loads the "no" translation table from an embedded
 * XML resource. Translate returns the loaded text, falling back to the default when the text is
 * missing or blank. In translate mode it returns the key with numbered placeholder markers
 * instead. GetTranslationDocument merges the defaults with any language's table into an XML
 * document listing id, value and default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace VALMEBEX.Update.Common.Framework.I18N
{
    public abstract class I18NPropertiesBase
    {
        /// <summary>
        /// Filled only through Define; Add throws on a duplicate key, so each key can be defined
        /// once.
        /// </summary>
        private static readonly IDictionary<string, string> DefaultTranslations = new Dictionary<string, string>();
        private static readonly IDictionary<string, string> Translations;
        private bool forceTranslateMode;
        private readonly IClientRegistryProvider clientRegistryProvider = new ClientRegistryProvider();

        protected static void Define(string key, string defaultValue)
        {
            DefaultTranslations.Add(key, defaultValue);
        }

        static I18NPropertiesBase()
        {
            // If the resource is missing, LoadTranslations throws here and the type cannot be
            // initialized.
            Translations = LoadTranslations("no");
        }

        private bool IsInTranslateMode
        {
            // Either the unit-test flag or the registry setting turns translate mode on.
            get { return forceTranslateMode || clientRegistryProvider.IsInTranslateMode; }
        }

        internal void ForceTranslateModeForUnitTestPurposes()
        {
            forceTranslateMode = true;
        }

        public string Translate(string id)
        {
            if (!IsInTranslateMode)
            {
                return NormalMode(id);
            }

            return TranslateMode(id);
        }

        /// <summary>
        /// Example: a default of "Hi {0} and {1}" for key "greet" gives "greet [{0}] [{1}]". The
        /// scan stops at the first missing index, so a default containing only "{1}" adds no
        /// markers.
        /// </summary>
        private static string TranslateMode(string id)
        {
            string translation = id;
            // Throws KeyNotFoundException for a key never passed to Define.
            string defaultValue = (DefaultTranslations[id]);
            int index = 0;
            while (defaultValue.Contains("{" + index + "}"))
            {
                translation += " [{" + index + "}]";
                ++index;
            }
            return translation;
        }

        private static string NormalMode(string id)
        {
            string translation = null;

            if (Translations.ContainsKey(id))
            {
                translation = Translations[id];
            }

            // An entry that is empty or whitespace counts as untranslated and falls back to the
            // default.
            if (string.IsNullOrWhiteSpace(translation))
            {
                translation = DefaultTranslations[id];
            }

            return translation;
        }

        private static IDictionary<string, string> LoadTranslations(string language)
        {
            IDictionary<string, string> translations = new Dictionary<string, string>();
            string translationFileName = "translations-" + language + ".xml";

            // Resource name is this namespace plus "translations-<language>.xml", e.g.
            // ".translations-no.xml".
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof (I18NPropertiesBase).Namespace + "." + translationFileName);
            if (null != stream)
            {
                XDocument translationDocument = XDocument.Load(stream);
                foreach (XElement stringElement in translationDocument.Root.Elements("string"))
                {
                    string id = stringElement.Element("id").Value;
                    // A string element without a value element is stored as an empty string; a
                    // duplicate id makes Add throw.
                    string value = null != stringElement.Element("value") ? stringElement.Element("value").Value : string.Empty;
                    translations.Add(id, value);
                }
                stream.Close();
            }
            else
            {
                throw new InvalidOperationException(string.Format("Unable to locate translation file '{0}'.", translationFileName));
            }
            return translations;
        }

        public static XDocument GetTranslationDocument(string language)
        {
            IDictionary<string, string> overrides = LoadTranslations(language);

            XElement stringXmlElements = new XElement("translations");
            // Only defined keys are emitted, sorted by key; loaded ids with no default are left
            // out.
            foreach (string key in DefaultTranslations.Keys.OrderBy(key => key))
            {
                string value;
                // When the language has no entry, value stays null and is written as an empty
                // element.
                overrides.TryGetValue(key, out value);
                string defaultValue = DefaultTranslations[key];
                stringXmlElements.Add(
                    new XElement("string",
                                 new XElement("id", key),
                                 new XElement("value", value ?? string.Empty),
                                 new XElement("default", defaultValue)
                        )
                    );
            }

            return new XDocument(stringXmlElements);
        }

        public IList<string> GetTranslationKeys()
        {
            return DefaultTranslations.Keys.ToList();
        }

        /// <summary>
        /// The formatting methods use standard .NET format strings, so their output follows the
        /// current culture.
        /// </summary>
        public string ShortDate(DateTime date)
        {
            return date.ToString("d");
        }

        public string ShortDateTime(DateTime dateTime)
        {
            return dateTime.ToString("g");
        }

        public string LongDate(DateTime date)
        {
            return date.ToString("D");

        }

        public string ShortDateLongTime(DateTime dateTime)
        {
            return dateTime.ToString("G");
        }

        public string FullDateTime(DateTime dateTime)
        {
            return dateTime.ToString("F");

        }

        public string ShortTime(DateTime dateTime)
        {
            return dateTime.ToString("t");
        }

        public string UserFriendlyDateTime(DateTime dateTime, IClock clock)
        {
            // Dates falling on the clock's current day show only the time; any other day shows
            // short date and time.
            if (clock.Today.Date == dateTime.Date)
            {
                return ShortTime(dateTime);
            }
            return ShortDateTime(dateTime);
        }
    }
}
