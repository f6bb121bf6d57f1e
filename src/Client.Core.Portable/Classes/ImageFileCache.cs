/*
 * Downloads an image through the REST API and stores it under Cache/Covers in the data folder. It
 * returns the path relative to the data folder; CacheContext.Prepare later maps that path and
 * reads the bytes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;
using Client.DataProviders.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class ImageFileCache : IImageFileCache
    {
        readonly IRestApi _restApi;
        readonly IStandaloneAppEnvironment _appEnvironment;
        readonly IFileManager _fileManager;

        public ImageFileCache(IRestApi restApi, IStandaloneAppEnvironment appEnvironment, IFileManager fileManager)
        {
            _restApi = restApi;
            _appEnvironment = appEnvironment;
            _fileManager = fileManager;
        }

        public async Task<string> Save(string url)
        {
            // A null URL gives a null path, so the item is cached without a cover.
            if (url == null)
            {
                return null;
            }

            var data = await _restApi.GetBytes(url);
            // Escaping turns the whole URL, slashes and colons included, into one file name. The
            // same URL therefore always maps to the same file, and saving it again overwrites that
            // file.
            var path = Path.Combine(_appEnvironment.FileCacheDirectoryPath, "Covers", Uri.EscapeDataString(url));
            var fullPath = _appEnvironment.MapPath(path);
            _fileManager.CreateDirectoryIfNotExists(Path.GetDirectoryName(fullPath));
            _fileManager.WriteAllBytes(fullPath, data);
            return path;
        }
    }
}
