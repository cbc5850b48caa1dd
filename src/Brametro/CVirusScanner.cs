using System;
using System.Runtime.InteropServices;

namespace Brametro
{
    class CVirusScanner
    {
        public IntPtr pSubject;
        public TransportAgent.CMessageObject pMailObj;

        public void GetSubject()
        {
            // Calling with a zero-length buffer yields the subject length. The extra byte leaves
            // room for a terminator.
            int length = pMailObj.GetSubject(0, 0) + 1;
            pSubject = Marshal.AllocHGlobal(length);
            pMailObj.GetSubject(pSubject.ToInt32(), length);
            Marshal.FreeHGlobal(pSubject);
            pSubject = IntPtr.Zero;
        }

        public void GetBody()
        {
            pMailObj.GetBodyOfTheMessage();
        }
    }
}
