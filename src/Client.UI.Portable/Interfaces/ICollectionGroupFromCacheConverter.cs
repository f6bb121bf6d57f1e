/*
 * Builds a collection group view model from a cached subscription and its cached content items,
 * the cache counterpart of ICollectionGroupConverter.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Collections.Generic;
    using Client.Core.Portable.Interfaces.Cache.Entities;
    using Client.UI.Portable.ViewModels;

    public interface ICollectionGroupFromCacheConverter
    {
        CollectionGroupViewModel ToViewModel(ICachedSubscription subscription, IEnumerable<ICachedContentItem> contentItems);
    }
}
