/*
 * A content item as callers see it. IsLocked and IsBoundToCurrentDevice derive from Lease, and
 * Subscription, Lease and Bundle can be attached by callers.
 */
namespace Client.Core.Portable.Interfaces.Cache.Entities
{
    public interface ICachedContentItem
    {
        string Id { get; }

        string Title { get; }

        string AuthorsJson { get; }

        byte[] CoverImage { get; }

        bool IsDemo { get; }

        bool IsLocked { get; }

        bool IsBoundToCurrentDevice { get; }

        ICachedSubscription Subscription { get; set; }

        ICachedLease Lease { get; set; }

        ICachedBundle Bundle { get; set; }
    }
}
