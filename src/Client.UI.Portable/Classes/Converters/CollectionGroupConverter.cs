/*
 * Builds collection group view models. The first overload converts the content items and stamps
 * each one with the subscription's id. It then converts the subscription and passes both to the
 * second overload. The second overload only pairs ready view models into a group.
 */
using System.Collections.Generic;
using System.Linq;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Portable.Core.Models;

namespace Client.UI.Portable.Classes.Converters
{
    public class CollectionGroupConverter : ICollectionGroupConverter
    {
        readonly ISubscriptionConverter _subscriptionConverter;
        readonly ICollectionItemConverter _collectionItemConverter;

        public CollectionGroupConverter(ISubscriptionConverter subscriptionConverter, ICollectionItemConverter collectionItemConverter)
        {
            _subscriptionConverter = subscriptionConverter;
            _collectionItemConverter = collectionItemConverter;
        }

        public CollectionGroupViewModel ToViewModel(Subscription subscription, IEnumerable<ContentItem> contentItems)
        {
            var items = _collectionItemConverter.ToViewModels(contentItems);
            // CollectionItemConverter leaves SubscriptionId unset, so it is filled in here, before
            // grouping.
            items.ForEach(item => item.SubscriptionId = subscription.Id);
            return ToViewModel(_subscriptionConverter.ToViewModel(subscription), items);
        }

        public CollectionGroupViewModel ToViewModel(SubscriptionViewModel subscription, IEnumerable<CollectionItemViewModel> contentItems)
        {
            return new CollectionGroupViewModel
            {
                Subscription = subscription,
                ContentItems = contentItems.ToList()
            };
        }
    }
}
