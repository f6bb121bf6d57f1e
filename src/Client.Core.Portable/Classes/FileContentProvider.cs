/*
 * Reads a local file named by a URI through IFileManager, and takes the file's name as its title.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class FileContentProvider : IFileContentReader, IFileTitleProvider
    {
        readonly IFileManager _fileManager;

        public FileContentProvider(IFileManager fileManager)
        {
            _fileManager = fileManager;
        }

        public async Task<Stream> ReadContent(string uri)
        {
            return _fileManager.OpenRead(new Uri(uri).LocalPath);
        }

        public async Task<string> GetTitle(string uri)
        {
            return Path.GetFileName(new Uri(uri).LocalPath);
        }
    }
}
