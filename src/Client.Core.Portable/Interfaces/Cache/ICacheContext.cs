/*
 * Reads and adds subscriptions, leases, content items and bundle records in the cache. Contexts
 * come from ICacheContextFactory; callers dispose them with using so their changes are kept.
 */
using System;
using System.Collections.Generic;
using Client.Core.Portable.Interfaces.Cache.Entities;
using Portable.Core.Models;

namespace Client.Core.Portable.Interfaces.Cache
{
    /// <summary>
    /// A unit of work on the cache: what it changes is saved when it is disposed.
    /// </summary>
    public interface ICacheContext : IDisposable
    {
        IEnumerable<ICachedSubscription> GetSubscriptions();

        IEnumerable<ICachedLease> GetLeases(string subscriptionId);

        ICachedContentItem GetContentItem(string id);

        /// <summary>
        /// Creates and adds the record when none matches, so it never returns null.
        /// </summary>
        ICachedBundle GetBundle(string subscriptionId, string leaseId, string contentItemId);

        void Clear();

        ICachedSubscription SaveSubscription(Subscription subscription, string softwareId, byte[] softwareData);

        ICachedLease SaveLease(Lease lease, string subscriptionId);

        ICachedContentItem SaveContentItem(ContentItem contentItem, string leaseId, string coverFile);

        /// <summary>
        /// The lease must already be in the cache under both ids.
        /// </summary>
        void AttachLicense(string subscriptionId, string leaseId, byte[] license);
    }
}
