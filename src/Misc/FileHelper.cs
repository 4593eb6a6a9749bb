/*
 * Supplies the per-user folder for the program's files, creating a Temperaturdecke folder under
 * local application data when it is missing; EnsureDirectory does the same for any given path.
 */
using System;
using System.IO;
using System.Windows;

namespace Temperaturdecke.Misc
{
    public static class FileHelper
    {
        public static string GetLocalAppDataFolder()
        {
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var folderPath = Path.Combine(appData, "Temperaturdecke");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);
            return folderPath;
        }

        public static void EnsureDirectory(string directory)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }
    }
}
