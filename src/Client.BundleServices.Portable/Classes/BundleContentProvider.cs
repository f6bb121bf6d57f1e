/*
 * Reads one file out of a downloaded bundle archive as an in-memory stream. It takes a bundle's
 * title from its cached content item. Both methods parse the URI with BundleUriHelper into a
 * content item id and a path.
 */
using System.IO;
using System.Threading.Tasks;
using Client.BundleServices.Portable.Helpers;
using Client.BundleServices.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;

namespace Client.BundleServices.Portable.Classes
{
    /// <summary>
    /// Reads a file out of a downloaded bundle; the title is the content item's.
    /// </summary>
    public class BundleContentProvider : IBundleContentReader, IBundleTitleProvider
    {
        readonly IStandaloneBundleManager _bundleManager;
        readonly ICacheContextFactory _cacheContextFactory;

        public BundleContentProvider(IStandaloneBundleManager bundleManager, ICacheContextFactory cacheContextFactory)
        {
            _bundleManager = bundleManager;
            _cacheContextFactory = cacheContextFactory;
        }

        public async Task<Stream> ReadContent(string uri)
        {
            // ContentItemId picks the archive to open; Path names the entry inside it.
            var request = BundleUriHelper.ToBundleRequest(uri);
            var archive = _bundleManager.Open(request.ContentItemId);
            // Callers that share the same archive object read one entry at a time.
            lock (archive)
            {
                var entry = archive.GetEntry(request.Path);
                if (entry == null)
                {
                    throw new FileNotFoundException(uri);
                }

                // The entry is copied into memory so the result stays readable after the entry
                // stream is disposed. Its position is reset to 0 so readers start from the first
                // byte.
                var memory = new MemoryStream();
                using (var stream = entry.Open())
                {
                    stream.CopyTo(memory);
                }

                memory.Position = 0;
                return memory;
            }
        }

        public async Task<string> GetTitle(string uri)
        {
            // Disposing the context at the end of the using block saves the cache; for
            // CacheContext that writes cache.json.
            using (var cacheContext = _cacheContextFactory.Create())
            {
                return cacheContext.GetContentItem(BundleUriHelper.ToBundleRequest(uri).ContentItemId).Title;
            }
        }
    }
}
