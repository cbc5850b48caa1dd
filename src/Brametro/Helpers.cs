/*
 * Static helper functions that report results as integer flags of 1 or 0.
 */
using System;

namespace Brametro
{
    static class Helpers
    {
        public static int WriteLog(string logString)
        {
            return 1;
        }

        public static int IsItVistaAndAbove()
        {
            int result = 0;
            OperatingSystem os = Environment.OSVersion;
            // Vista is Windows NT major version 6, so version 6.1 gives 1 while 5.1 gives 0.
            if (os.Platform == PlatformID.Win32NT && os.Version.Major >= 6)
                result = 1;
            return result;
        }

        public static void ReplaceBadAttachment()
        {
        }
    }
}
