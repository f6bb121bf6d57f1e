/*
 * A lease as stored in cache.json, tied to its subscription by SubscriptionId. License is set
 * later by AttachLicense.
 */
using Client.Core.Portable.Interfaces.Cache.Entities;

namespace Client.Core.Portable.Classes
{
    public class CachedLease : ICachedLease
    {
        public string Id { get; set; }

        public string SubscriptionId { get; set; }

        public string CatalogId { get; set; }

        public string DeviceSerialNumber { get; set; }

        public bool IsLocked { get; set; }

        public byte[] License { get; set; }
    }
}
