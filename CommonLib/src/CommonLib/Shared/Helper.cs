using System;
using System.IO;
using System.Reflection;

namespace CommonLib.Shared
{
    public static class Helper
    {
        /// <summary>
        /// Laufwerk, von dem das Programm gestartet wurde; null, wenn es nicht zu ermitteln ist.
        /// </summary>
        public static DriveInfo GetDriveOfRunningApplication()
        {
            try
            {
                string root = Path.GetPathRoot(Assembly.GetEntryAssembly().Location);
                return string.IsNullOrEmpty(root) ? null : new DriveInfo(root);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
