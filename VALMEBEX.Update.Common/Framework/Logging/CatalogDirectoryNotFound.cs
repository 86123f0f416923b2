/*
 * An event for a missing plug-in folder. Text uses {1} before {0}, so the directory appears first
 * even though contractName is passed first.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class CatalogDirectoryNotFound : TraceEventBase
    {
        public CatalogDirectoryNotFound(string contractName, string directory, Exception e)
        {
            MessageBodyParams = new object[] { contractName, directory };
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "The folder {1} to load {0} from was not found"; }
        }
    }
}
