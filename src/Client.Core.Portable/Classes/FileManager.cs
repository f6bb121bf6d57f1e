/*
 * Implements IFileManager directly on System.IO's File and Directory, so paths are used exactly as
 * given. Two calls tolerate what they find on disk: creating an existing directory and deleting a
 * missing one do nothing.
 */
using System.IO;
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class FileManager : IFileManager
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void CreateDirectoryIfNotExists(string path)
        {
            // CreateDirectory does nothing for a directory that exists, and it also creates
            // missing parents.
            Directory.CreateDirectory(path);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public void WriteAllText(string path, string text)
        {
            File.WriteAllText(path, text);
        }

        public byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public void WriteAllBytes(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        public Stream OpenRead(string path)
        {
            return File.OpenRead(path);
        }

        public Stream Create(string path)
        {
            return File.Create(path);
        }

        public void Delete(string path)
        {
            File.Delete(path);
        }

        public void DeleteDirectory(string path)
        {
            // The check avoids the exception for a missing directory. Passing true removes all
            // files and subfolders.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
