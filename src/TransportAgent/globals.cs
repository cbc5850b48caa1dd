using System;
using System.Runtime.InteropServices;
using Brametro;

namespace TransportAgent
{
    /// <summary>
    /// The free functions the code carried over from C++/CLI calls.
    /// </summary>
    static unsafe class globals
    {
        /// <summary>
        /// Frees unmanaged memory from Marshal.AllocHGlobal or Marshal.StringToHGlobalAnsi.
        /// </summary>
        public static void delete(void* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>
        /// Copies at most count bytes of src, stopping at its terminator. Never writes past destSize
        /// bytes, and always terminates dest.
        /// </summary>
        public static void strncpy_s(sbyte* dest, uint destSize, sbyte* src, uint count)
        {
            if (destSize == 0)
                return;
            uint i = 0;
            for (; i < count && i + 1 < destSize && src[i] != 0; i++)
                dest[i] = src[i];
            dest[i] = 0;
        }

        /// <summary>
        /// Clears the mail file record.
        /// </summary>
        public static void CloseMailFileObject(MailFileInfo p)
        {
            p.Clear();
        }

        /// <summary>
        /// Frees the scanner's subject buffer and drops its message object.
        /// </summary>
        public static void CleanupVSRecord(CVirusScanner p)
        {
            if (p.pSubject != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(p.pSubject);
                p.pSubject = IntPtr.Zero;
            }
            p.pMailObj = null;
        }
    }
}
