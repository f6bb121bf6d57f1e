/*
 * Lease record: its id, subscription, catalog item, device serial number and a lock flag.
 */
namespace Portable.Core.Models
{
    public class Lease
    {
        public string Id { get; set; }

        public string SubscriptionId { get; set; }

        public string CatalogId { get; set; }

        public string DeviceSerialNumber { get; set; }

        public bool IsLocked { get; set; }
    }
}
