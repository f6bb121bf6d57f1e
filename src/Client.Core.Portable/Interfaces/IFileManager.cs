/*
 * File-system operations behind one interface, so the storage classes reach the disk only through
 * it. The paths passed in are used as given.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IFileManager
    {
        bool Exists(string path);

        void CreateDirectoryIfNotExists(string path);

        string ReadAllText(string path);

        void WriteAllText(string path, string text);

        byte[] ReadAllBytes(string path);

        void WriteAllBytes(string path, byte[] data);

        System.IO.Stream OpenRead(string path);

        System.IO.Stream Create(string path);

        void Delete(string path);

        void DeleteDirectory(string path);
    }
}
