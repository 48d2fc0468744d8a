/*
 * Implements the file system service over the local disk by running each System.IO call on a
 * background task via TaskEx.Run. Exceptions such as a missing file therefore surface when the
 * returned task is awaited. No login is needed, so the authentication flags are fixed and the
 * login methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElveDex.Common.Models;
using ElveDex.Common.Services.Interfaces;

namespace ElveDex.Common.Services.FileSystem
{
    public class LocalFileSystemService : IFileSystemService
    {
        public bool IsAuthenticationRequired { get { return false; } }

        public bool IsAuthenticated { get { return true; } }

        public bool IsRemote { get { return false; } }

        public Task<Stream> OpenAsync(string path, FileMode mode, FileAccess access)
        {
            // The caller owns the returned stream and must dispose it.
            return TaskEx.Run<Stream>(() => File.Open(path, mode, access));
        }

        public Task<bool> FileExistsAsync(string path)
        {
            return TaskEx.Run(() => File.Exists(path));
        }

        public Task<bool> DirectoryExistsAsync(string path)
        {
            return TaskEx.Run(() => Directory.Exists(path));
        }

        public Task DeleteAsync(string path)
        {
            return TaskEx.Run(() => File.Delete(path));
        }

        public Task CreateDirectory(string path)
        {
            // Creates any missing parent directories and succeeds if the directory already exists.
            return TaskEx.Run(() => Directory.CreateDirectory(path));
        }

        public Task<IEnumerable<string>> EnumerateChildrenAsync(string path)
        {
            return TaskEx.Run(() =>
                {
                    // The sequence is lazy; entries are read as the caller enumerates it.
                    var entries = Directory.EnumerateFileSystemEntries(path);
                    return entries;
                });
        }

        public Task<FileSystemAuthenticationToken> LogInAsync(object credentials)
        {
            throw new NotSupportedException();
        }

        public Task LogOutAsync(FileSystemAuthenticationToken token)
        {
            throw new NotSupportedException();
        }

        public string CombinePaths(params string[] paths)
        {
            // A rooted later segment discards earlier ones: combining C:\a with D:\b gives D:\b.
            return Path.Combine(paths);
        }

        public string GetParent(string path)
        {
            // Returns null for a root such as C:\, and C:\data for C:\data\a.txt.
            var parent = Directory.GetParent(path);
            return parent == null ? null : parent.FullName;
        }
    }
}
