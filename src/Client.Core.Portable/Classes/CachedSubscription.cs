/*
 * A subscription as stored in cache.json, with its software id and data bytes.
 */
using Client.Core.Portable.Interfaces.Cache.Entities;

namespace Client.Core.Portable.Classes
{
    public class CachedSubscription : ICachedSubscription
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string SoftwareId { get; set; }

        public byte[] SoftwareData { get; set; }
    }
}
