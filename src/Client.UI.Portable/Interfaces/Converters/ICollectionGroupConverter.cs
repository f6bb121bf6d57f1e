/*
 * Builds a collection group view model, either from a subscription model with its content items or
 * from subscription and item view models that were already converted.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using System.Collections.Generic;
    using global::Portable.Core.Models;
    using ViewModels;

    public interface ICollectionGroupConverter
    {
        CollectionGroupViewModel ToViewModel(
            Subscription subscription,
            IEnumerable<ContentItem> contentItems);

        CollectionGroupViewModel ToViewModel(
            SubscriptionViewModel subscription,
            IEnumerable<CollectionItemViewModel> contentItems);
    }
}
