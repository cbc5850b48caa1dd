/*
 * Wraps a TransportAgent message object to read the message's subject and body.
 */
using System;
using System.Runtime.InteropServices;

namespace Brametro
{
    class CVirusScanner
    {
        public IntPtr pSubject;
        public TransportAgent.CMessageObject pMailObj;

        unsafe public void GetSubject()
        {
            // The sizing call passes no buffer, and its result plus one sets the size of the
            // unmanaged allocation, which is freed and pSubject reset to zero before returning.
            int length = pMailObj.GetSubject(null, 0) + 1;
            pSubject = Marshal.AllocHGlobal(length);
            pMailObj.GetSubject((sbyte*)pSubject, length);
            Marshal.FreeHGlobal(pSubject);
            pSubject = IntPtr.Zero;
        }

        public void GetBody()
        {
            pMailObj.GetBodyOfTheMessage();
        }
    }
}
