/*
 * The shape written to and read from cache.json. The constructor starts all four lists empty, so a
 * new cache never has null lists.
 */
using System.Collections.Generic;

namespace Client.Core.Portable.Classes
{
    public class CacheData
    {
        public CacheData()
        {
            Subscriptions = new List<CachedSubscription>();
            Leases = new List<CachedLease>();
            ContentItems = new List<CachedContentItem>();
            Bundles = new List<CachedBundle>();
        }

        public List<CachedSubscription> Subscriptions { get; set; }

        public List<CachedLease> Leases { get; set; }

        public List<CachedContentItem> ContentItems { get; set; }

        public List<CachedBundle> Bundles { get; set; }
    }
}
