/*
 * Extends IBundleManager with the steps of one bundle's life. These are binding and unbinding a
 * lease against the cache, downloading with started, progress, completed and canceled callbacks,
 * deleting, and opening the downloaded bundle as a ZipArchive by content item id.
 */
using System;
using System.IO.Compression;
using System.Threading.Tasks;
using Client.BundleServices.Portable.Interfaces.BundleDownload;
using Client.Core.Portable.Interfaces.Cache;
using Portable.Core.Models;

namespace Client.BundleServices.Portable.Interfaces
{
    public interface IStandaloneBundleManager : IBundleManager
    {
        Task<Lease> Bind(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId);

        Task Unbind(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId);

        Task Download(IBundleDownloadCanceledEventSource source, string subscriptionId, string leaseId, string contentItemId, string deviceSn,
            EventHandler<BundleDownloadingStartedEventArgs> started,
            EventHandler<BundleDownloadingCompletedEventArgs> completed,
            EventHandler<BundleDownloadingProgressEventArgs> progress,
            EventHandler canceled);

        Task Delete(ICacheContext cacheContext, string subscriptionId, string leaseId, string contentItemId);

        /// <summary>
        /// BundleContentProvider locks on the returned archive while it reads it, and UriHandler
        /// lists its entries.
        /// </summary>
        ZipArchive Open(string contentItemId);
    }
}
