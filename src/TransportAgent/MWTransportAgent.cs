/*
 * Lets a virus scanner read an Exchange mail item's subject and body, and gives the agent classes
 * a common disposal pattern. CWrapperVirusScanner.ScanMessage wraps the MailItem in a
 * CMessageObject, links a CVirusScanner to it through pMailObj, and then calls the scanner's
 * GetSubject and GetBody in that order. CMessageObject exposes the subject as an ANSI buffer and
 * finds the plain-text and HTML body parts in the MIME tree. Disposing the wrapper cleans up the
 * scanner record first and then disposes the message object. Cleanup nulls each field after
 * releasing it, so a second Dispose does nothing.
 */
using System;
using Microsoft.Exchange.Data;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using System.Runtime.InteropServices;
using Brametro;

namespace TransportAgent
{
    /// <summary>
    /// Holds the mail item being scanned, two unmanaged path buffers, a mail file object and the
    /// body parts found by GetBodyOfTheMessage.
    /// </summary>
    public class CMessageObject : IDisposable
    {
        protected UInt32 ThreadId;
        protected UInt32 MessageId;
        unsafe protected sbyte* InputMSXFilePath;
        unsafe protected sbyte* OutputMSXFilePath;
        private protected MailFileInfo lpMSXFileObj;
        protected MimePart rfTextBodyMimePart;
        protected MimePart rfHtmlBodyMimePart;
        public MailItem rfMyMailItem;

        private void CleanupHelper()
        {
            Cleanup();
        }
        /// <summary>
        /// Each pointer is freed only when non-null and then set to null, so calling Cleanup twice
        /// does not free anything twice.
        /// </summary>
        unsafe private void Cleanup() {
            sbyte * tmpPtr1 = InputMSXFilePath;
            if (tmpPtr1 != null) { globals.delete(tmpPtr1);InputMSXFilePath = null;}
            tmpPtr1 = OutputMSXFilePath;
            if (tmpPtr1 != null) { globals.delete(tmpPtr1);OutputMSXFilePath = null;}
            MailFileInfo tmpPtr2 = lpMSXFileObj;
            // The mail file object is closed before it is dropped.
            if (tmpPtr2 != null) { MailFileInfo p = tmpPtr2; globals.CloseMailFileObject(p); lpMSXFileObj = null;}
            rfTextBodyMimePart = null;
            rfHtmlBodyMimePart = null;
        }
        /// <summary>
        /// Two-call sizing: pass null to learn the buffer size, then pass a buffer. For a subject
        /// of "Hello", length is 5, so both calls return 6, which counts the terminator.
        /// </summary>
        unsafe public int GetSubject(sbyte* lpSubject,int Size) {
            int length = this.rfMyMailItem.Message.Subject.Length;
            if(lpSubject == null) 
                return length + 1; 
            // The ANSI copy lives in unmanaged memory and is released right after the copy.
            IntPtr ansiSubject = Marshal.StringToHGlobalAnsi(this.rfMyMailItem.Message.Subject);
            int count = length + 1;
            // Size bounds the destination, and count is the number of source bytes to copy. The
            // return value is count, not the number of bytes actually written.
            globals.strncpy_s(lpSubject,(uint)Size,(sbyte*)ansiSubject.ToPointer(),(uint)count);
            Marshal.FreeHGlobal(ansiSubject);
            return count;
        }
        /// <summary>
        /// Walks the message's MIME tree and keeps the first text/plain and the first text/html
        /// part. Returns 1 when either was found, else 0.
        /// </summary>
        public int GetBodyOfTheMessage() {
            rfTextBodyMimePart = null;
            rfHtmlBodyMimePart = null;
            // Loops across siblings and recurses into each node's first child, giving a
            // depth-first walk in document order. The null checks keep the earliest match of each
            // type.
            void Walk(MimeNode node) {
                for (; node != null; node = node.NextSibling) {
                    if (node is MimePart part) {
                        if (rfTextBodyMimePart == null && string.Equals(part.ContentType, "text/plain", StringComparison.OrdinalIgnoreCase))
                            rfTextBodyMimePart = part;
                        if (rfHtmlBodyMimePart == null && string.Equals(part.ContentType, "text/html", StringComparison.OrdinalIgnoreCase))
                            rfHtmlBodyMimePart = part;
                    }
                    Walk(node.FirstChild);
                }
            }
            Walk(this.rfMyMailItem.Message.RootPart);
            return (rfTextBodyMimePart != null || rfHtmlBodyMimePart != null) ? 1 : 0;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Both branches run the same cleanup, so finalizer and explicit disposal release the same
        /// resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanupHelper();
            }
            else
            {
                CleanupHelper();
            }
        }
        #endregion
    }
    
    public class CWrapperVirusScanner : IDisposable
    { 
        /// <summary>
        /// Created in ScanMessage and released through globals.CleanupVSRecord, not through
        /// Dispose.
        /// </summary>
        private protected CVirusScanner pVS;
        protected CMessageObject rfMes;

        public CWrapperVirusScanner() 
          { pVS = null; rfMes = null; }
        /// <summary>
        /// Puts a message object over the mail item and a scanner on it, then reads the subject
        /// and the body. Dispose releases both.
        /// </summary>
        public void ScanMessage(MailItem mailItem)
        {
            // Calling ScanMessage again replaces both fields without cleaning up the earlier
            // objects.
            rfMes = new CMessageObject();
            rfMes.rfMyMailItem = mailItem;
            pVS = new CVirusScanner();
            pVS.pMailObj = rfMes;
            pVS.GetSubject();
            pVS.GetBody();
        }
        private void CleanupHelper()
        {
            Cleanup();
        }
        private void Cleanup()
        {
            CVirusScanner tmpPtr1 = pVS;
            // The scanner record is cleaned up before it is dropped. The same null-after-free rule
            // makes repeated disposal a no-op.
            if (tmpPtr1 != null) { CVirusScanner p = tmpPtr1; globals.CleanupVSRecord(p); pVS = null;}
            CMessageObject tmpPtr2 = rfMes;
            // The message object is disposed after the scanner record, because the scanner was
            // given this object through pMailObj.
            if (tmpPtr2 != null) { CMessageObject p = tmpPtr2; p.Dispose(); rfMes = null;}
        }
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanupHelper();
            }
            else
            {
                CleanupHelper();
            }
        }
        #endregion
    }

    // This is the actual routing agent
    public partial class MWTransportAgent : RoutingAgent, IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// On explicit disposal the agent goes through CleanupHelper, while the finalizer path
        /// calls Cleanup directly.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanupHelper();
            }
            else
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Sealed, so subclasses change disposal by overriding Dispose(bool) rather than this entry
        /// point.
        /// </summary>
        public override sealed void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public partial class MWTransportAgentFactory : RoutingAgentFactory, IDisposable
    {
        #region IDisposable Members
        private void CleanupHelper()
        {
            Cleanup();
        }

        /// <summary>
        /// Follows the same disposing and finalizer split as the agent.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanupHelper();
            }
            else
            {
                Cleanup();
            }
        }
        public override sealed void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
} //The namespace the agents are created in
