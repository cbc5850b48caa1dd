/*
 * Stores a log file path and level: SetLogFile ignores null or empty names and keeps the previous
 * path, while SetLevel accepts any integer.
 */
namespace Brametro
{
    class CLogInfo
    {
        private object syncRoot = new object();
        public string szLogFile = "";
        public int nLevel;

        public void SetLogFile(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
                szLogFile = fileName;
        }

        public void SetLevel(int level)
        {
            nLevel = level;
        }
    }
}
