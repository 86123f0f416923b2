/*
 * An error trace event naming the updater database file that could not be backed up, with the
 * IOException's full ToString on a following line.
 */
using System.IO;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnableToBackupOldMetaConfigDatabase : TraceEventBase
    {
        public UnableToBackupOldMetaConfigDatabase(string databaseFile, IOException e)
        {
            MessageBodyParams = new object[] { databaseFile };
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Unable to back up the old updater database {0} before replacing it"; }
        }
    }
}
