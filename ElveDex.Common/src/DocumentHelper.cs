using System;
using System.IO;

namespace ElveDex.Common
{
    public static class DocumentHelper
    {
        /// <summary>
        /// Turns a folder setting into a full path. Environment variables such as %USERPROFILE%
        /// are expanded; a relative path is taken from the user's Documents folder, and an empty
        /// one is that folder itself.
        /// </summary>
        public static string GetAbsolutePath(this string path)
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (string.IsNullOrWhiteSpace(path))
            {
                return documents;
            }

            path = Environment.ExpandEnvironmentVariables(path);
            return Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(documents, path));
        }
    }
}
