/*
 * Manages bundles on the device. Bind and Unbind call the server and write the resulting device
 * serial into the caller's cache context. Download streams a bundle's zip into the file cache
 * folder and reports through the given handlers. It stores the file's relative path as the
 * bundle's LocalPath, which Delete clears and Open uses to find the file. Opened archives are kept
 * in _bundles under lock(_bundles), and Download and Delete close an item's archive before
 * replacing or removing its file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.BundleServices.Portable.Interfaces;
using Client.BundleServices.Portable.Interfaces.BundleDownload;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models;

namespace Client.BundleServices.Portable.Classes
{
    /// <summary>
    /// Binds leases to this device, downloads bundles into the data folder and keeps the opened ones.
    /// </summary>
    public class StandaloneBundleManager : IStandaloneBundleManager
    {
        readonly IBundleProvider _bundleProvider;
        readonly IBundleFileProvider _bundleFileProvider;
        readonly ICacheContextFactory _cacheContextFactory;
        readonly IStandaloneAppEnvironment _appEnvironment;
        readonly IFileManager _fileManager;
        readonly IAppState _appState;
        /// <summary>
        /// Open archives keyed by content item id. Only Open adds an entry, and only Close or Clear
        /// removes one, disposing it first.
        /// </summary>
        readonly Dictionary<string, ZipArchive> _bundles = new Dictionary<string, ZipArchive>();

        public StandaloneBundleManager(IBundleProvider bundleProvider, IBundleFileProvider bundleFileProvider, ICacheContextFactory cacheContextFactory,
            IStandaloneAppEnvironment appEnvironment, IFileManager fileManager, IAppState appState)
        {
            _bundleProvider = bundleProvider;
            _bundleFileProvider = bundleFileProvider;
            _cacheContextFactory = cacheContextFactory;
            _appEnvironment = appEnvironment;
            _fileManager = fileManager;
            _appState = appState;
        }

        /// <summary>
        /// The lease is bound with this device's serial from app state, but the serial saved to the
        /// cache is the one the returned lease carries. If the server call throws, the cache is
        /// left unchanged.
        /// </summary>
        public async Task<Lease> Bind(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId)
        {
            var lease = await _bundleProvider.Bind(subscriptionId, leaseId, _appState.DeviceSerialNumber);
            SaveDeviceSn(cacheContext, subscriptionId, leaseId, contentItemId, lease.DeviceSerialNumber);
            return lease;
        }

        public async Task Unbind(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId)
        {
            await _bundleProvider.Unbind(subscriptionId, leaseId);
            SaveDeviceSn(cacheContext, subscriptionId, leaseId, contentItemId, null);
        }

        public async Task Download(IBundleDownloadCanceledEventSource source, string subscriptionId, string leaseId, string contentItemId, string deviceSn,
            EventHandler<BundleDownloadingStartedEventArgs> started,
            EventHandler<BundleDownloadingCompletedEventArgs> completed,
            EventHandler<BundleDownloadingProgressEventArgs> progress,
            EventHandler canceled)
        {
            // Raising the source's cancel event trips this token, which stops both the HTTP fetch
            // and the read loop. The handler is removed in finally whatever the outcome.
            var cancellation = new CancellationTokenSource();
            EventHandler cancel = (sender, e) => cancellation.Cancel();
            source.BundleDownloadCanceled += cancel;
            // This relative path is what gets stored as LocalPath; file access uses only its
            // mapped form. Item "abc" gives FileCacheDirectoryPath/Bundles/abc.zip.
            var path = Path.Combine(_appEnvironment.FileCacheDirectoryPath, "Bundles", contentItemId + ".zip");
            var fullPath = _appEnvironment.MapPath(path);
            try
            {
                // The handlers are invoked without null checks, so each must be non-null.
                started(this, new BundleDownloadingStartedEventArgs());
                var content = await _bundleFileProvider.Get(subscriptionId, leaseId, deviceSn ?? _appState.DeviceSerialNumber, cancellation.Token);
                // Without a Content-Length header, length is 0 and every progress report is 0.
                var length = content.Headers.ContentLength ?? 0;
                // Closing an open archive for the item releases its file before it is overwritten.
                Close(contentItemId);
                _fileManager.CreateDirectoryIfNotExists(Path.GetDirectoryName(fullPath));
                using (var input = await content.ReadAsStreamAsync())
                using (var output = _fileManager.Create(fullPath))
                {
                    var buffer = new byte[16384];
                    long received = 0;
                    int count;
                    while ((count = await input.ReadAsync(buffer, 0, buffer.Length, cancellation.Token)) > 0)
                    {
                        output.Write(buffer, 0, count);
                        received += count;
                        // The fraction of the expected size: 8192 of 32768 bytes gives 0.25.
                        progress(this, new BundleDownloadingProgressEventArgs { Progress = length > 0 ? (float)received / length : 0 });
                        // This is checked after each chunk as well as inside ReadAsync, so a
                        // cancel between reads ends the loop.
                        cancellation.Token.ThrowIfCancellationRequested();
                    }
                }

                // A fresh cache context, separate from any the caller holds, records where the
                // finished file lives.
                using (var cacheContext = _cacheContextFactory.Create())
                {
                    cacheContext.GetBundle(subscriptionId, leaseId, contentItemId).LocalPath = path;
                }

                completed(this, new BundleDownloadingCompletedEventArgs());
            }
            catch (OperationCanceledException)
            {
                // Only cancellation is handled; other exceptions reach the caller with neither
                // completed nor canceled raised. On cancel, the partial file goes and LocalPath is
                // cleared, so Open no longer finds the bundle.
                if (_fileManager.Exists(fullPath))
                {
                    _fileManager.Delete(fullPath);
                }

                using (var cacheContext = _cacheContextFactory.Create())
                {
                    cacheContext.GetBundle(subscriptionId, leaseId, contentItemId).LocalPath = null;
                }

                canceled(this, EventArgs.Empty);
            }
            finally
            {
                source.BundleDownloadCanceled -= cancel;
            }
        }

        public async Task Delete(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId)
        {
            // Closing first releases the file if the bundle is open. A bundle with no LocalPath or
            // no file on disk just gets LocalPath set to null in the caller's context.
            Close(contentItemId);
            var bundle = cacheContext.GetBundle(subscriptionId, leaseId, contentItemId);
            var fullPath = bundle.LocalPath != null ? _appEnvironment.MapPath(bundle.LocalPath) : null;
            if (fullPath != null && _fileManager.Exists(fullPath))
            {
                _fileManager.Delete(fullPath);
            }

            bundle.LocalPath = null;
        }

        public ZipArchive Open(string contentItemId)
        {
            // The lock is held through the cache query and the file open, so two callers for the
            // same item share one archive.
            lock (_bundles)
            {
                ZipArchive archive;
                if (!_bundles.TryGetValue(contentItemId, out archive))
                {
                    using (var cacheContext = _cacheContextFactory.Create())
                    {
                        // Searches the leases of every subscription for a CatalogId equal to the
                        // item id, and takes the first bundle LocalPath that is not null.
                        var localPath = (from subscription in cacheContext.GetSubscriptions()
                                         from lease in cacheContext.GetLeases(subscription.Id)
                                         where lease.CatalogId == contentItemId
                                         select cacheContext.GetBundle(subscription.Id, lease.Id, contentItemId).LocalPath).FirstOrDefault(p => p != null);
                        if (localPath == null)
                        {
                            // There is no downloaded copy; the exception message is the content
                            // item id.
                            throw new FileNotFoundException(contentItemId);
                        }

                        var stream = _fileManager.OpenRead(_appEnvironment.MapPath(localPath));
                        try
                        {
                            // If the file is not a readable zip, the stream is disposed, the
                            // exception is rethrown and nothing is cached.
                            archive = new ZipArchive(stream);
                        }
                        catch
                        {
                            stream.Dispose();
                            throw;
                        }
                    }

                    _bundles[contentItemId] = archive;
                }

                return archive;
            }
        }

        public void Clear()
        {
            lock (_bundles)
            {
                foreach (var archive in _bundles.Values)
                {
                    // Disposal takes each archive's own lock, so it waits for any code holding
                    // that lock on the same instance.
                    lock (archive)
                    {
                        archive.Dispose();
                    }
                }

                _bundles.Clear();
            }
        }

        void Close(string contentItemId)
        {
            lock (_bundles)
            {
                ZipArchive archive;
                if (_bundles.TryGetValue(contentItemId, out archive))
                {
                    lock (archive)
                    {
                        archive.Dispose();
                    }

                    _bundles.Remove(contentItemId);
                }
            }
        }

        void SaveDeviceSn(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId, string deviceSn)
        {
            // A lease missing from the cache is skipped, but the bundle record's DeviceSn is set
            // regardless.
            var lease = cacheContext.GetLeases(subscriptionId).FirstOrDefault(x => x.Id == leaseId);
            if (lease != null)
            {
                lease.DeviceSerialNumber = deviceSn;
            }

            cacheContext.GetBundle(subscriptionId, leaseId, contentItemId).DeviceSn = deviceSn;
        }
    }
}
