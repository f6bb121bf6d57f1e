/*
 * A cached content item as stored in cache.json, plus derived members that are not written to the
 * file. CacheContext.Prepare fills CoverImage and CurrentDeviceSn after loading.
 */
using Client.Core.Portable.Interfaces.Cache.Entities;
using Newtonsoft.Json;

namespace Client.Core.Portable.Classes
{
    public class CachedContentItem : ICachedContentItem
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string AuthorsJson { get; set; }

        public bool IsDemo { get; set; }

        public string LeaseId { get; set; }

        public string CoverFile { get; set; }

        /// <summary>
        /// JsonIgnore keeps these members out of cache.json; they are rebuilt on each read.
        /// </summary>
        [JsonIgnore]
        public byte[] CoverImage { get; set; }

        [JsonIgnore]
        public string CurrentDeviceSn { get; set; }

        [JsonIgnore]
        public bool IsLocked
        {
            get { return Lease != null && Lease.IsLocked; }
        }

        [JsonIgnore]
        public bool IsBoundToCurrentDevice
        {
            // A lease serial equal to the current serial gives true. A null lease serial gives
            // false even when the current serial is also null.
            get { return Lease != null && Lease.DeviceSerialNumber != null && Lease.DeviceSerialNumber == CurrentDeviceSn; }
        }

        [JsonIgnore]
        public ICachedSubscription Subscription { get; set; }

        [JsonIgnore]
        public ICachedLease Lease { get; set; }

        [JsonIgnore]
        public ICachedBundle Bundle { get; set; }
    }
}
