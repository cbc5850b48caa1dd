/*
 * Keeps attachment file names as a singly linked list of AttNode entries with head and tail
 * pointers, where nCount tracks the number of nodes added since construction or the last Clear.
 */
namespace Brametro
{
    class AttNode
    {
        public string szFileName = "";
        public string szOrgFileName = "";
        public AttNode pNext;

        public AttNode()
        {
            pNext = null;
        }
    }

    partial class CAttachmentList
    {
        public int nCount;
        public AttNode pHead;
        public AttNode pTail;

        public CAttachmentList()
        {
            pTail = null;
            pHead = null;
            nCount = 0;
        }

        /// <summary>
        /// Drops the head and tail references and zeroes the count without walking or unlinking the
        /// nodes one by one, and always returns 1.
        /// </summary>
        public int Clear()
        {
            pHead = null;
            pTail = null;
            nCount = 0;
            return 1;
        }

        /// <summary>
        /// Appends a node at the tail, so the list keeps the order the attachments were added in.
        /// </summary>
        public int Add(string fileName, string orgFileName)
        {
            AttNode pNode = new AttNode();
            pNode.szFileName = fileName;
            pNode.szOrgFileName = orgFileName;
            if (pTail == null)
                pHead = pNode;
            else
                pTail.pNext = pNode;
            pTail = pNode;
            nCount++;
            return 1;
        }
    }
}
