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
        /// Drops the head and tail together and resets the count, so the three fields stay
        /// consistent for an empty list.
        /// </summary>
        public int Clear()
        {
            pHead = null;
            pTail = null;
            nCount = 0;
            return 1;
        }
    }
}
