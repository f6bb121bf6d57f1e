/*
 * Keeps the cached collection in memory while a context lives and writes it back to
 * Cache/cache.json in the data folder on Dispose. The constructor reads the file once, or starts
 * empty when there is none. Every read and save works on that in-memory CacheData, and nothing
 * reaches disk until Dispose. Content items handed out pass through Prepare, which fills the
 * fields that are not stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;
using Client.Core.Portable.Interfaces.Cache.Entities;
using Newtonsoft.Json;
using Portable.Core.Models;

namespace Client.Core.Portable.Classes
{
    /// <summary>
    /// The cache of the collection, kept as one JSON file in the data folder.
    /// </summary>
    public class CacheContext : JsonObjectStorage, ICacheContext
    {
        readonly IStandaloneAppEnvironment _appEnvironment;
        readonly IFileManager _fileManager;
        readonly IAppState _appState;
        readonly string _path;
        readonly CacheData _data;

        public CacheContext(IStandaloneAppEnvironment appEnvironment, IFileManager fileManager, IAppState appState)
            : base(fileManager)
        {
            _appEnvironment = appEnvironment;
            _fileManager = fileManager;
            _appState = appState;
            _path = appEnvironment.MapPath(Path.Combine(appEnvironment.FileCacheDirectoryPath, "cache.json"));
            // Loaded once here; later changes to the file by other contexts are not seen.
            _data = fileManager.Exists(_path) ? GetObject<CacheData>(_path) : new CacheData();
        }

        public IEnumerable<ICachedSubscription> GetSubscriptions()
        {
            // ToList hands out a snapshot, so adding records later does not disturb a caller's
            // enumeration.
            return _data.Subscriptions.ToList();
        }

        public IEnumerable<ICachedLease> GetLeases(string subscriptionId)
        {
            return _data.Leases.Where(x => x.SubscriptionId == subscriptionId).ToList();
        }

        public ICachedContentItem GetContentItem(string id)
        {
            // Returns null when no item has the id; Prepare passes null through.
            return Prepare(_data.ContentItems.FirstOrDefault(x => x.Id == id));
        }

        public ICachedBundle GetBundle(string subscriptionId, string leaseId, string contentItemId)
        {
            // Found by all three ids together. When none matches, a new record is added and
            // returned, and it is saved on Dispose.
            var bundle = _data.Bundles.FirstOrDefault(x => x.SubscriptionId == subscriptionId && x.LeaseId == leaseId && x.ContentItemId == contentItemId);
            if (bundle == null)
            {
                bundle = new CachedBundle { SubscriptionId = subscriptionId, LeaseId = leaseId, ContentItemId = contentItemId };
                _data.Bundles.Add(bundle);
            }

            return bundle;
        }

        /// <summary>
        /// Subscriptions, leases and content items are emptied; bundle records are kept.
        /// </summary>
        public void Clear()
        {
            _data.Subscriptions.Clear();
            _data.Leases.Clear();
            _data.ContentItems.Clear();
        }

        /// <summary>
        /// Appends a new record without looking for one with the same id.
        /// </summary>
        public ICachedSubscription SaveSubscription(Subscription subscription, string softwareId, byte[] softwareData)
        {
            var cached = new CachedSubscription { Id = subscription.Id, Name = subscription.Name, SoftwareId = softwareId, SoftwareData = softwareData };
            _data.Subscriptions.Add(cached);
            return cached;
        }

        public ICachedLease SaveLease(Lease lease, string subscriptionId)
        {
            var cached = new CachedLease
            {
                Id = lease.Id,
                SubscriptionId = subscriptionId,
                CatalogId = lease.CatalogId,
                DeviceSerialNumber = lease.DeviceSerialNumber,
                IsLocked = lease.IsLocked
            };
            _data.Leases.Add(cached);
            return cached;
        }

        public ICachedContentItem SaveContentItem(ContentItem contentItem, string leaseId, string coverFile)
        {
            var cached = new CachedContentItem
            {
                Id = contentItem.Id,
                Title = contentItem.Title,
                AuthorsJson = contentItem.Authors != null ? JsonConvert.SerializeObject(contentItem.Authors) : null,
                IsDemo = contentItem.IsDemo,
                LeaseId = leaseId,
                CoverFile = coverFile
            };
            _data.ContentItems.Add(cached);
            return Prepare(cached);
        }

        public void AttachLicense(string subscriptionId, string leaseId, byte[] license)
        {
            // First throws InvalidOperationException when no lease matches both ids.
            _data.Leases.First(x => x.SubscriptionId == subscriptionId && x.Id == leaseId).License = license;
        }

        public void Dispose()
        {
            // Writes all the data back, whether or not anything changed.
            SaveObject(_path, _data);
        }

        /// <summary>
        /// Sets the fields that are not stored on the item itself, so every fetch reflects the
        /// current device serial and cover file. The cover is read from disk on each call and is
        /// null when the item has no cover file or the file is missing.
        /// </summary>
        CachedContentItem Prepare(CachedContentItem item)
        {
            if (item != null)
            {
                item.CurrentDeviceSn = _appState.DeviceSerialNumber;
                var coverPath = item.CoverFile != null ? _appEnvironment.MapPath(item.CoverFile) : null;
                item.CoverImage = coverPath != null && _fileManager.Exists(coverPath) ? _fileManager.ReadAllBytes(coverPath) : null;
            }

            return item;
        }
    }
}
