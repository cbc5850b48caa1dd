/*
 * Collects the names that belong to one mail item: its file, its message file, its original name
 * and its attachment list. Each setter stores its argument only when it is non-empty and returns
 * 1. Otherwise it returns 0 and keeps the previous value.
 */
namespace Brametro
{
    class MailFileInfo
    {
        public string szFileName = "";
        public string szMsgFileName = "";
        public string szOrgName = "";
        public CAttachmentList Attachments = new CAttachmentList();

        /// <summary>
        /// Resets the names to empty and empties the attachment list, keeping the same
        /// CAttachmentList instance.
        /// </summary>
        public void Clear()
        {
            szFileName = "";
            szMsgFileName = "";
            szOrgName = "";
            Attachments.Clear();
        }

        public int SetFileName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                szFileName = fileName;
                return 1;
            }
            return 0;
        }

        public int SetMsgFileName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                szMsgFileName = fileName;
                return 1;
            }
            return 0;
        }

        public int SetOrgName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                szOrgName = fileName;
                return 1;
            }
            return 0;
        }

        public int AddAttachment(string fileName, string orgFileName)
        {
            // Both names must be non-empty, so an attachment without an original name is not added
            // and the list count stays unchanged.
            if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(orgFileName))
            {
                Attachments.Add(fileName, orgFileName);
                return 1;
            }
            return 0;
        }
    }
}
