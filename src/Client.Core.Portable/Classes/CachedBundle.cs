/*
 * A bundle record, found or created by CacheContext.GetBundle using its three ids. DeviceSn and
 * LocalPath are set through ICachedBundle.
 */
using Client.Core.Portable.Interfaces.Cache.Entities;

namespace Client.Core.Portable.Classes
{
    public class CachedBundle : ICachedBundle
    {
        public string SubscriptionId { get; set; }

        public string LeaseId { get; set; }

        public string ContentItemId { get; set; }

        public string DeviceSn { get; set; }

        public string LocalPath { get; set; }
    }
}
