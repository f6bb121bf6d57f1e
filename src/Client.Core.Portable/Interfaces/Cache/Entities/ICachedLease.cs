/*
 * Lease fields readable by callers; only DeviceSerialNumber can be set.
 */
namespace Client.Core.Portable.Interfaces.Cache.Entities
{
    public interface ICachedLease
    {
        string Id { get; }

        string CatalogId { get; }

        string DeviceSerialNumber { get; set; }

        bool IsLocked { get; }
    }
}
