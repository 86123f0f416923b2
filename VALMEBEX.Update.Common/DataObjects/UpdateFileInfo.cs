/*
 * Keeps an update file's name and URI, and parses its version from the name on each read. A name
 * that doesn't match the zip pattern gives a null Version and an empty PrintVersion.
 */
using System;
using System.Text.RegularExpressions;

namespace VALMEBEX.Update.Common.DataObjects
{
    public class UpdateFileInfo
    {
        private Version VersionFromFileName()
        {
            var m = Regex.Match(
                Filename,
                @"(FM.Update|e-resept_FM)_([0-9]+)_([0-9]+)_([0-9]+)_([0-9]+).zip", RegexOptions.IgnoreCase);
            if (!m.Success)
                return null;
            // Only the first three numbers are kept, so FM.Update_2_5_1_7.zip yields 2.5.1.
            return new Version(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value));
        }

        public UpdateFileInfo()
        {
        }

        public UpdateFileInfo(string filename, string uri)
        {
            Filename = filename;
            Uri = uri;
        }


        public string Uri { get; set; }
        public string Filename { get; set; }

        public Version Version
        {
            get { return VersionFromFileName(); }
        }

        public string PrintVersion
        {
            get { return Version != null ? Version.ToString(3) : string.Empty; }
        }
    }
}
