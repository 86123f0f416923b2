using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// A stored client folder; InvalidReason is null when the folder is valid.
    /// </summary>
    public class FmClientFolderInfo
    {
        public FmClientFolderInfo(Guid id, string folderName, string invalidReason, bool isValid)
        {
            Id = id;
            FolderName = folderName;
            InvalidReason = invalidReason;
            IsValid = isValid;
        }

        public Guid Id { get; private set; }
        public string FolderName { get; private set; }
        public string InvalidReason { get; private set; }
        public bool IsValid { get; private set; }
    }
}
