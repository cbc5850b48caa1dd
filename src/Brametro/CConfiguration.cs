/*
 * Holds configuration values as public fields. Init, which the constructor calls, sets every
 * string to empty, the log level to 0, bEnabled to 1 and the registry key to null. Release
 * performs the same reset but leaves bEnabled at 0 and first closes any registry key it holds.
 */
using Microsoft.Win32;

namespace Brametro
{
    class CConfiguration
    {
        public string szInstallPath;
        public string szTempPath;
        public string szLogPath;
        public int nLogLevel;
        public string szQuarantinePath;
        public string szBackupPath;
        public string szScanServer;
        public string szAdminAddress;
        public string szNotifySubject;
        public string szNotifyText;
        public string szDisclaimer;
        public int bEnabled;
        public int bConfigLoaded;
        public RegistryKey hRegKey;
        private object syncRoot = new object();

        public CConfiguration()
        {
            Init();
        }

        /// <summary>
        /// Returns 1 whether or not a configuration had been loaded, and calling it after Release
        /// enables the object again.
        /// </summary>
        public int Init()
        {
            szInstallPath = "";
            szTempPath = "";
            szLogPath = "";
            nLogLevel = 0;
            szQuarantinePath = "";
            szBackupPath = "";
            szScanServer = "";
            szAdminAddress = "";
            szNotifySubject = "";
            szNotifyText = "";
            szDisclaimer = "";
            bEnabled = 1;
            bConfigLoaded = 0;
            hRegKey = null;
            return 1;
        }

        public int Release()
        {
            szInstallPath = "";
            szTempPath = "";
            szLogPath = "";
            nLogLevel = 0;
            szQuarantinePath = "";
            szBackupPath = "";
            szScanServer = "";
            szAdminAddress = "";
            szNotifySubject = "";
            szNotifyText = "";
            szDisclaimer = "";
            bEnabled = 0;
            bConfigLoaded = 0;
            // The key is closed only when one is held, then set to null, so a second Release call
            // does not close it again.
            if (hRegKey != null)
            {
                hRegKey.Close();
                hRegKey = null;
            }
            return 1;
        }
    }
}
